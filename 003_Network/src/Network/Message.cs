/*
 * Serializes command objects into a byte stream and reads them back, using reflection over public
 * instance fields. Each Message owns one MemoryStream that its BinaryWriter and BinaryReader
 * share, so both use the same Position. To send, SendCommand builds a Message from the two command
 * numbers, writes the command object into it and passes it to NetworkManager.Me. To receive,
 * handlers are registered per number pair, and each handler fills its own object with ReadStruct
 * or ReadClass. The read methods follow the same field order and branch choices as the write
 * methods, so a type must be declared the same way on both sides.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Network
{
    public class Message
    {
        /// <summary>
        /// Set only by the constructor that takes the command numbers; the other constructors leave
        /// both at 0, and GetMessageID combines them.
        /// </summary>
        public byte m_first;
        public byte m_second;
        public uint m_unTimestamp;
        /// <summary>
        /// Shared by m_bw and m_br, so reading bytes just written to the same Message needs the
        /// position moved back first, for example with ResetMemoryStreamPos.
        /// </summary>
        MemoryStream m_ms;
        BinaryWriter m_bw;
        BinaryReader m_br;

        static public bool SendMessage(Message message)
        {			
			return NetworkManager.Me.Send(message);
        }

        /// <summary>
        /// A null cmd sends a Message whose stream is empty. Class instances go through WriteClass,
        /// which also handles arrays, enums and nested classes. Any other value, such as a boxed
        /// struct, goes through WriteStruct, which handles only primitive fields and nested
        /// sequential-layout struct fields.
        /// </summary>
        static public bool SendCommand( ClientCmdFirstNumber first , byte second, object cmd = null )
        {
			Message msg = new Message( first , second );

			if( cmd != null )
			{
				Type type = cmd.GetType();
				if( type.IsClass )
					msg.WriteClass( cmd );
				else
					msg.WriteStruct( cmd );
			}

			return SendMessage(msg);
        }

		// Callers that hold the numbers in wider integers, or the command in a ref variable; each
		// number still goes out as one byte.
		static public bool SendCommand( ClientCmdFirstNumber first , long second, object cmd = null ) { return SendCommand( first , (byte)second , cmd ); }
		/// <summary>
		/// The long is cast straight to the enum with no range check, and the second number is cut
		/// to its low byte, so 300 is sent as 44.
		/// </summary>
		static public bool SendCommand( long first , long second, object cmd = null ) { return SendCommand( (ClientCmdFirstNumber)first , (byte)second , cmd ); }
		/// <summary>
		/// The ref is only for the caller's convenience: cmd is passed on by value and is never
		/// assigned, so the caller's variable is unchanged.
		/// </summary>
		static public bool SendCommand<T>( ClientCmdFirstNumber first , long second, ref T cmd ) { return SendCommand( first , (byte)second , cmd ); }

		/// <summary>
		/// If NetworkManager.Me is null, registration is silently skipped and the handler never
		/// runs, so this must be called after the manager exists.
		/// </summary>
		static public void RegisterCommandHandler(NetworkMessageParseCommand handler, ClientCmdFirstNumber first , byte second  )
        {
			if( NetworkManager.Me == null )
				return;

			NetworkManager.Me.RegisterMessage(handler, first, second );
        }

		static public void UnRegisterCommandHandler(NetworkMessageParseCommand handler, ClientCmdFirstNumber first , byte second)
        {
			if( NetworkManager.Me == null )
				return;
			NetworkManager.Me.UnregisterMessage(handler, first, second );
        }

        public BinaryReader Reader { get { return m_br; } }
        public BinaryWriter Writer { get { return m_bw; } }

        /// <summary>
        /// This is the starting capacity of each new stream, which grows past it when more is
        /// written. Changing it affects only Messages created afterwards.
        /// </summary>
        public static int s_capacity = 1024;

        public Message()
            : this(s_capacity)
        {
        }

		// 设置init method 参数为整形 20180524
		public Message(int cap)
        {
			if (cap == 0)
				cap = s_capacity;
			m_ms = new MemoryStream(cap);
            m_bw = new BinaryWriter(m_ms);
            m_br = new BinaryReader(m_ms);
        }

        public Message(ClientCmdFirstNumber first, byte second)
        {
            m_first = (byte)first;
            m_second = second;
            m_ms = new MemoryStream(s_capacity);
            m_bw = new BinaryWriter(m_ms);
            m_br = new BinaryReader(m_ms);
        }

        /// <summary>
        /// This is the number of bytes written so far, not the capacity.
        /// </summary>
        public virtual long Length { get { return m_ms.Length; } }
        public long Position { get { return m_ms.Position; } }
        public void ResetMemoryStreamPos()
        {
            m_ms.Position = 0;
        }

        /// <summary>
        /// Combines the numbers the same way as GetMessageID, so a key can be computed without
        /// building a Message.
        /// </summary>
        public static ushort MakeMessageID(byte first, byte second)
        {
            return UnionTools.merge(first, second);
        }

        public ushort GetMessageID()
        {
            return UnionTools.merge(this.m_first, this.m_second);
        }

        /// <summary>
        /// Returns the stream's own array, not a copy. Its length can exceed Length, so only the
        /// first Length bytes hold message data.
        /// </summary>
        public virtual byte[] GetBuffer()
        {
            return m_ms.GetBuffer();
        }

        /// <summary>
        /// Fills cls in place. Any nested class fields and any class elements in fixed-size arrays
        /// must already be non-null objects.
        /// </summary>
        public void ReadClass(System.Object cls)
        {
            ReadClass(this.Reader, cls);
        }

        /// <summary>
        /// st is boxed and ReadStruct sets the fields on that boxed copy. The result has to be cast
        /// back and assigned, or the caller's struct would stay unchanged.
        /// </summary>
        public void ReadStruct<T>(ref T st)
        {
            st = (T)ReadStruct(this.Reader, st);
        }

        public void WriteClass(System.Object cls)
        {
            WriteClass(this.Writer, cls);
        }

        public void WriteStruct(System.Object st)
        {
            WriteStruct(this.Writer, st);
        }

        /// <summary>
        /// Reads one value of fieldType, using BinaryReader's little-endian layout. An unsupported
        /// type logs an error and returns null without consuming any bytes, so every later read in
        /// the message starts at the wrong offset.
        /// </summary>
        public static System.Object ReadPrimitive(BinaryReader msg, System.Type fieldType)
        {
            System.Object value;
            // An enum goes as its underlying integer.
            if (fieldType.IsEnum)
                return Enum.ToObject(fieldType, ReadPrimitive(msg, Enum.GetUnderlyingType(fieldType)));
            if (typeof(char) == fieldType)
            {
                // char takes one byte, so values read here always fall between 0 and 255.
                value = (char)msg.ReadByte();
            }
            else if (typeof(bool) == fieldType)
            {
                value = msg.ReadBoolean();
            }
            else if (typeof(sbyte) == fieldType)
            {
                value = msg.ReadSByte();
            }
            else if (typeof(byte) == fieldType)
            {
                value = msg.ReadByte();
            }
            else if (typeof(short) == fieldType)
            {
                value = msg.ReadInt16();
            }
            else if (typeof(ushort) == fieldType)
            {
                value = msg.ReadUInt16();
            }
            else if (typeof(int) == fieldType)
            {
                value = msg.ReadInt32();
            }
            else if (typeof(uint) == fieldType)
            {
                value = msg.ReadUInt32();
            }
            else if (typeof(float) == fieldType)
            {
                value = msg.ReadSingle();
            }
            else if (typeof(double) == fieldType)
            {
                value = msg.ReadDouble();
            }
            else if (typeof(long) == fieldType)
            {
                value = msg.ReadInt64();
            }
            else if (typeof(ulong) == fieldType)
            {
                value = msg.ReadUInt64();
            }
            else
            {
                value = null;
                UnityEngine.Debug.LogError("Message.ReadPrimitive type error , FieldType := " + fieldType.Name);
            }

            return value;
        }

        public static void ReadArray(BinaryReader msg, System.Object arr)
        {
            Array arrObj = arr as Array;
            // A null or empty array reads nothing. Fixed arrays must therefore already have the
            // size the sender wrote.
            if (arrObj == null || arrObj.Length == 0)
                return;
            // The element type comes from the first element's runtime value. Class elements, as
            // WriteArray writes them, are filled in place, so they must be allocated first.
            System.Type elemtype = arrObj.GetValue(0).GetType();
            if (elemtype.IsPrimitive)
            {
                for (int i = 0; i < arrObj.Length; ++i)
                {
                    arrObj.SetValue(ReadPrimitive(msg, elemtype), i);
                }
            }
            else if (elemtype.IsClass)
            {
                for (int i = 0; i < arrObj.Length; ++i)
                {
                    ReadClass(msg, arrObj.GetValue(i));
                }
            }
            else if (!elemtype.IsClass && elemtype.IsLayoutSequential)
            {
                for (int i = 0; i < arrObj.Length; ++i)
                {
                    arrObj.SetValue(ReadStruct(msg, arrObj.GetValue(i)), i);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("ReadArray error , element type is not primitive , elem type := " + elemtype.Name + " , array type := " + arr.GetType().Name);
            }
        }

        public static System.Object ReadStruct(BinaryReader msg, System.Object st)
        {
            // Reads only primitive fields and nested sequential-layout struct fields. Any other
            // field is logged and skipped without consuming bytes.
            FieldInfo[] fields = st.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                if (field.IsStatic)
                    continue;

                if (field.FieldType.IsPrimitive)
                {
                    field.SetValue(st, ReadPrimitive(msg, field.FieldType));
                }
                else if (!field.FieldType.IsClass && field.FieldType.IsLayoutSequential)
                {
                    // The nested struct arrives as a copy, so it is filled and then written back
                    // into st.
                    field.SetValue(st, ReadStruct(msg, field.GetValue(st)));
                }
                else
                {
                    UnityEngine.Debug.LogError("ReadStruct type error , struct type := " + st.GetType().Name + " , field type := " + field.FieldType.Name);
                }
            }

            // This is the same boxed object whose fields were set. Callers holding a value-type
            // variable must use this return value.
            return st;
        }

        /// <summary>
        /// Tests each field in this order: primitive or enum, array, class, sequential-layout
        /// struct. The order matches WriteClass so both sides treat every field the same way.
        /// </summary>
        public static void ReadClass(BinaryReader msg, System.Object cls)
        {
            System.Type realType = cls.GetType();
            FieldInfo[] fields = realType.GetFields();
            foreach (FieldInfo field in fields)
            {
                if (field.IsStatic)
                    continue;

                if (field.FieldType.IsPrimitive || field.FieldType.IsEnum)
                {
                    field.SetValue(cls, ReadPrimitive(msg, field.FieldType));
                }
                else if (field.FieldType.IsArray)
                {
					Array arr = field.GetValue(cls) as Array;

					// 如果定义了长度值名称 , 表示这是一个动态数组
					// 根据数组长度字段值创建动态数组
					if ( field.IsDefined( typeof(VaryArrayLengthAttribute) , false ))
					{
						Type arrayElementType = field.FieldType.GetElementType(); 
						if( arrayElementType != null )
						{
							VaryArrayLengthAttribute attrib = field.GetCustomAttributes( typeof(VaryArrayLengthAttribute) , false )[0] as VaryArrayLengthAttribute;

							// The length field is looked up by name in the same class. Because
							// fields are read in order, it must come before the array to already
							// hold the received value. For example, if count was read as 3, items
							// becomes three new elements and three elements are then read.
							var lenField = realType.GetField( attrib.m_ArrayLengthField );

							if( lenField == null )
							{
								Debug.LogError("VaryArrayLengthAttribute BindField Lost , TypeInfo (" + realType.Name + " : " + field.Name + " ) " );
							}
							else
							{
								int length = 0;
								try
								{
									// Convert.ToInt32 accepts any integer type. A value that
									// cannot convert throws, the exception is logged, and length
									// stays 0, which keeps the existing array.
									length = Convert.ToInt32(lenField.GetValue(cls));	
								}
								catch( System.Exception e )
								{
									Debug.LogError(e.Message + e.StackTrace );
								}

								// A length of 1000 with 40 bytes left is rejected. In that case
								// nothing is read for this array, and the next field is read from
								// where the array would have started.
								long remaining = msg.BaseStream.Length - msg.BaseStream.Position;
								if( length < 0 || length > remaining )
								{
									Debug.LogError("VaryArrayLengthAttribute length out of range , TypeInfo (" + realType.Name + " : " + field.Name + " ) length := " + length + " , remaining := " + remaining );
								}
								else if( length != 0 )
								{
									// A zero length keeps the existing array. Otherwise a new
									// array of default elements, sized by the length field,
									// replaces it; class elements get new instances to be
									// filled in place.
									arr = Array.CreateInstance( field.FieldType.GetElementType() , length );
									// Value-type elements already hold boxed defaults, so
									// ReadArray can take the element type from element 0.
									if( arrayElementType.IsClass )
										for( int i = 0 ; i < length ; ++i )
											arr.SetValue( Activator.CreateInstance( arrayElementType ) , i );
									ReadArray(msg, arr );
									// The field is replaced only after all of the elements have
									// been read.
									field.SetValue( cls , arr );
								}
							}
						}
					}
					else
						ReadArray(msg, field.GetValue(cls));
                }
                else if (field.FieldType.IsClass)
                {
                    // The nested object is filled in place, so it must already exist.
                    ReadClass(msg, field.GetValue(cls));
                }
                else if (field.FieldType.IsLayoutSequential)
                {
                    // The struct is copied out, filled and then stored back, because GetValue
                    // returns a copy.
                    field.SetValue(cls, ReadStruct(msg, field.GetValue(cls)));
                }
                else
                {
                    UnityEngine.Debug.LogError("ReadClass type error , class name " + realType.Name + " , field type := " + field.FieldType.Name);
                }
            }
        }

        /// <summary>
        /// The casts below unbox, so value must be boxed as exactly fieldType; an int passed for a
        /// short field throws InvalidCastException. Enums are first converted to their underlying
        /// integer type.
        /// </summary>
        public static void WritePrimitive(BinaryWriter msg, System.Type fieldType, System.Object value)
        {
            if (fieldType.IsEnum)
            {
                WritePrimitive(msg, Enum.GetUnderlyingType(fieldType), Convert.ChangeType(value, Enum.GetUnderlyingType(fieldType)));
                return;
            }
            if (typeof(char) == fieldType)
            {
                // One byte, as ReadPrimitive reads it, so only values 0 to 255 go through.
                msg.Write((byte)(char)value);
                return;
            }
            else if (typeof(bool) == fieldType)
            {
                msg.Write((bool)value);
                return;
            }
            else if (typeof(sbyte) == fieldType)
            {
                msg.Write((sbyte)value);
                return;
            }
            else if (typeof(byte) == fieldType)
            {
                msg.Write((byte)value);
                return;
            }
            else if (typeof(short) == fieldType)
            {
                msg.Write((short)value);
                return;
            }
            else if (typeof(ushort) == fieldType)
            {
                msg.Write((ushort)value);
                return;
            }
            else if (typeof(int) == fieldType)
            {
                msg.Write((int)value);
                return;
            }
            else if (typeof(uint) == fieldType)
            {
                msg.Write((uint)value);
                return;
            }
            else if (typeof(float) == fieldType)
            {
                msg.Write((float)value);
                return;
            }
            else if (typeof(double) == fieldType)
            {
                msg.Write((double)value);
                return;
            }
            else if (typeof(long) == fieldType)
            {
                msg.Write((long)value);
                return;
            }
            else if (typeof(ulong) == fieldType)
            {
                msg.Write((ulong)value);
                return;
            }
            // An unsupported type writes nothing, which leaves the reader's offsets out of step
            // with the stream.
            UnityEngine.Debug.LogError("WritePrimitive type error , FieldType := " + fieldType.Name);
        }

        /// <summary>
        /// Writes only the elements, with no count. The reader gets the length from the existing
        /// array's size or from a VaryArrayLength field.
        /// </summary>
        public static void WriteArray(BinaryWriter msg, System.Object arr)
        {
            Array arrObj = arr as Array;
            if (arrObj == null || arrObj.Length == 0)
                return;
            // As in ReadArray, the element type is taken from element 0, and every element is
            // written as that type.
            System.Type elemtype = arrObj.GetValue(0).GetType();
            if (elemtype.IsPrimitive)
            {
                for (int i = 0; i < arrObj.Length; ++i)
                {
                    WritePrimitive(msg, elemtype, arrObj.GetValue(i));
                }
                return;
            }
            else if (elemtype.IsClass)
            {
                for (int i = 0; i < arrObj.Length; ++i)
                {
                    WriteClass(msg, arrObj.GetValue(i));
                }
                return;
            }
            else if (elemtype.IsLayoutSequential)
            {
                for (int i = 0; i < arrObj.Length; ++i)
                {
                    WriteStruct(msg, arrObj.GetValue(i));
                }
                return;
            }
            UnityEngine.Debug.LogError("WriteArray error , element type is not primitive , elem type := " + elemtype.Name + " , array type := " + arr.GetType().Name);
        }

        /// <summary>
        /// Mirrors ReadStruct branch for branch, so a struct written here reads back the same
        /// number of bytes.
        /// </summary>
        public static void WriteStruct(BinaryWriter msg, System.Object st)
        {
            FieldInfo[] fields = st.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                if (field.IsStatic)
                    continue;

                if (field.FieldType.IsPrimitive)
                {
                    WritePrimitive(msg, field.FieldType, field.GetValue(st));
                }
                else if (!field.FieldType.IsClass && field.FieldType.IsLayoutSequential)
                {
                    WriteStruct(msg, field.GetValue(st));
                }
                else
                {
                    UnityEngine.Debug.LogError("ReadStruct type error , struct type := " + st.GetType().Name + " , field type := " + field.FieldType.Name);
                }
            }
        }

        /// <summary>
        /// A null nested class field arrives here as cls and makes cls.GetType() throw
        /// NullReferenceException.
        /// </summary>
        public static void WriteClass(BinaryWriter msg, System.Object cls)
        {
            System.Type realType = cls.GetType();
            FieldInfo[] fields = realType.GetFields();
            foreach (FieldInfo field in fields)
            {
                if (field.IsStatic)
                    continue;

                if (field.FieldType.IsPrimitive || field.FieldType.IsEnum)
                {
                    WritePrimitive(msg, field.FieldType, field.GetValue(cls));
                }
                else if (field.FieldType.IsArray)
                {
                    // No length is written. A variable-length array therefore needs its length
                    // field written earlier in the same class.
                    WriteArray(msg, field.GetValue(cls));
                }
                else if (field.FieldType.IsClass)
                {
                    WriteClass(msg, field.GetValue(cls));
                }
                else if (field.FieldType.IsLayoutSequential)
                {
                    WriteStruct(msg, field.GetValue(cls));
                }
                else
                {
                    UnityEngine.Debug.LogError("ReadClass type error , class name " + realType.Name + " , field type := " + field.FieldType.Name);
                }
            }
        }

    }
}
