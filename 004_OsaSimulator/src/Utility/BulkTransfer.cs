namespace OsaSimulator.Utility
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Collections;
    using log4net;

    /// <summary>
    /// Helpers for assembling buffered response data.
    /// </summary>
    internal class BulkTransfer
    {
		private BulkTransfer()
		{
		}

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Reads HTTP Response body skipping HTTP 100 continue.
        /// </summary>
        /// <param name="buffers">Buffers containing the body</param>
        /// <param name="numBytes">Number of bytes to skip</param>
        /// <returns>Number of bytes skipped</returns>
        internal static Int32 Skip100(ArrayList buffers, Int32 numBytes) 
        {
            if (log.IsInfoEnabled) {
                log.Info("BulkTransfer::Skip100() Begin ");
            }

            Int32 bytesToRead = 4096;
            if (numBytes < 4096) 
            {
                bytesToRead = numBytes;
            }

            Byte[] data = AssembleBlocks(buffers, 0, bytesToRead);
            String startData = System.Text.Encoding.ASCII.GetString(data);
            if (startData.IndexOf("HTTP/1.1 100 Continue", StringComparison.CurrentCulture) >= 0) {
                Int64 bodyOffsetStart = LocateDoubleCRLF(data, 0, -1);
                if (0 < bodyOffsetStart) {
                    return (Int32) bodyOffsetStart;
                } else {
                    throw new System.ArgumentException(InternalErrors.MALFORMED_RESPONSE);
                }
            }
            if (log.IsInfoEnabled) {
                log.Info("BulkTransfer::Skip100() End ");
            }

            return (0);
        }

        /// <summary>
        /// ghettoC++ wrapper for copying data from a block list to a single data.
        /// </summary>
        /// <param name="buffers">The <see cref="ArrayList"/> containing the block of the buffer.</param>
        /// <param name="start">The start position in the buffer (0 based).  start + size must be less length of the buffer.</param>
        /// <param name="size">The offset into the buffer.  A value of -1 indicates to return to the end of the buffer.</param>
        /// <returns>array of bytes equal to the size requested.</returns>
        public static byte[] AssembleBlocks(ArrayList buffers, long start, long size) 
        {
            if (log.IsInfoEnabled) {
                log.Info("BulkTransfer::AssembleBlocks() Begin");
            }
            if (null == buffers) 
            {
                throw new System.ArgumentNullException("buffers");
            }

            int cbTotal = 0;

            byte[] currentBlock = new byte[1];

            for (int k = 0; k < buffers.Count; k++) 
            {           
                if (null == buffers[k] || currentBlock.GetType() != buffers[k].GetType()) 
                {
                    throw new System.ArgumentException(InternalErrors.INVALID_DATA_TYPE);
                } else {
                    currentBlock = (byte[]) buffers[k];
                    cbTotal += currentBlock.Length;
                }
            }
    
            if (start < 0 || start >= cbTotal) 
            {
                throw new System.ArgumentOutOfRangeException("start");
            }

            if (start + size > cbTotal) {
                throw new System.ArgumentOutOfRangeException("size");
            }

            long bytesToCopy = size;
            long end = cbTotal;
    
            if (-1 == size) 
            {
                bytesToCopy = cbTotal - start;
            } else {
                end = start + size;
            }

            if (0 == size) 
            {
                return null;
            }

            byte[] dataBuffer = new byte[bytesToCopy];

            long position  = 0;
            long bytesCopied = 0;

            int numBlocks = buffers.Count; 
        
            long blockStart = 0;
            for (int numBlock = 0; numBlock < numBlocks; numBlock++) 
            {
                currentBlock = (byte[]) buffers[numBlock];
                Int64 blockLength = currentBlock.Length;
                long blockOffset = 0;
                /*                     B0      B1      B2
                 *                   |-----< |-----2 |-------<
                 *   start....end  start-----------------------end
                 * The above situation happens when start is in a later block 
                 * and end is in a later block.
                 * The current block minus the block offset is copied to the destination buffer
                 * 
                 *               B0      B1      B2
                 *              |-----2---< |-------<
                 *     end..start---------------------start....end
                 * When the starting position is in a later block and the ending position
                 * is in a previous block then nothing is copied because the starting
                 * position is after the end position.
                 * 
                 *              B0      B1     B2
                 *           |-------<|----2 |-----|
                 *           start...end
                 * The above situation happens then the start and end are both in 
                 * the last block.
                 * 
                 */
                long copyableSize = 0;
                if (blockStart >= start && end > blockStart) 
                {
                    copyableSize = blockLength;
                    if (blockStart + blockLength > end) 
                    {
                        copyableSize = end - blockStart;
                    }
                } else if (blockStart + blockLength > start && start > blockStart) {
                    blockOffset = start - blockStart;
                    copyableSize = blockLength - blockOffset;
                    if (blockStart + blockLength > end) 
                    {
                        copyableSize = end - start;
                    }
                }

                if (copyableSize > 0) 
                {
                    Array.Copy(currentBlock, blockOffset, dataBuffer, position, copyableSize);
                    position += copyableSize;
                    if (position >= end) 
                    {
                        break;
                    }
                }
                blockStart += currentBlock.Length;

                if (blockStart > end) 
                {
                    break;
                }

            }
            if (log.IsInfoEnabled) {
                log.Info("BulkTransfer::AssembleBlocks() End");
            }

            return (dataBuffer);
        }

        /// <summary>
        /// Finds the position of two consecutive \r\n\r\n in the data buffer. 
        /// </summary>
        /// <param name="data">The buffer to search</param>
        /// <param name="start">Beginning position (0 based)</param>
        /// <param name="sizeBlock">Size of the buffer to search</param>
        /// <returns>Position in the byte array immediately following the double CRLF or -1 if 
        /// not found</returns>
        public static Int64 LocateDoubleCRLF(Byte[] data, Int64 start, Int64 sizeBlock) 
        {            if (log.IsInfoEnabled) {
                log.Info("BulkTransfer::LocateDoubleCRLF() Begin");
            }

            if (null == data) 
            {
                throw new System.ArgumentNullException("data");
            }
    
            if (start < 0 || start >= data.Length ) 
            {
                throw new System.ArgumentOutOfRangeException("start");
            }
    
            if (sizeBlock + start > data.Length) 
            {
                throw new System.ArgumentOutOfRangeException("sizeBlock");
            }

            byte cr = 013;
            byte nl = 10;

            Int64 ultEndPos = data.Length;

            if (0 < sizeBlock) 
            {
                ultEndPos = sizeBlock + start;
            }
   
            Int64 bodyStartPos = -1;

            for (Int64 pos = start; pos < ultEndPos; pos++) 
            {
                if (pos > (data.Length - 4)) 
                {
                    break;
                }
                if (cr == data[pos] && nl == data[pos+1] 
                    && cr == data[pos+2] && nl == data[pos+3]) 
                {
                    bodyStartPos = pos + 4;
                    break;
                }
            }
            if (log.IsInfoEnabled) {
                log.Info("BulkTransfer::LocateDoubleCRLF() End");
            }

            return (bodyStartPos);
        }       
    }
}
