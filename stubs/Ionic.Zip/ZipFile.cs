// Replacement for Ionic.Zip.ZipFile: reads an archive and extracts it with System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Ionic.Zip
{
    /// <summary>An archive open for reading.</summary>
    public class ZipFile : IDisposable
    {
        private readonly ZipArchive mArchive;
        private readonly List<ZipEntry> mEntries = new List<ZipEntry>();

        private ZipFile(ZipArchive archive)
        {
            mArchive = archive;
            foreach (ZipArchiveEntry e in archive.Entries)
            {
                mEntries.Add(new ZipEntry(e));
            }
        }

        /// <summary>Opens the archive at path, names decoded with options.Encoding.</summary>
        public static ZipFile Read(string path, ReadOptions options) =>
            new ZipFile(System.IO.Compression.ZipFile.Open(path, ZipArchiveMode.Read, options.Encoding));

        public ICollection<ZipEntry> Entries => mEntries;

        /// <summary>Receives a line (format and arguments) for each extracted entry.</summary>
        public Action<string, object[]> LogCallBack { get; set; }

        /// <summary>Raised after each entry is written.</summary>
        public event EventHandler<ExtractProgressEventArgs> ExtractProgress;

        /// <summary>Writes every entry under path, making folders and overwriting files already there.</summary>
        public void ExtractAll(string path, ExtractExistingFileAction action)
        {
            long total = 0, done = 0;
            foreach (ZipEntry e in mEntries)
            {
                total += e.Entry.Length;
            }
            foreach (ZipEntry e in mEntries)
            {
                string target = Path.Combine(path, e.FileName);
                if (e.FileName.EndsWith("/") || e.FileName.EndsWith("\\"))
                {
                    Directory.CreateDirectory(target);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
                    e.Entry.ExtractToFile(target, true);
                    done += e.Entry.Length;
                }
                LogCallBack?.Invoke("Extract {0}", new object[] { e.FileName });
                ExtractProgress?.Invoke(this, new ExtractProgressEventArgs { BytesTransferred = done, TotalBytesToTransfer = total });
            }
        }

        public void Dispose()
        {
            mArchive.Dispose();
        }
    }
}
