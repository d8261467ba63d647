/*
 * Holds one index record, a URL and four unsigned 32-bit values, written and read with
 * BinaryWriter and BinaryReader in one fixed field order.
 */
using System.IO;

public class DataIndex
{
	public string m_url          = "";
	public uint   m_pkg_off      = 0;
	public uint   capacity     = 0;
	public uint   m_pkg_len      = 0;
	public uint   m_src_len      = 0;

	// 版本1的读取数据块
	public void
	read_version_1_0 (
	    BinaryReader reader)
	{
		// The order of these reads must match write exactly, or every later field is misread.
		m_url          = reader.ReadString();
		m_pkg_off      = reader.ReadUInt32();
		capacity     = reader.ReadUInt32();
		m_pkg_len      = reader.ReadUInt32();
		m_src_len      = reader.ReadUInt32();
	}

	// 写入器
	public void
	write (
	    BinaryWriter writer)
	{
		writer.Write(m_url);
		writer.Write(m_pkg_off);
		writer.Write(capacity);
		writer.Write(m_pkg_len);
		writer.Write(m_src_len);
	}
}
