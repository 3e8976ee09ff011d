/*
 * Buffers written bytes in memory and switches to Deflate compression once the written data would
 * reach compressionThreshold bytes. Before the switch, each overridden Stream member delegates to
 * a plain MemoryStream. At the switch, the bytes buffered so far are fed into a DeflateStream over
 * a second MemoryStream, and from then on each member delegates to that DeflateStream. BaseStream
 * returns whichever MemoryStream holds the current data, and IsCompressed tells which one it is.
 */
namespace com.renrador.solmeno
{
    using System;
    using System.IO.Compression;
    using System.IO;
	public class CompressibleMemoryStream : Stream
	{

		/// <summary>
		/// Counted in uncompressed bytes. The switch happens on the Write or WriteByte that would
		/// bring the total to this value or beyond.
		/// </summary>
		private const int compressionThreshold = 100000;

		private MemoryStream baseStream;
		private bool isCompressed = false;
		/// <summary>
		/// Counts bytes passed to Write, WriteByte and BeginWrite, whether or not they end up
		/// compressed.
		/// </summary>
		private int totalBytes = 0;
		private MemoryStream compressedMemoryStream;
		private DeflateStream deflateStream;

		public int TotalUncompressedBytes
		{
			get { return totalBytes; }
		}

		public bool IsCompressed
		{
			get { return isCompressed; }
		}

		/// <summary>
		/// Before the switch this returns the raw bytes, and after it the Deflate output. The final
		/// compressed block reaches compressedMemoryStream when the DeflateStream is closed.
		/// Because it was created with leaveOpen true, this MemoryStream stays usable after that.
		/// </summary>
		public MemoryStream BaseStream
		{
			get
			{
				if (isCompressed)
				{
					return compressedMemoryStream;
				}
				else
				{
					return baseStream;
				}
			}
		}

		public CompressibleMemoryStream()
		{
			baseStream = new MemoryStream();
		}

		#region Stream overrides

		// boolean properties

		public override bool CanRead
		{
			get
			{
				if (isCompressed)
				{
					return (deflateStream.CanRead);
				}
				else
				{
					return (baseStream.CanRead);
				}
			}
		}

		public override bool CanSeek
		{
			get
			{
				if (isCompressed)
				{
					return (deflateStream.CanSeek);
				}
				else
				{
					return (baseStream.CanSeek);
				}
			}
		}

		public override bool CanWrite
		{
			get
			{
				if (isCompressed)
				{
					return (deflateStream.CanWrite);
				}
				else
				{
					return (baseStream.CanWrite);
				}
			}
		}

		// close operation

		public override void Close()
		{
			// In compressed mode, closing the DeflateStream finishes its output into
			// compressedMemoryStream, which stays open. baseStream is left as it is.
			if (isCompressed)
			{
				deflateStream.Close();
			}
			else
			{
				baseStream.Close();
			}
		}

		public override void Flush()
		{
			if (isCompressed)
			{
				deflateStream.Flush();
			}
			else
			{
				baseStream.Flush();
			}
		}

		// getters/setters

		public override long Length
		{
			get
			{
				// After the switch, Length, Position and Seek delegate to a DeflateStream, which
				// does not support seeking. TotalUncompressedBytes and BaseStream are the ways to
				// learn sizes in that state.
				if (isCompressed)
				{
					return (deflateStream.Length);
				}
				else
				{
					return (baseStream.Length);
				}
			}
		}

		public override long Position
		{
			get
			{
				if (isCompressed)
				{
					return (deflateStream.Position);
				}
				else
				{
					return (baseStream.Position);
				}
			}
			set
			{
				if (isCompressed)
				{
					deflateStream.Position = value;
				}
				else
				{
					baseStream.Position = value;
				}
			}
		}

		// IO operations

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (isCompressed)
			{
				return (deflateStream.Read(buffer, offset, count));
			}
			else
			{
				return (baseStream.Read(buffer, offset, count));
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			if (isCompressed)
			{
				return (deflateStream.Seek(offset, origin));
			}
			else
			{
				return (baseStream.Seek(offset, origin));
			}
		}

