namespace Mathcad.Components
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices.ComTypes;
	using System.Runtime.CompilerServices;
	using Mathcad.Automation;
	using Mpl.Run;
	using Lorrevex;

	/// <summary>
	/// Input/output bit stream.
	/// </summary>
	internal class BitStream
	{
		public static readonly Exception SerializeException = new Exception("serialize exception");
		private IStream stream;

		/// <summary>
		/// Reads a number of bytes.
		/// </summary>
		/// <param name="cb">Count.</param>
		/// <returns>Byte array.</returns>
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
		
		/// <summary>
		/// Writes a number of bytes.
		/// </summary>
		/// <param name="buf">Byte array.</param>
		public void WriteSome(byte[] buf)
		{
			IntPtr written = IntPtr.Zero;
			stream.Write(buf, buf.Length, written);
			if (written != IntPtr.Zero)
				throw SerializeException;
		}

		public void WriteStringLength(uint nLength)
		{
			// Length prefix: one byte below 0xFF; otherwise a 0xFF marker and a 16-bit length;
			// otherwise 0xFF, 0xFFFF and a 32-bit length. Example: 300 is written as FF 2C 01.
			if (nLength < 0xFF)
				WriteSome(new byte[] { (byte)nLength });
			else if (nLength < 0xFFFE) {
				WriteSome(new byte[] { 0xFF });
				WriteSome(BitConverter.GetBytes((ushort)nLength));
			}
			else if (nLength < 0xFFFFFFFF) {
				WriteSome(new byte[] { 0xFF });
				WriteSome(BitConverter.GetBytes((ushort)0xFFFF));
				WriteSome(BitConverter.GetBytes(nLength));
			}
			else
				throw SerializeException;
		}

		private uint ReadStringLength()
		{	// read a Class Foundation Library length type
			// Reads the same layout back: the 0xFF and 0xFFFF markers each escape to the next,
			// wider field.
			byte[] length = ReadSome(1);
			if (length[0] != 0xFF)
				return length[0];
			length = ReadSome(2);
			ushort length16 = BitConverter.ToUInt16(length, 0);
			if (length16 < 0xFFFF)
				return length16;
			length = ReadSome(4);
			return BitConverter.ToUInt32(length, 0);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BitStream" /> class.
		/// </summary>
		/// <param name="stm">Component stream.</param>
		public BitStream(IStream stm)
		{
			stream = stm;
		}
		
		/// <summary>
		/// Reads a real number.
		/// </summary>
		/// <returns>Real number.</returns>
		public double ReadDouble()
		{
			return BitConverter.ToDouble(ReadSome(8), 0);
		}

		/// <summary>
		/// Writes a real number.
		/// </summary>
		/// <param name="val">Real number.</param>
		public void WriteDouble(double val)
		{
			WriteSome(BitConverter.GetBytes(val));
		}

		/// <summary>
		/// Reads an unsigned int.
		/// </summary>
		/// <returns>An unsigned int.</returns>
		public uint ReadUInt()
		{
			return BitConverter.ToUInt32(ReadSome(4), 0);
		}

		/// <summary>
		/// Writes an unsigned int.
		/// </summary>
		/// <param name="val">An unsigned int.</param>
		public void WriteUInt(uint val)
		{
			WriteSome(BitConverter.GetBytes(val));
		}

		/// <summary>
		/// Flattens bytes to a managed string.
		/// </summary>
		/// <param name="buf">Bytes.</param>
		/// <returns>Managed string.</returns>
		public string BytesToString(byte[] buf)
		{
			StringBuilder s = new StringBuilder();
			// Each byte becomes the character with the same code, 0 to 255.
			for (int i = 0; i < buf.Length; s.Append((char)buf[i]), i++);
			return s.ToString();
		}

		/// <summary>
		/// Unflattens a managed string to bytes.
		/// </summary>
		/// <param name="str">Managed string.</param>
		/// <returns>Bytes.</returns>
		public byte[] StringToBytes(string str)
		{
			byte[] buf = new byte[str.Length];
			// Only the low byte of each character is kept, so characters above 0xFF lose their
			// high bits.
			for (int i = 0; i < str.Length; buf[i] = (byte)str[i], i++);
			return buf;
		}

		/// <summary>
		/// Reads a string of 8 or 16 bit characters.
		/// </summary>
		/// <param name="oldStyle">True if the string is an 8-bit character, false if it is a 16-bit character.</param>
		/// <returns>Managed string.</returns>
		public string ReadString(bool oldStyle)
		{
			IntPtr pcbRead = IntPtr.Zero;

			uint length = this.ReadStringLength();
			if (length >= 0xFFFFFFFF)
				return null;
			// In 16-bit mode the length counts characters, so twice as many bytes are read.
			byte[] buf = new byte[oldStyle? (int)length: (int)length * 2];
			stream.Read(buf, buf.Length, pcbRead);

			if (oldStyle)
				return BytesToString(buf);
			return Encoding.Unicode.GetString(buf);
		}

		/// <summary>
		/// Writes a string of 8 or 16 bit characters.
		/// </summary>
		/// <param name="val">Managed string.</param>
		/// <param name="oldStyle">True if the string is an 8-bit character, false if it is a 16-bit character.</param>
		public void WriteString(string val, bool oldStyle)
		{
			IntPtr written = IntPtr.Zero;

			// The prefix holds the character count, not the byte count.
			this.WriteStringLength((uint)val.Length);
			byte[] buf = oldStyle? this.StringToBytes(val): Encoding.Unicode.GetBytes(val);

			stream.Write(buf, buf.Length, written);
		}
	}
}
