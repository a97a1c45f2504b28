/*
 * Splits a firmware file into equal-sized byte blocks for the loader, acting as its own enumerator
 * over a single FileStream. MoveNext reads the next block while bytes remain, and CurrentBlock
 * hands that block back. PercentRead reports progress from the stream position, and Dispose closes
 * the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ObleMex.FirmwareLoader
{
    /// <summary>
    /// Reads a firmware file as fixed-size blocks. Enumerating walks the reader's own position, so
    /// only one enumeration runs at a time, and a second foreach continues from the current position
    /// unless Reset is called. The end of a foreach leaves the file open.
    /// </summary>
    public class FirmwareReader :
        IDisposable,
        IEnumerable<byte[]>, IEnumerator<byte[]>
    {
        private bool disposed;
        private int blockSize;
        private Stream fileStream;
        private byte[] block;

        public FirmwareReader(string fileName, int blockSize)
        {
            // The block size must be at least 1, and the file must exist when the reader is
            // constructed.
            if (blockSize < 1)
            {
                throw new ArgumentOutOfRangeException("blockSize");
            }

            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                throw new ArgumentException("Invalid fileName", "fileName");
            }

            this.fileStream = new FileStream(
                fileName,
                FileMode.Open,
                FileAccess.Read);
            this.blockSize = blockSize;
        }

        public int PercentRead
        {
            get
            {
                this.CheckDisposed();
                // Computed in long arithmetic from the position after the last block read, so 512
                // bytes read of 2048 gives 25.
                return (int)(this.fileStream.Position * 100 /
                    this.fileStream.Length);
            }
        }

        byte[] IEnumerator<byte[]>.Current
        {
            get { return this.CurrentBlock(); }
        }

        public byte[] CurrentBlock()
        {
            // Null means no block is loaded: before the first MoveNext, after Reset, or once the
            // end is reached.
            if (this.block == null)
            {
                throw new InvalidOperationException();
            }

            return this.block;
        }

        public bool MoveNext()
        {
            // Each call advances the shared file position by one block, so the iterator and any
            // direct caller move the same cursor.
            if (this.fileStream.Position < this.fileStream.Length)
            {
                this.block = this.ReadBlock();
                return true;
            }
            else
            {
                this.block = null;
                return false;
            }
        }

        public void Reset()
        {
            this.block = null;
            this.fileStream.Position = 0;
        }

        /// <summary>
        /// Works on the reader's own state rather than a fresh cursor, so it yields the same arrays
        /// that CurrentBlock returns.
        /// </summary>
        public IEnumerator<byte[]> GetEnumerator()
        {
            while (this.MoveNext())
            {
                yield return this.CurrentBlock();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        object IEnumerator.Current
        {
            get { return CurrentBlock(); }
        }

        bool IEnumerator.MoveNext()
        {
            return this.MoveNext();
        }

        void IEnumerator.Reset()
        {
            this.Reset();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                if (disposing)
                {
                    // Only the explicit disposing path closes the file; after disposal,
                    // CheckDisposed rejects PercentRead and block reads.
                    this.fileStream.Close();
                }

                this.disposed = true;
            }
        }

        private void CheckDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }

        private byte[] ReadBlock()
        {
            this.CheckDisposed();
            byte[] buffer = null;
            if (this.fileStream.Position < this.fileStream.Length)
            {
                buffer = new byte[this.blockSize];
                // The file length must be a whole number of blocks. A 1000-byte file with 256-byte
                // blocks yields three blocks and then throws on the 232-byte remainder.
                if (this.blockSize != this.fileStream.Read(
                    buffer, 0, buffer.Length))
                {
                    throw new IOException("Failed to read block");
                }
            }

            return buffer;
        }
    }
}
