// Replacement for Ionic.Zip.ZipEntry: one entry of an archive.
using System.IO.Compression;

namespace Ionic.Zip
{
    public class ZipEntry
    {
        internal ZipEntry(ZipArchiveEntry entry)
        {
            Entry = entry;
        }

        internal ZipArchiveEntry Entry { get; }

        /// <summary>Path of the entry inside the archive.</summary>
        public string FileName => Entry.FullName;
    }
}
