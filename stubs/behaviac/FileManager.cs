// Stand-in for behaviac.FileManager: reads tree files; a subclass replaces it by being constructed.
using System.IO;

namespace behaviac
{
    /// <summary>File access for behaviac; the latest one constructed is Instance.</summary>
    public class FileManager
    {
        private static FileManager sInstance;

        public FileManager()
        {
            sInstance = this;
        }

        public static FileManager Instance => sInstance ?? new FileManager();

        /// <summary>Reads filePath + ext; null when the file is missing.</summary>
        public virtual byte[] FileOpen(string filePath, string ext)
        {
            string path = filePath + ext;
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public virtual void FileClose(string filePath, string ext, byte[] fileHandle)
        {
        }
    }
}
