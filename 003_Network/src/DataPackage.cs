using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Named data blocks in one file. The content is a block count, then each block's UTF-8 name and
/// its bytes (each length-prefixed, little-endian); the whole is stored plain, as zlib or as gzip.
/// </summary>
public class DataPackage
{
    public enum CompressMode
    {
        CompressMode_Decompression,
        Zlib,
        Gzip,
    }

    CompressMode m_Mode;
    List<string> m_Names = new List<string>();
    Dictionary<string, byte[]> m_Blocks = new Dictionary<string, byte[]>();

    public DataPackage(CompressMode mode)
    {
        m_Mode = mode;
    }

    /// <summary>
    /// Reads a whole package; damaged data throws.
    /// </summary>
    public DataPackage(byte[] data, CompressMode mode)
        : this(mode)
    {
        BinaryReader br = new BinaryReader(new MemoryStream(Unpack(data)), Encoding.UTF8);
        int count = br.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            string name = Encoding.UTF8.GetString(br.ReadBytes(br.ReadInt32()));
            WriteDataBlock(br.ReadBytes(br.ReadInt32()), name);
        }
    }

    public List<string> AllFileInPackage
    {
        get { return new List<string>(m_Names); }
    }

    /// <summary>
    /// Null when the package has no block of that name.
    /// </summary>
    public byte[] GetDataBlock(string name)
    {
        byte[] data;
        m_Blocks.TryGetValue(name, out data);
        return data;
    }

    /// <summary>
    /// A second block of the same name replaces the first.
    /// </summary>
    public void WriteDataBlock(byte[] data, string name)
    {
        if (!m_Blocks.ContainsKey(name))
            m_Names.Add(name);
        m_Blocks[name] = data;
    }

    public void SaveToFile(string path)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
        bw.Write(m_Names.Count);
        foreach (string name in m_Names)
        {
            byte[] nameBytes = Encoding.UTF8.GetBytes(name);
            bw.Write(nameBytes.Length);
            bw.Write(nameBytes);
            bw.Write(m_Blocks[name].Length);
            bw.Write(m_Blocks[name]);
        }
        File.WriteAllBytes(path, Pack(ms.ToArray()));
    }

    byte[] Pack(byte[] data)
    {
        if (CompressMode.CompressMode_Decompression == m_Mode)
            return data;
        MemoryStream ms = new MemoryStream();
        if (CompressMode.Zlib == m_Mode)
        {
            ms.WriteByte(0x78);
            ms.WriteByte(0x9C);
        }
        using (Stream z = CompressMode.Gzip == m_Mode ? (Stream)new GZipStream(ms, CompressionMode.Compress, true) : new DeflateStream(ms, CompressionMode.Compress, true))
        {
            z.Write(data, 0, data.Length);
        }
        if (CompressMode.Zlib == m_Mode)
        {
            // zlib ends with the Adler-32 sum of the plain data, high byte first.
            uint a = 1, b = 0;
            foreach (byte c in data)
            {
                a = (a + c) % 65521;
                b = (b + a) % 65521;
            }
            uint sum = (b << 16) | a;
            ms.Write(new byte[] { (byte)(sum >> 24), (byte)(sum >> 16), (byte)(sum >> 8), (byte)sum }, 0, 4);
        }
        return ms.ToArray();
    }

    byte[] Unpack(byte[] data)
    {
        if (CompressMode.CompressMode_Decompression == m_Mode)
            return data;
        // A zlib stream is a two-byte header, deflate data and a checksum the inflater stops
        // before.
        int skip = CompressMode.Zlib == m_Mode ? 2 : 0;
        MemoryStream input = new MemoryStream(data, skip, data.Length - skip);
        MemoryStream output = new MemoryStream();
        using (Stream z = CompressMode.Gzip == m_Mode ? (Stream)new GZipStream(input, CompressionMode.Decompress) : new DeflateStream(input, CompressionMode.Decompress))
        {
            z.CopyTo(output);
        }
        return output.ToArray();
    }
}
