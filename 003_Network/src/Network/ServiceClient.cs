/*
 * Handles framing and dispatch for server messages across two threads. ServiceTcp's receive thread
 * calls ServiceClient.Receive, which appends raw bytes to a ByteBuffer, cuts out each complete
 * frame, unpacks it into a Message and pushes the batch into a locked MessageQueue.
 * NetworkManager.Process calls ServiceClient.Process on the game thread, which drains the queue
 * and runs every handler registered for each message's id. PackMessage builds the outgoing frame:
 * a 4-byte length, a first and second command byte, a 4-byte timestamp, then the body.
 * UnpackMessage reads the same layout back.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

using Network;

namespace Network
{
    /// <summary>
    /// Wraps Monitor on this instance. Lock and UnLock must be called in pairs on the same thread,
    /// because Monitor.Exit from a thread that does not hold the lock throws.
    /// </summary>
    public class Locker
    {
        public void Lock()
        {
            System.Threading.Monitor.Enter(this);
        }

        public void UnLock()
        {
            System.Threading.Monitor.Exit(this);
        }
    }

    public class MessageQueue : object
    {
        Queue<Message> m_CommandQueue = new Queue<Message>();
        Locker m_lock = new Locker();
        public MessageQueue()
        {
            
        }
       
        /// <summary>
        /// Enqueues the whole batch under one lock, so the game thread sees either none of it or
        /// all of it in order.
        /// </summary>
        public void PushMultiCmd(List<Message> MultiMsg)
        {
            m_lock.Lock();
            foreach(Message msg in MultiMsg)
            {
                m_CommandQueue.Enqueue(msg);
            }
            m_lock.UnLock();
        }
        public void PushCmd(Message cmd)
        {
            m_lock.Lock();
            m_CommandQueue.Enqueue(cmd);
            m_lock.UnLock();
        }

        /// <summary>
        /// Moves everything queued into a new list under the lock and returns it. When the queue is
        /// empty, the list is empty.
        /// </summary>
        public List<Message> PopMultiCmd()
        {
            List<Message> ret = new List<Message>();
            m_lock.Lock();
            while (m_CommandQueue.Count>  0)
            {
                Message msg = m_CommandQueue.Dequeue();
                ret.Add(msg);
            }
            m_lock.UnLock();
            return ret;
        }

        /// <summary>
        /// Queue.Dequeue throws InvalidOperationException when the queue is empty, so callers must
        /// know an item is waiting.
        /// </summary>
        public Message PopCmd()
        {
            m_lock.Lock();
            Message ret = m_CommandQueue.Dequeue();
            m_lock.UnLock();
            return ret;
        }

        public bool Empty()
        {
            return m_CommandQueue.Count == 0;
        }
    }

    public class ServiceClient
	{
        #region 注册消息解析器
        /// <summary>
        /// Keeps at most one copy of a given handler per id. If the handler is already in the
        /// multicast chain, the -= and += pair leaves it in exactly once, moved to the end. A key
        /// that exists with a null value is refused and logged.
        /// </summary>
        public bool RegisterMessage(NetworkMessageParseCommand parse_fun, ushort message_id)
        {
            NetworkMessageParseCommand parse = null;
            if (!m_MessageParser.TryGetValue(message_id, out parse))
            {
                parse = parse_fun;
                m_MessageParser.Add(message_id, parse);
                return true;
            }
            else
            {
                if (null == parse)
                {
                    Debug.LogError("RegParseFun , parse exists , but it is null ");
                    return false;
                }

                parse -= parse_fun;
                parse += parse_fun;
                m_MessageParser[message_id] = parse;
                return true;
            }
        }
        #endregion

        #region 反注册消息解析器

        /// <summary>
        /// Removes one occurrence of the handler; when the chain becomes empty, the id is dropped
        /// from the map entirely. Unknown ids and handlers that are not registered are ignored.
        /// </summary>
        public void UnregisterMessage(NetworkMessageParseCommand parse_fun, ushort message_id)
        {
            NetworkMessageParseCommand parse = null;
            m_MessageParser.TryGetValue(message_id, out parse);
            if (null != parse)
            {
                parse -= parse_fun;
                if (null == parse)
                {
                    m_MessageParser.Remove(message_id);
                }
                else
                {
                    m_MessageParser[message_id] = parse;
                }
            }
        }

        #endregion

		void SkipMsg(Message message)
		{
			
		}

		/// <summary>
		/// Looks up the handler chain by the message's combined id and calls each handler on its
		/// own. A message with no handlers is dropped silently.
		/// </summary>
		void Parse(Message message)
		{
			NetworkMessageParseCommand parse = null;
            m_MessageParser.TryGetValue(message.GetMessageID(), out parse);

			if (null != parse)
            {
                Delegate[] candidates = parse.GetInvocationList();
                foreach (var egate in candidates)
                {
                    // Rewinds the body before every handler so each one reads from the start. Each
                    // call is wrapped separately so that one throwing handler is logged without
                    // stopping the rest.
                    message.ResetMemoryStreamPos();
                    try
                    {
                        (egate as NetworkMessageParseCommand)(message);
                    }
                    catch (Exception exp)
                    {
                        Debug.LogException(exp);
                    }
                }
            }
        }

		// Bytes of a closed link: a frame left half read there is not completed by the next one.
		public void ClearReceiveBuffer()
		{
			m_ReceiveBuffer.Clear();
		}

		/// <summary>
		/// Runs on the caller's thread, which is the game thread via NetworkManager.Process, so
		/// handlers never run on the socket thread.
		/// </summary>
		public void Process()
		{
			List<Message> MultiMsg = m_MessageQueue.PopMultiCmd();
            foreach(Message message in MultiMsg)
            {
                Parse(message);
            }
		}

		/// <summary>
		/// Called on the socket receive thread with bytes that ServiceTcp reuses on its next read,
		/// so they are pushed into m_ReceiveBuffer before returning. The loop keeps cutting frames
		/// while CheckOK holds. A frame that unpacks to null is still popped and then dropped. The
		/// method always returns true.
		/// </summary>
		public bool Receive(byte[] cmd , int len)
		{
			m_ReceiveBuffer.Push(cmd, (uint)len);
            List<Message> MultiMsg = new List<Message>();
            while (m_ReceiveBuffer.CheckOK())
			{
                Message message= UnpackMessage(m_ReceiveBuffer.GetData());
                if (message != null)
                {
                    MultiMsg.Add(message);
                }
                m_ReceiveBuffer.Pop();	
			}
            if (MultiMsg.Count > 0)
            {
                m_MessageQueue.PushMultiCmd(MultiMsg);
            }
			return true;
		}

		/// <summary>
		/// For a 20-byte body, the array is 30 bytes. The length field holds 26, which is the body
		/// plus the 6 command and timestamp bytes but not the field itself. First sits at 4, second
		/// at 5, the timestamp follows, and the body starts at 10 when the timestamp is 4 bytes.
		/// BitConverter writes in machine byte order.
		/// </summary>
		public static byte[] PackMessage(Message message)
		{
            ushort LengthStructSize = (ushort)message.Length;
            int AllDataLengthSize = 4;
            int five = 6;
            int AllDataLength = LengthStructSize + AllDataLengthSize + five;

            byte[] data = new byte[AllDataLength];

            //获取所有数据的长度包
            byte[] LengthBuffer = BitConverter.GetBytes(LengthStructSize + five);

            //First
            byte[] FirstBuffer = new byte[1];
            FirstBuffer[0] = message.m_first;

            //Second
            byte[] SecondBuffer = new byte[1];
            SecondBuffer[0] = message.m_second;

            //TimeStamp
            byte[] TimestampBuffer = BitConverter.GetBytes(message.m_unTimestamp);

            Array.Copy(LengthBuffer, 0, data, 0, LengthBuffer.Length);
            Array.Copy(FirstBuffer, 0, data, AllDataLengthSize, FirstBuffer.Length);
            Array.Copy(SecondBuffer, 0, data, AllDataLengthSize + FirstBuffer.Length, SecondBuffer.Length);
            Array.Copy(TimestampBuffer, 0, data, AllDataLengthSize + FirstBuffer.Length + SecondBuffer.Length,TimestampBuffer.Length);
            Array.Copy(message.GetBuffer(), 0, data, AllDataLengthSize + FirstBuffer.Length + SecondBuffer.Length+TimestampBuffer.Length, LengthStructSize);

            return data;
        }

        /// <summary>
        /// The size comes from ByteBuffer.GetAllDataSize and must fit within cmd, otherwise the
        /// result is null. A size of 30 gives a body of 20 bytes, copied from offset 10. Sizes
        /// below 2 also give null.
        /// </summary>
        public Message UnpackMessage(byte[] cmd)
        {
            ushort LengthStructSize = ByteBuffer.GetAllDataSize(cmd);
            if (LengthStructSize <= cmd.Length)
            {

                int AllDataLengthSize = 4;
                int five = 6;
                int DataBodySize = LengthStructSize - AllDataLengthSize - five;

                if (LengthStructSize < 2)
                {
                    return null;
                }

                // Sizes from 2 to 6 produce a message with only the two command bytes, with no
                // timestamp read and no body.
                if (LengthStructSize <= 6)
                {
                    return new Message() { m_first = cmd[AllDataLengthSize + 0], m_second = cmd[AllDataLengthSize + 1] };
                }
                else
                {
                    Message msg = new Message(DataBodySize);
                    msg.m_first = cmd[AllDataLengthSize + 0];
                    msg.m_second = cmd[AllDataLengthSize + 1];
                    msg.m_unTimestamp = BitConverter.ToUInt32(cmd, AllDataLengthSize + 2);
                    if (DataBodySize > 0)
                    {
                        byte[] message = new byte[DataBodySize];
                        Array.Copy(cmd, AllDataLengthSize + five, message, 0, DataBodySize);
                        // The body is written through Writer and then rewound, so the first
                        // handler reads from its start.
                        msg.Writer.Write(message, 0, DataBodySize);
                        msg.ResetMemoryStreamPos();
                    }
                    return msg;
                }
            }
            return null;
        }
        Dictionary<ushort, NetworkMessageParseCommand> m_MessageParser = new Dictionary<ushort, NetworkMessageParseCommand>();
        /// <summary>
        /// Sized at five times ServiceTcp's 1 MiB read buffer, so several full socket reads can
        /// wait here for their frames to be cut.
        /// </summary>
        ByteBuffer m_ReceiveBuffer = new ByteBuffer(ServiceTcp.m_BufferSize * 5);
		MessageQueue m_MessageQueue = new MessageQueue();
	}
}
