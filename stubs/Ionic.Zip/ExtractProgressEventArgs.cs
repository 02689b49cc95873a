// Replacement for Ionic.Zip.ExtractProgressEventArgs: how far an extraction has come.
using System;

namespace Ionic.Zip
{
    public class ExtractProgressEventArgs : EventArgs
    {
        /// <summary>Bytes written so far, over the whole archive.</summary>
        public long BytesTransferred { get; internal set; }

        /// <summary>Bytes to write in all, over the whole archive.</summary>
        public long TotalBytesToTransfer { get; internal set; }
    }
}
