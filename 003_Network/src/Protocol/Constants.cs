namespace Protocol
{
    /// <summary>
    /// Sizes shared with the server.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Members of one team, the player included.
        /// </summary>
        public const int MAX_TEAM_MEM_COUNT = 3;
    }
}
