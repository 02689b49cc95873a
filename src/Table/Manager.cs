using System.Collections.Generic;
using System.IO;

namespace Table
{
    /// <summary>
    /// Base of the table singletons: loads one .tbl file (header version check, then the row list) and
    /// serves its rows in file order and by key.
    /// </summary>
    public abstract class Manager<T> where T : Binary, IKey
    {
        private List<T> m_list = new List<T>();

        // Kept apart from m_list so that callers may sort List in place without breaking lookups.
        private Dictionary<ulong, T> m_index = new Dictionary<ulong, T>();

        protected Manager()
        {
        }

        /// <summary>The rows in file order; the live list, callers may reorder it.</summary>
        public List<T> List
        {
            get { return m_list; }
        }

        /// <summary>Number of rows.</summary>
        public int Size
        {
            get { return m_list.Count; }
        }

        /// <summary>The row at index in List.</summary>
        public T Get(int index)
        {
            return m_list[index];
        }

        /// <summary>
        /// Reads path/source: a TableHeader (uint version, ushort size, size more bytes), then a RepeatHeader
        /// with the rows. False if the file is missing or its version is not the expected one. The row types
        /// must be registered in NewHelper first.
        /// </summary>
        public bool Load(string path, string source, uint version)
        {
            string file = Path.Combine(path, source);
            if (!File.Exists(file))
            {
                return false;
            }
            byte[] data = File.ReadAllBytes(file);
            TableHeader header = new TableHeader();
            header.Load(data, 0);
            if (header.Version != version)
            {
                return false;
            }
            List<T> list = null;
            new Loader(ref data, header.AllSize).Load(ref list);
            Dictionary<ulong, T> index = new Dictionary<ulong, T>();
            foreach (T row in list)
            {
                // With a shared key the first row in file order is found.
                index.TryAdd(row.Key(), row);
            }
            m_list = list;
            m_index = index;
            return true;
        }

        /// <summary>The first row (in file order) with this key, or null.</summary>
        protected T FindInternal(ulong key)
        {
            T row;
            return m_index.TryGetValue(key, out row) ? row : null;
        }
    }
}
