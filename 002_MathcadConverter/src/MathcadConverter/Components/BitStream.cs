/*
 * Reads and writes fixed-size numbers, length-prefixed strings and raw bytes on a COM IStream,
 * converting numbers with BitConverter in the machine's byte order. Fixed-size reads go through
 * ReadSome, which throws the shared SerializeException on a short read. A string is a
 * variable-width length from WriteStringLength followed by its characters. Readers must call in
 * the writer's order, since no field carries a type tag.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace MathcadConverter.Components
{
	// import/export helper class
	class BitStream
	{
		public static readonly Exception SerializeException = new Exception("serialize exception");
		IStream stream;

		/// <summary>
		/// Passes the address of the local count as pcbRead, so a stream that returns fewer than cb
		/// bytes, for example at its end, is caught by the comparison below.
		/// </summary>
		unsafe public byte[] ReadSome(int cb)
		{
			// The stream reports through pcbRead how many bytes it read.
			int read = 0;
			byte[] buf = new byte[cb];
			stream.Read(buf, cb, (IntPtr)(&read));
			if (read != cb)
				throw SerializeException;

			return buf;
		}

		public void WriteSome(byte[] buf)
		{
			IntPtr pcbWritten = IntPtr.Zero;
			stream.Write(buf, buf.Length, pcbWritten);
			if (pcbWritten != IntPtr.Zero)
				throw SerializeException;
		}

		public void WriteStringLength(uint nLength)
		{
			// Lengths below 255 take one byte; 255 is reserved as an escape to a wider form, so
			// 300 is written as 255 followed by the two bytes of 300.
			if (nLength < 255)
			{
				this.WriteSome(new byte[] { (byte)nLength });
			}
			else if (nLength < 65534)
			{
				this.WriteSome(new byte[] { 255 });
				this.WriteSome(BitConverter.GetBytes((ushort)nLength));
			}
			else if (nLength < 0xFFFFFFFF)
			{
				// From 65534 up, the 16-bit slot holds 0xFFFF as a second escape and the full
				// 32-bit length follows, seven bytes in all.
				this.WriteSome(new byte[] { 255 });
				this.WriteSome(BitConverter.GetBytes((ushort)0xFFFF));
				this.WriteSome(BitConverter.GetBytes(nLength));
			}
			else
			{
				throw SerializeException;
			}
		}

		uint ReadStringLength()
		{
			byte nLength8 = this.ReadSome(1)[0];
			if (nLength8 != 255)
				return nLength8;

			byte[] nLength16 = this.ReadSome(2);

			ushort nLength = BitConverter.ToUInt16(nLength16, 0);
			if (nLength < 65535)
				return nLength;

			// A 16-bit value of 65535 means the real length is in the next four bytes, matching
			// the third branch of WriteStringLength.
			nLength16 = this.ReadSome(4);
			return BitConverter.ToUInt32(nLength16, 0);
		}

		public unsafe BitStream(IStream stm)
		{
			this.stream = stm;
		}

		public double ReadDouble()
		{
			return BitConverter.ToDouble(this.ReadSome(8), 0);
		}

		public void WriteDouble(double val)
		{
			this.WriteSome(BitConverter.GetBytes(val));
		}

		public uint ReadUInt()
		{
			return BitConverter.ToUInt32(this.ReadSome(4), 0);
		}

		public void WriteUInt(uint val)
		{
			this.WriteSome(BitConverter.GetBytes(val));
		}

		public string BytesToString(byte[] buf)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < buf.Length; i++)
			{
				sb.Append((char)buf[i]);
			}
			return sb.ToString();
		}

		public byte[] StringToBytes(string str)
		{
			byte[] buf = new byte[str.Length];
			for (int i = 0; i < str.Length; i++)
			{
				buf[i] = (byte)str[i];
			}
			return buf;
		}

		public unsafe string ReadString(bool oldStyle)
		{
			IntPtr pcbRead = IntPtr.Zero;

			// read string size
			uint nLength = this.ReadStringLength();
			// Only the seven-byte form carrying 0xFFFFFFFF gets here, and callers then receive
			// null instead of a string.
			if (nLength >= 0xFFFFFFFF)
				return null;

			// read string
			long size = oldStyle ? (long)nLength : (long)nLength * 2;
			if (size > Available())
				throw SerializeException;

			byte[] buf = new byte[size];
			stream.Read(buf, buf.Length, pcbRead);

			return oldStyle ? BytesToString(buf) : Encoding.Unicode.GetString(buf);
		}

		// number of bytes between the current position and the end of the stream
		private long Available()
		{
			System.Runtime.InteropServices.ComTypes.STATSTG stat;
			stream.Stat(out stat, 1);
			IntPtr pos = System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(long));
			try
			{
				stream.Seek(0, 1, pos);
				return stat.cbSize - System.Runtime.InteropServices.Marshal.ReadInt64(pos);
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.FreeHGlobal(pos);
			}
		}

		public unsafe void WriteString(string val, bool oldStyle)
		{
			IntPtr pcbWritten = IntPtr.Zero;

			// The prefix counts characters, not bytes; in the wide form the reader doubles it, so
			// 3 characters become 6 bytes.
			WriteStringLength((uint)val.Length);

			byte[] buf = oldStyle ? StringToBytes(val) : Encoding.Unicode.GetBytes(val);
			stream.Write(buf, buf.Length, pcbWritten);
		}
	}
}
