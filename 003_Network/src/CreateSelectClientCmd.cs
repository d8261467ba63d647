/// <summary>
/// Creates a character on the account.
/// </summary>
public class CreateSelectClientCmd
{
    public class CreateData
    {
        public uint accid;
        public uint charid;
        /// <summary>
        /// Fixed-size buffers of MAX_ACCNAMESIZE and MAX_NAMESIZE bytes, which callers fill, e.g.
        /// with Utf8Util.CopyStringToByteArray.
        /// </summary>
        public byte[] account = new byte[type_define.MAX_ACCNAMESIZE];
        public byte[] name = new byte[type_define.MAX_NAMESIZE];
        public uint race;
        public byte role;
        public byte sex;
        public byte country;
    }

    /// <summary>
    /// Created with the command, so a new command already has data to fill.
    /// </summary>
    public CreateData data = new CreateData();
}
