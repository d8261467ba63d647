using System;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// Bytes received but not yet framed. A frame is a 4-byte length (host byte order, counting the
    /// bytes after itself) followed by that many bytes.
    /// </summary>
    public class ByteBuffer
    {
        byte[] m_Buffer;
        int m_Length = 0;

        public ByteBuffer(uint capacity)
        {
            m_Buffer = new byte[capacity];
        }

        /// <summary>
        /// Whole frame size, length field included, as PackMessage writes it; 0 while fewer than 4
        /// bytes are given.
        /// </summary>
        public static ushort GetAllDataSize(byte[] data)
        {
            if (data == null || data.Length < 4)
                return 0;
            return (ushort)(BitConverter.ToInt32(data, 0) + 4);
        }

        // A length below zero still takes the 4 length bytes, so Pop always moves on.
        int FrameSize()
        {
            return Math.Max(4, BitConverter.ToInt32(m_Buffer, 0) + 4);
        }

        public bool Push(byte[] data, uint len)
        {
            if (m_Length + len > m_Buffer.Length)
            {
                Debug.LogError("ByteBuffer overflow , length := " + m_Length + " , push := " + len);
                return false;
            }
            Array.Copy(data, 0, m_Buffer, m_Length, len);
            m_Length += (int)len;
            return true;
        }

        /// <summary>
        /// True when the first frame is complete.
        /// </summary>
        public bool CheckOK()
        {
            return m_Length >= 4 && m_Length >= FrameSize();
        }

        /// <summary>
        /// A copy of the first frame; call only after CheckOK.
        /// </summary>
        public byte[] GetData()
        {
            byte[] frame = new byte[FrameSize()];
            Array.Copy(m_Buffer, 0, frame, 0, frame.Length);
            return frame;
        }

        /// <summary>
        /// Drops every byte held, as when the link they came on is closed.
        /// </summary>
        public void Clear()
        {
            m_Length = 0;
        }

        /// <summary>
        /// Drops the first frame and moves the rest to the front.
        /// </summary>
        public void Pop()
        {
            int size = FrameSize();
            m_Length -= size;
            Array.Copy(m_Buffer, size, m_Buffer, 0, m_Length);
        }
    }
}
