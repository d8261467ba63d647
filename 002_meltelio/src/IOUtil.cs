/*
 * Writes a string or a byte array to a file, replacing any previous contents or creating the file.
 * Each write reports its outcome as a string: an empty string means success, and anything else is
 * an error text.
 */
using System.IO;

public static class IOUtil
{
    public static FileStream TruncateOpen(string path, FileMode mode)
    {
        // FileMode.Truncate throws when the file does not exist, so a missing file is opened with
        // FileMode.Create instead. Any other mode goes straight to the FileStream constructor.
        if (mode == FileMode.Truncate && !File.Exists(path))
        {
            return new FileStream(path, FileMode.Create);
        }

        return new FileStream(path, mode);
    }

    public static string SaveContent(string path, string content)
    {
        try
        {
            // Asking for Truncate means an existing file is cut to zero length first, so shorter
            // new content leaves no old bytes behind.
            FileStream stream = IOUtil.TruncateOpen(path, FileMode.Truncate);
            if (null == stream)
            {
                return "can not open or create file , path := " + path;
            }
            // StreamWriter's default encoding is UTF-8 without a byte-order mark, and Flush pushes
            // the buffered text into the stream before the close calls.
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(content);
            writer.Flush();
            writer.Close();
            stream.Close();
        }
        catch (System.Exception e)
        {
            // Every exception, from opening or from writing, becomes its message text, so callers
            // must compare the result against an empty string to detect success.
            return e.Message;
        }

        return "";
    }

    public static string SaveContent(string path, byte[] content)
    {
        try
        {
            FileStream stream = IOUtil.TruncateOpen(path, FileMode.Truncate);
            if (null == stream)
            {
                return "can not open or create file , path := " + path;
            }

            stream.Write(content, 0, content.Length);
            stream.Close();
        }
        catch (System.Exception e)
        {
            return e.Message;
        }

        return "";
    }
}