		public override void SetLength(long value)
		{
			if (isCompressed)
			{
				deflateStream.SetLength(value);
			}
			else
			{
				baseStream.SetLength(value);
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Example: with 99,990 bytes buffered, a 10-byte write makes 100,000, which meets the
			// threshold. Compression therefore starts before these 10 bytes are written, and they
			// go to the DeflateStream.
			if ((!isCompressed) && (totalBytes + count >= compressionThreshold))
			{
				isCompressed = true;
				compressedMemoryStream = new MemoryStream();
				deflateStream = new DeflateStream(compressedMemoryStream, System.IO.Compression.CompressionMode.Compress, true);
				// GetBuffer returns the internal array, which can be longer than the data. Only
				// Length bytes are copied, starting at 0 regardless of Position.
				byte[] tempBuf = baseStream.GetBuffer();
				deflateStream.Write(tempBuf, 0, (int)baseStream.Length);
			}
			totalBytes += count;
			if (isCompressed)
			{
				deflateStream.Write(buffer, offset, count);
			}
			else
			{
				baseStream.Write(buffer, offset, count);
			}
		}

		public override void WriteByte(byte value)
		{
			// Performs the same switch as Write, for a single byte counted as 1.
			if ((!isCompressed) && (totalBytes + 1 >= compressionThreshold))
			{
				isCompressed = true;
				compressedMemoryStream = new MemoryStream();
				deflateStream = new DeflateStream(compressedMemoryStream, System.IO.Compression.CompressionMode.Compress, true);
				byte[] tempBuf = baseStream.GetBuffer();
				deflateStream.Write(tempBuf, 0, (int)baseStream.Length);
			}
			totalBytes++;
			if (isCompressed)
			{
				deflateStream.WriteByte(value);
			}
			else
			{
				baseStream.WriteByte(value);
			}
		}

		// for 1.1

		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			if (isCompressed)
			{
				return (deflateStream.BeginRead(buffer, offset, count, callback, state));
			}
			else
			{
				return (baseStream.BeginRead(buffer, offset, count, callback, state));
			}
		}

		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			// Adds to the count without the threshold check, so a switch caused by this data
			// happens on a later Write or WriteByte.
			totalBytes += count;
			if (isCompressed)
			{
				return (deflateStream.BeginWrite(buffer, offset, count, callback, state));
			}
			else
			{
				return (baseStream.BeginWrite(buffer, offset, count, callback, state));
			}
		}

		public override bool CanTimeout
		{
			get
			{
				if (isCompressed)
				{
					return (deflateStream.CanTimeout);
				}
				else
				{
					return (baseStream.CanTimeout);
				}
			}
		}

		public override int EndRead(IAsyncResult asyncResult)
		{
			if (isCompressed)
			{
				return (deflateStream.EndRead(asyncResult));
			}
			else
			{
				return (baseStream.EndRead(asyncResult));
			}
		}

		public override void EndWrite(IAsyncResult asyncResult)
		{
			if (isCompressed)
			{
				deflateStream.EndWrite(asyncResult);
			}
			else
			{
				baseStream.EndWrite(asyncResult);
			}
		}

		public override int ReadByte()
		{
			if (isCompressed)
			{
				return (deflateStream.ReadByte());
			}
			else
			{
				return (baseStream.ReadByte());
			}
		}

		public override int ReadTimeout
		{
			get
			{
				if (isCompressed)
				{
					return (deflateStream.ReadTimeout);
				}
				else
				{
					return (baseStream.ReadTimeout);
				}
			}
			set
			{
				if (isCompressed)
				{
					deflateStream.ReadTimeout = value;
				}
				else
				{
					baseStream.ReadTimeout = value;
				}
			}
		}

		public override int WriteTimeout
		{
			get
			{
				if (isCompressed)
				{
					return (deflateStream.WriteTimeout);
				}
				else
				{
					return (baseStream.WriteTimeout);
				}
			}
			set
			{
				if (isCompressed)
				{
					deflateStream.WriteTimeout = value;
				}
				else
				{
					baseStream.WriteTimeout = value;
				}
			}
		}

		#endregion

	}
}
