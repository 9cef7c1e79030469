/*
 * Presents a caller-owned native byte buffer as a seekable Stream of fixed capacity. Writes may
 * grow the length up to that capacity but never past it. The position may be set beyond the
 * length, and reads there return nothing. Close only clears the pointer and flags and does not
 * free the memory, so the buffer's owner must keep it alive while the stream is open.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Engine
{
	public partial class UnmanagedMemoryStream : Stream
	{
		/// <summary>
		/// The stream does not own this memory; it reads and writes through the pointer.
		/// </summary>
		private unsafe byte* _mem;

		private int _length;

		private int _capacity;

		private int _position;

		private bool _writable;

		private bool _isOpen;

		private static int MemStreamMaxLength = 2147483647;

		/// <summary>
		/// The arguments are stored without checks, so the caller must ensure length ≤ capacity and
		/// that capacity bytes at memory are usable.
		/// </summary>
		public unsafe UnmanagedMemoryStream(byte* memory, int length, int capacity, [MarshalAs(UnmanagedType.U1)] bool canWrite)
		{
			bool flag = false;
			try
			{
				_mem = memory;
				_length = length;
				_capacity = capacity;
				_writable = canWrite;
				_isOpen = true;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					Dispose(disposing: true);
				}
			}
		}

		public override bool CanRead
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _isOpen;
			}
		}

		public override bool CanSeek
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _isOpen;
			}
		}

		public override bool CanWrite
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _writable;
			}
		}

		/// <summary>
		/// After Close, every method that checks _isOpen throws, and CanWrite is false.
		/// </summary>
		public override unsafe void Close()
		{
			_isOpen = false;
			_writable = false;
			_mem = null;
		}

		public override void Flush()
		{
		}

		public override long Length
		{
			get
			{
				if (!_isOpen)
				{
					throw new Exception("StreamIsClosed");
				}
				return _length;
			}
		}

		public override long Position
		{
			get
			{
				if (!_isOpen)
				{
					throw new Exception("StreamIsClosed");
				}
				return _position;
			}
			set
			{
				if (!_isOpen)
				{
					throw new Exception("StreamIsClosed");
				}
				if (value < 0 || value > MemStreamMaxLength)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				// Values past int.MaxValue are rejected above; positions past length are
				// allowed and read as end of stream.
				_position = (int)value;
			}
		}

		/// <summary>
		/// Points at the current position without a bounds check; when the position is past the
		/// length, the pointer is past the data.
		/// </summary>
		public unsafe byte* GetBytePtr()
		{
			return _mem + _position;
		}

		public override unsafe int Read(byte[] buffer, int offset, int count)
		{
			if (!_isOpen)
			{
				throw new Exception("StreamIsClosed");
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (buffer.Length - offset < count)
			{
				throw new ArgumentException();
			}
			// Copies min(count, length − position) bytes, or none when the position is past the
			// end. With length 10, position 8 and count 5, it copies 2 bytes and leaves the
			// position at 10.
			int position = _position;
			int num = _length - position;
			if (num > count)
			{
				num = count;
			}
			if (num < 0)
			{
				num = 0;
			}
			memcpy(_mem, position, buffer, offset, num);
			_position = num + position;
			return num;
		}

		public override unsafe int ReadByte()
		{
			if (!_isOpen)
			{
				throw new Exception("StreamIsClosed");
			}
			int position = _position;
			if (position >= _length)
			{
				return -1;
			}
			_position = position + 1;
			return _mem[position];
		}

		public override long Seek(long offset, SeekOrigin loc)
		{
			if (!_isOpen)
			{
				throw new Exception("StreamIsClosed");
			}
			// Offsets above int.MaxValue are rejected so the (int) casts below keep their value.
			if (offset > MemStreamMaxLength)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			switch (loc)
			{
			case SeekOrigin.Begin:
				if (offset < 0)
				{
					throw new IOException("IO.IO_SeekBeforeBegin");
				}
				_position = (int)offset;
				break;
			case SeekOrigin.Current:
			{
				int position = _position;
				if (position + offset < 0)
				{
					throw new IOException("IO.IO_SeekBeforeBegin");
				}
				_position = (int)offset + position;
				break;
			}
			// With length 10, Seek(-3, End) gives 7 and Seek(5, End) gives 15. A position past the
			// end is allowed.
			case SeekOrigin.End:
			{
				int length = _length;
				if (length + offset < 0)
				{
					throw new IOException("IO.IO_SeekBeforeBegin");
				}
				_position = (int)offset + length;
				break;
			}
			default:
				throw new ArgumentException("Argument_InvalidSeekOrigin");
			}
			return _position;
		}

		/// <summary>
		/// There is no open check here. Shrinking also pulls the position back: with position 8,
		/// SetLength(5) leaves it at 5. Growing does not clear the new bytes.
		/// </summary>
		public override void SetLength(long value)
		{
			if (!_writable)
			{
				throw new Exception("WriteNotSupported");
			}
			if (value > _capacity)
			{
				throw new IOException("IO.IO_FixedCapacity");
			}
			int num = (int)value;
			_length = num;
			if (_position > value)
			{
				_position = num;
			}
		}

		public override unsafe void Write(byte[] buffer, int offset, int count)
		{
			if (!_isOpen)
			{
				throw new Exception("StreamIsClosed");
			}
			if (!_writable)
			{
				throw new Exception("WriteNotSupported");
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (buffer.Length - offset < count)
			{
				throw new ArgumentException("Argument_InvalidOffLen");
			}
			int position = _position;
			int num = position + count;
			// A negative sum means position + count overflowed int.
			if (num < 0)
			{
				throw new IOException("IO.IO_StreamTooLong");
			}
			// With capacity 16, length 10 and position 12, writing 3 bytes sets the length to 15;
			// bytes 10 and 11 keep whatever the buffer held.
			if (num > _length)
			{
				if (num > _capacity)
				{
					throw new IOException("IO.IO_FixedCapacity");
				}
				_length = num;
			}
			memcpy(buffer, offset, _mem, position, count);
			_position = num;
		}

		public override unsafe void WriteByte(byte value)
		{
			if (!_isOpen)
			{
				throw new Exception("StreamIsClosed");
			}
			if (!_writable)
			{
				throw new Exception("WriteNotSupported");
			}
			int position = _position;
			int length = _length;
			// When writing at or past the end, the length becomes position + 1 if that still fits
			// in the capacity.
			if (position >= length)
			{
				if (position + 1 > _capacity)
				{
					throw new IOException("IO.IO_FixedCapacity");
				}
				_length = position + 1;
			}
			_mem[position] = value;
			_position = position + 1;
		}
	}
}
