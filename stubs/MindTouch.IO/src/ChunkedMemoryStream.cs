// Stand-in for MindTouch.IO.ChunkedMemoryStream (MindTouch's library, which no package registry
// serves): a memory stream that keeps its bytes in fixed-size chunks instead of one large array,
// with only the members the program calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace MindTouch.IO
{
    public class ChunkedMemoryStream : Stream
    {
        private readonly List<byte[]> _chunks = new List<byte[]>();
        private readonly int _chunkSize;
        private long _length;
        private long _position;
        private bool _disposed;

        /// <summary>
        /// Size in bytes of the chunks of streams created from now on.
        /// </summary>
        public static int ChunkSize { get; set; } = 4 * 1024;

        public ChunkedMemoryStream()
        {
            _chunkSize = Math.Max(1, ChunkSize);
        }

        public override bool CanRead => !_disposed;

        public override bool CanSeek => !_disposed;

        public override bool CanWrite => !_disposed;

        public override long Length
        {
            get
            {
                CheckDisposed();
                return _length;
            }
        }

        public override long Position
        {
            get
            {
                CheckDisposed();
                return _position;
            }
            set
            {
                CheckDisposed();
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }
                _position = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            CheckArguments(buffer, offset, count);
            var read = 0;
            while (read < count && _position < _length)
            {
                var chunk = _chunks[(int)(_position / _chunkSize)];
                var inChunk = (int)(_position % _chunkSize);
                var n = (int)Math.Min(Math.Min(count - read, _chunkSize - inChunk), _length - _position);
                Buffer.BlockCopy(chunk, inChunk, buffer, offset + read, n);
                read += n;
                _position += n;
            }
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            CheckArguments(buffer, offset, count);
            EnsureCapacity(_position + count);
            var written = 0;
            while (written < count)
            {
                var chunk = _chunks[(int)(_position / _chunkSize)];
                var inChunk = (int)(_position % _chunkSize);
                var n = Math.Min(count - written, _chunkSize - inChunk);
                Buffer.BlockCopy(buffer, offset + written, chunk, inChunk, n);
                written += n;
                _position += n;
            }
            _length = Math.Max(_length, _position);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckDisposed();
            long target;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    target = offset;
                    break;
                case SeekOrigin.Current:
                    target = _position + offset;
                    break;
                default:
                    target = _length + offset;
                    break;
            }
            if (target < 0)
            {
                throw new IOException("An attempt was made to move the position before the beginning of the stream.");
            }
            _position = target;
            return _position;
        }

        public override void SetLength(long value)
        {
            CheckDisposed();
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
            EnsureCapacity(value);
            if (value < _length)
            {
                // Bytes past the new end read as zero if the stream grows again.
                for (var p = value; p < _length; p++)
                {
                    _chunks[(int)(p / _chunkSize)][p % _chunkSize] = 0;
                }
            }
            _length = value;
        }

        public override void Flush()
        {
        }

        /// <summary>
        /// All the bytes of the stream in one array.
        /// </summary>
        public byte[] ToArray()
        {
            CheckDisposed();
            var result = new byte[_length];
            for (long copied = 0; copied < _length; copied += _chunkSize)
            {
                Buffer.BlockCopy(_chunks[(int)(copied / _chunkSize)], 0, result, (int)copied, (int)Math.Min(_chunkSize, _length - copied));
            }
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            _disposed = true;
            _chunks.Clear();
            base.Dispose(disposing);
        }

        private void EnsureCapacity(long size)
        {
            while ((long)_chunks.Count * _chunkSize < size)
            {
                _chunks.Add(new byte[_chunkSize]);
            }
        }

        private void CheckDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(ChunkedMemoryStream));
            }
        }

        private static void CheckArguments(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }
        }
    }
}
