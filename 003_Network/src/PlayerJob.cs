/// <summary>
/// Player jobs; the auto-fight reads the first level of a skill under Job_Knight.
/// </summary>
public enum PlayerJob : ushort
{
    Job_Knight = 1,
}
