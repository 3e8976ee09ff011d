using System;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;

using System.IO.Compression;


using com.renrador.solmeno;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
    internal class BELTATRATcpTransportHelper
    {
        private const int NUM_TRIES = 100;       

        private static byte[] preambleBase = new byte[] {74, 78, 66, 55};
        private static byte[] preambleNotCompressedMapEnums = new byte[] {74, 78, 66, 55, 48};
        private static byte[] preambleCompressedMapEnums = new byte[] {74, 78, 66, 55, 49};
        private static byte[] preambleDontCompressResponseMapEnums = new byte[] {74, 78, 66, 55, 50};
        private static byte[] preambleNotCompressedNoMapEnums = new byte[] {74, 78, 66, 55, 51};
        private static byte[] preambleCompressedNoMapEnums = new byte[] {74, 78, 66, 55, 52};
        private static byte[] preambleDontCompressResponseNoMapEnums = new byte[] {74, 78, 66, 55, 53};

        /// <summary>
        /// Returns false only when the 5 bytes could not be read in time; a wrong 4-byte prefix, or
        /// a mode byte other than '0' or '1', throws.
        /// </summary>
        public static bool readPreamble(Stream stream, out bool isCompressed) 
        {
            byte[] preamble = new byte[5];
            if (!readFully(stream, preamble, 5))
            {
                isCompressed = false;
                return false;
            }

            if (preamble[0] != preambleBase[0] || preamble[1] != preambleBase[1] ||
                preamble[2] != preambleBase[2] || preamble[3] != preambleBase[3])
            {
                throw new RemotingException(Messages.getMessage("JNBTCPTRANSPORTHELPER_1"));
            }

            switch (preamble[4]) 
            {
                case (byte)'0':
                    isCompressed = false;
                    return true;
                case (byte)'1':
                    isCompressed = true;
                    return true;
                default:
                    throw new RemotingException(Messages.getMessage("JNBTCPTRANSPORTHELPER_1"));
            }
        }
        
        // Yeah, there are 100 trys right now, but sometiemes the proxy can't keep up, and this
        // keeps it from getting in a bad state and not recovering
        
        // This will return false if the number of trys is reached without reading the number of bytes 
        // requested
        public static bool readFully(Stream stream, byte[] buffer, int numBytes)
        {
            int ctr = 0;

            int totalBytesRead = 0;
            int numBytesRead = numBytes;

            // Each try is one Read; a stream that returns 0 bytes forever still ends after
            // NUM_TRIES passes with false, rather than looping.
            while (totalBytesRead < numBytes) 
            {
                if (ctr++ >= NUM_TRIES) 
                {
                    return false;
                }

                totalBytesRead += stream.Read(buffer, totalBytesRead, numBytesRead);
                numBytesRead = numBytes - totalBytesRead;
                
                // let the guy who's writing to our stream continue
                Thread.Sleep(0);
            }

            return true;
        }

        /// <summary>
        /// dontCompressResponse wins over isCompressed; readPreamble on this side accepts only the
        /// two basic modes.
        /// </summary>
        public static void writePreamble(Stream stream, bool isCompressed, bool dontCompressResponse, bool mapEnums)
        {
            if (dontCompressResponse)
            {
                if (mapEnums)
                {
                    stream.Write(preambleDontCompressResponseMapEnums, 0, preambleDontCompressResponseMapEnums.Length);
                }
                else
                {
                    stream.Write(preambleDontCompressResponseNoMapEnums, 0, preambleDontCompressResponseNoMapEnums.Length);
                }
            }
            else if (isCompressed)
            {
                if (mapEnums)
                {
                    stream.Write(preambleCompressedMapEnums, 0, preambleCompressedMapEnums.Length);
                }
                else
                {
                    stream.Write(preambleCompressedNoMapEnums, 0, preambleCompressedNoMapEnums.Length);
                }
            }
            else
            {
                if (mapEnums)
                {
                    stream.Write(preambleNotCompressedMapEnums, 0, preambleNotCompressedMapEnums.Length);
                }
                else
                {
                    stream.Write(preambleNotCompressedNoMapEnums, 0, preambleNotCompressedNoMapEnums.Length);
                }
            }
        }

        // gets the total length of the memory stream that will be presented to the caller
        // this is really an integer, so we only need 4 bytes.
        // If the isCompressed flag is set, we still need another set of 4 bytes for the uncompressed length
        public static int readContentLength(Stream stream)
        {
            // This will return after sizeof(int) bytes are presented
            byte[] contentBuffer = new byte[4];
            Thread.Sleep(0);
            // Reads until all 4 bytes arrive; if they cannot be read, the header is rejected.
            if (!readFully(stream, contentBuffer, 4))
            {
                throw new RemotingException(Messages.getMessage("JNBTCPTRANSPORTHELPER_1"));
            }

            // shift out the bytes
            // this assumes little Endian on both sides
            Int32 contentLength = (contentBuffer[0] & 0xFF) | 
                                  ((contentBuffer[1] & 0xFF) << 8) | 
                                  ((contentBuffer[2] & 0xFF) << 16) | 
                                  ((contentBuffer[3] & 0xFF) << 24);
            
            return contentLength;
        }


        public static void writeContentLength(Stream stream, int contentLength) 
        {
            // get the total number of bytes of the content and write that down first
            byte[] contentBuffer = new byte[4]; 
            contentBuffer[0] = (byte)(contentLength & 0x000000FF);
            contentBuffer[1] = (byte)((contentLength & 0x0000FF00) >> 8);
            contentBuffer[2] = (byte)((contentLength & 0x00FF0000) >> 16);
            // Masking with 0xFF000000 and shifting keeps the top byte, so -1 is written as four
            // 0xFF bytes.
            contentBuffer[3] = (byte)((contentLength & 0xFF000000) >> 24);
            stream.Write(contentBuffer, 0, 4);
        }

        public static MemoryStream createMemoryStream(Stream input, int contentLength, bool isCompressed, int uncompressedContentLength)
        {
            // Negative lengths come from a corrupt or hostile header and are rejected before any
            // buffer is sized.
            if (contentLength < 0 || uncompressedContentLength < 0)
            {
                throw new RemotingException(Messages.getMessage("JNBTCPTRANSPORTHELPER_1"));
            }

            // read everything from the stream into a buffer
            MemoryStream memoryStream = readToMemory(input, contentLength, true);

            if (isCompressed)
            {
                DeflateStream compressed = new DeflateStream(memoryStream, CompressionMode.Decompress);

                memoryStream = readToMemory(compressed, uncompressedContentLength, false);
                compressed.Close();
            }

            return memoryStream;
        }

        // reads up to length bytes into a memory stream that grows with the data actually received
        private static MemoryStream readToMemory(Stream input, int length, bool requireAll)
        {
            // The chunk is at most 8192 bytes, so a huge declared length cannot force a huge
            // allocation up front; a length of zero gives an empty stream.
            byte[] chunk = new byte[Math.Min(length, 8192)];
            MemoryStream result = new MemoryStream(chunk.Length);
            int remaining = length;

            while (remaining > 0)
            {
                int numRead = input.Read(chunk, 0, Math.Min(remaining, chunk.Length));
                if (numRead <= 0)
                {
                    // The raw body must arrive in full; inflated data may end short, and then the
                    // stream holds what was produced.
                    if (requireAll)
                    {
                        throw new RemotingException(Messages.getMessage("JNBTCPTRANSPORTHELPER_1"));
                    }
                    break;
                }

                result.Write(chunk, 0, numRead);
                remaining -= numRead;
            }

            result.Seek(0, SeekOrigin.Begin);
            return result;
        }
    }        
}
