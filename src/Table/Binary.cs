/*
 * Reads table data from a byte array laid out in a fixed binary form. Loader moves a cursor
 * through the array: numbers come from BitConverter, and lists start with a RepeatHeader giving a
 * count and an absolute offset to their elements. Records derived from Binary are created through
 * NewHelper and read themselves through Load. Strings are zero-terminated UTF-8 found by offset
 * and decoded on first use by Table.String through Utility.ToString. Utility also packs several
 * keys into one ulong and binary-searches lists sorted by such keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Table
{
    /// <summary>
    /// Base for table records: Load reads the record's fields starting at index and returns how
    /// many bytes it used, which Loader adds to its cursor.
    /// </summary>
    public abstract class Binary
    {
        /// <summary>
        /// 加载据缓冲区
        /// </summary>
        /// <param name="buffer">缓冲区</param>
        /// <param name="index">缓冲区开始位置</param>
        /// <returns>此对象的数据占用缓冲区的字节数</returns>
        public abstract int Load(byte[] buffer, int index);
    }

    /// <summary>
    /// 字符串类
    /// </summary>
    public class String
    {
        /// <summary>
        /// Points the string at a new zero-terminated position and drops any cached text, so the
        /// next ToString decodes again.
        /// </summary>
        public void Set(byte[] data, int pos)
        {
            m_pos = pos;
            m_data = data;
            m_load = false;
        }

        /// <summary>
        /// Decodes on the first call and caches the result; later calls return the cache until Set
        /// is called.
        /// </summary>
        public override string ToString()
        {
            if (!m_load)
            {
                m_value = Utility.ToString(m_data, m_pos);
                m_load = true;
            }
            return m_value;
        }

        /// <summary>
        /// Lets a Table.String be used wherever a string is expected; converting a null reference
        /// throws, since ToString is called on it.
        /// </summary>
        public static implicit operator string(String data)
        {
            return (data.ToString());
        }

        /// <summary>
        /// Reads the cached text only, so before the first ToString or conversion it gives 0 from
        /// the empty initial value.
        /// </summary>
        public int Length
        {
            get
            {
                return m_value.Length;
            }
        }

        public String()
        {

        }

        /// <summary>
        /// Leaves m_load false so decoding waits until the text is first needed.
        /// </summary>
        public String(byte[] data, int pos)
        {
            m_pos = pos;
            m_data = data;
        }

        private int m_pos;

        private bool m_load;

        private byte[] m_data;

        private string m_value = string.Empty;

    }

    /// <summary>
    /// 对象创建
    /// </summary>
    public class NewHelper
    {
        public delegate object Handle();
        /// <summary>
        /// Maps each record type to the factory that builds an empty instance of it; the map is
        /// static and shared by all loaders.
        /// </summary>
        private static Dictionary<System.Type, Handle> ms_map = new Dictionary<Type, Handle>();
        /// <summary>
        /// 清空
        /// </summary>
        public static void Clear()
        {
            ms_map.Clear();
        }
        /// <summary>
        /// 注册类型
        /// </summary>
        /// <param name="type">类型</param>
        public static void Register(Type type, Handle handle)
        {
            // Dictionary.Add throws if the type is already registered, so Clear must run before
            // registering the same set again.
            ms_map.Add(type, handle);
        }

        /// <summary>
        /// 创建一个实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="value">实例</param>
        public static void New<T>(ref T value) where T : Binary
        {
            // Looks up by the static type T, so a record must be registered under exactly that
            // type; a missing entry throws KeyNotFoundException, and a factory returning another
            // type yields null through as.
            value = ms_map[typeof(T)]() as T;
        }
    }

    /// <summary>
    /// 表头
    /// </summary>
    public sealed class TableHeader
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public uint Version
        {
            get { return m_version; }
        }
        /// <summary>
        /// 大小
        /// </summary>
        public ushort Size
        {
            get { return m_size; }
        }
        /// <summary>
        /// 全部大小
        /// </summary>
        public int AllSize
        {
            get
            {
                // Header bytes plus payload: 4 for the uint version, 2 for the ushort size, plus
                // Size; e.g. Size 120 gives 126.
                return (Marshal.SizeOf(m_version) +
                    Marshal.SizeOf(m_size) + m_size);
            }
        }
        public int Load(byte[] buffer, int index)
        {
            // BitConverter takes values in the machine's byte order, as every read in this file
            // does.
            m_version = BitConverter.ToUInt32(buffer, index);

            m_size = BitConverter.ToUInt16(buffer, index + Marshal.SizeOf(m_version));
            // Returns 6, the bytes taken by the two fields, not AllSize.
            return (Marshal.SizeOf(m_version) + Marshal.SizeOf(m_size));
        }
        public TableHeader() { }

        private uint m_version;

        private ushort m_size;
    }
    public sealed class RepeatHeader
    {
        public int Size
        {
            get { return m_size; }
        }
        public int Offset
        {
            get { return m_offset; }
        }

        /// <summary>
        /// Reads an element count and then the absolute buffer offset where the elements start, and
        /// returns 8, the bytes the header itself takes.
        /// </summary>
        public int Load(byte[] buffer, int index)
        {
            m_size = BitConverter.ToInt32(buffer, index);
            m_offset = BitConverter.ToInt32(buffer, index + Marshal.SizeOf(m_size));
            return (Marshal.SizeOf(m_size) + Marshal.SizeOf(m_offset));
        }

        private int m_size;

        private int m_offset;

    }

    /// <summary>
    /// 加载器
    /// </summary>
    public class Loader
    {
        /// <summary>
        /// The array is only stored, never replaced; m_begin remembers the start so Size can report
        /// the distance moved.
        /// </summary>
        public Loader(ref byte[] array, int index)
        {
            m_array = array;
            m_index = index;
            m_begin = index;
        }

        public int Index
        {
            get { return m_index; }
        }

        public int Size
        {
            get { return (m_index - m_begin); }
        }

        /// <summary>
        /// Each primitive overload reads at the cursor, advances it by the type's size (1 for
        /// bytes, 2 for shorts, 4 for int, uint and float, 8 for longs) and returns this so calls
        /// can be chained.
        /// </summary>
        public Loader Load(ref sbyte value)
        {
            value = (sbyte)m_array[Index];
            m_index += Marshal.SizeOf(value);
            return this;
        }

        public Loader Load(ref byte value)
        {
            value = m_array[Index];
            m_index += Marshal.SizeOf(value);
            return this;
        }

        public Loader Load(ref short value)
        {
            value = BitConverter.ToInt16(m_array, Index);
            m_index += Marshal.SizeOf(value);
            return this;
        }

        public Loader Load(ref float value)
        {
            value = BitConverter.ToSingle(m_array, Index);
            m_index += Marshal.SizeOf(value);
            return this;
        }

        public Loader Load(ref ushort value)
        {
            value = BitConverter.ToUInt16(m_array, Index);
            m_index += Marshal.SizeOf(value);
            return this;
        }

        public Loader Load(ref int value)
        {
            value = BitConverter.ToInt32(m_array, Index);
            m_index += Marshal.SizeOf(value);
            return this;
        }

        public Loader Load(ref uint value)
        {
            value = BitConverter.ToUInt32(m_array, Index);
            m_index += Marshal.SizeOf(value);
            return this;
        }

        public Loader Load(ref long value)
        {
            value = BitConverter.ToInt64(m_array, Index);
            m_index += Marshal.SizeOf(value);
            return this;
        }

        public Loader Load(ref ulong value)
        {
            value = BitConverter.ToUInt64(m_array, Index);
            m_index += Marshal.SizeOf(value);
            return this;
        }

        /// <summary>
        /// Reads a 4-byte offset at the cursor, then the string found at that absolute offset;
        /// decoding happens here because its UTF-8 byte length is needed.
        /// </summary>
        public Loader Load(ref String value)
        {
            int offset = 0;
            Load(ref offset);
            value = new String(m_array, offset);
            string temp = value.ToString();
            // The cursor moves to just past the string's terminating zero byte, not past the
            // offset field; e.g. offset 100 holding "abc" leaves the cursor at 104.
            m_index = (offset + Encoding.UTF8.GetBytes(value).Length + 1);
            return this;
        }

        /// <summary>
        /// Builds the record through NewHelper only when value is null, otherwise fills the
        /// existing instance, then advances by the byte count its Load returns.
        /// </summary>
        public Loader Load<T>(ref T value) where T : Binary
        {
            if (value == null)
            {
                NewHelper.New(ref value);
            }
            m_index += value.Load(m_array, m_index);
            return this;
        }

        /// <summary>
        /// 临时统计
        /// </summary>
        public static int count = 0;

        /// <summary>
        /// Each list overload reads an 8-byte RepeatHeader at the cursor, then a second Loader
        /// reads Size elements from header.Offset, and this cursor is finally set to where that
        /// Loader stopped. E.g. Size 3 and Offset 40 for ints leaves the cursor at 52, and Size 0
        /// leaves it at Offset.
        /// </summary>
        public Loader Load(ref List<byte> list)
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<byte>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                byte temp = 0;
                loader.Load(ref temp);
                list.Add(temp);

            }
            m_index = loader.Index;
            return this;
        }

        public Loader Load(ref List<short> list)
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<short>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                short temp = 0;
                loader.Load(ref temp);
                list.Add(temp);

            }
            m_index = loader.Index;
            return this;
        }

        public Loader Load(ref List<ushort> list)
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<ushort>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                ushort temp = 0;
                loader.Load(ref temp);
                list.Add(temp);

            }
            m_index = loader.Index;
            return this;
        }

        public Loader Load(ref List<int> list)
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<int>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                int temp = 0;
                loader.Load(ref temp);
                list.Add(temp);

            }
            m_index = loader.Index;
            return this;
        }

        public Loader Load(ref List<uint> list)
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<uint>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                uint temp = 0;
                loader.Load(ref temp);
                list.Add(temp);

            }
            m_index = loader.Index;
            return this;
        }
        public Loader Load(ref List<long> list)
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<long>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                long temp = 0;
                loader.Load(ref temp);
                list.Add(temp);

            }
            m_index = loader.Index;
            return this;
        }

        public Loader Load(ref List<ulong> list)
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<ulong>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                ulong temp = 0;
                loader.Load(ref temp);
                list.Add(temp);

            }
            m_index = loader.Index;
            return this;
        }

        /// <summary>
        /// Each element gets a fresh instance from NewHelper, so the single-record Load fills it
        /// instead of creating one.
        /// </summary>
        public Loader Load<T>(ref List<T> list) where T : Binary
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<T>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                T temp = null;
                NewHelper.New(ref temp);
                loader.Load(ref temp);
                list.Add(temp);
            }
            m_index = loader.Index;
            return this;
        }
        public Loader Load(ref List<String> list)
        {
            RepeatHeader header = new RepeatHeader();
            m_index += header.Load(m_array, Index);

            list = new List<String>();
            Loader loader = new Loader(ref m_array, header.Offset);
            for (int i = 0; i < header.Size; ++i)
            {
                String temp = null;
                loader.Load(ref temp);
                // Empty strings are tallied in the static count, which is shared by all loaders
                // and never reset here.
                if ((string)temp == string.Empty)
                {
                    count++;
                }
                list.Add(temp);

            }

            m_index = loader.Index;
            return this;
        }
        private byte[] m_array;

        private int m_index;

        private int m_begin;
    }

    /// <summary>
    /// 工具类
    /// </summary>
    public struct Utility
    {
        /// <summary>
        /// 数组转字符串
        /// </summary>
        /// <param name="array">数组</param>
        /// <param name="index">数组起始位置</param>
        /// <returns></returns>
        public static string ToString(byte[] array, int index)
        {
            // Counts bytes up to the first zero byte; with no zero before the end of the array the
            // index runs past it and throws.
            int count = 0;
            for (; 0 < array[index + count]; )
            {
                count++;
            }
            // Only the counted bytes are decoded, so the zero terminator is not part of the
            // result.
            Encoding codec = System.Text.Encoding.GetEncoding("utf-8");
            return codec.GetString(array, index, count);
        }

        /// <summary>
        /// 二分法搜索
        /// </summary>
        /// <typeparam name="T">列表类型</typeparam>
        /// <param name="list">按类型升序的列表</param>
        /// <param name="key">关键字</param>
        /// <returns>搜索到的下标, -1 表示失败</returns>
        public static int BinarySearch<T>(List<T> list, ulong key)
        {
            // Needs the list sorted ascending by IKey.Key() with every item implementing IKey; an
            // empty list gives right = -1 and returns -1 at once.
            int left = 0;
            int right = list.Count - 1;
            while (left <= right)
            {
                // E.g. keys 3, 7, 9 searching for 9: middle 1 holds 7, so left becomes 2, and the
                // next middle finds 9 at index 2.
                int middle = (left + right) >> 1;
                T item = list[middle];
                IKey ikey = item as IKey;
                if (ikey.Key() == key) return middle;
                if (key < ikey.Key())
                    right = middle - 1;
                else
                    left = middle + 1;
            }
            return -1;
        }

        /// <summary>
        /// 组合查询关键字
        /// </summary>
        /// <param name="k1">第一个查询关键字</param>
        /// <param name="k2">第二个查询关键字</param>
        /// <param name="l">第二个查询关键字数据类型所占字节</param>
        /// <returns>新的组合关键字</returns>
        public static ulong Combine(ulong k1, ulong k2, int l)
        {
            // Shifts k1 left by l bytes (l << 3 bits) and adds k2, e.g. Combine(0x12, 0x34, 1) =
            // 0x1234. k2 must fit in l bytes or it carries into k1's bits, and bits of k1 pushed
            // past 64 are lost.
            return ((k1 << (l << 3)) + k2);
        }

        /// <summary>
        /// 组合查询关键字 3 个关键字
        /// </summary>
        /// <param name="k1">第一个查询关键字</param>
        /// <param name="k2">第二个查询关键字</param>
        /// <param name="l1">第二个查询关键字数据类型所占字节</param>
        /// <param name="k3">第三个查询关键字</param>
        /// <param name="l2">第三个查询关键字数据类型所占字节</param>
        /// <returns>新的组合关键字</returns>
        public static ulong Combine(ulong k1, ulong k2, int l1, ulong k3, int l2)
        {
            // Each longer overload folds from the left, so k1 ends up in the highest bits and the
            // last key in the lowest; each l gives the width of the key after it.
            return Combine(Combine(k1, k2, l1), k3, l2);
        }

        /// <summary>
        /// 组合查询关键字 4 个关键字
        /// </summary>
        /// <param name="k1">第一个查询关键字</param>
        /// <param name="k2">第二个查询关键字</param>
        /// <param name="l1">第二个查询关键字数据类型所占字节</param>
        /// <param name="k3">第三个查询关键字</param>
        /// <param name="l2">第三个查询关键字数据类型所占字节</param>
        /// <param name="k4">第四个查询关键字</param>
        /// <param name="l3">第四个查询关键字数据类型所占字节</param>
        /// <returns>新的组合关键字</returns>
        public static ulong Combine(ulong k1, ulong k2, int l1, ulong k3, int l2, ulong k4, int l3)
        {
            return Combine(Combine(k1, k2, l1, k3, l2), k4, l3);
        }

        /// <summary>
        /// 组合查询关键字 5 个关键字
        /// </summary>
        /// <param name="k1">第一个查询关键字</param>
        /// <param name="k2">第二个查询关键字</param>
        /// <param name="l1">第二个查询关键字数据类型所占字节</param>
        /// <param name="k3">第三个查询关键字</param>
        /// <param name="l2">第三个查询关键字数据类型所占字节</param>
        /// <param name="k4">第四个查询关键字</param>
        /// <param name="l3">第四个查询关键字数据类型所占字节</param>
        /// <param name="k5">第五个查询关键字</param>
        /// <param name="l4">第五个查询关键字数据类型所占字节</param>
        /// <returns>新的组合关键字</returns>
        public static ulong Combine(ulong k1, ulong k2, int l1, ulong k3, int l2, ulong k4, int l3, ulong k5, int l4)
        {
            return Combine(Combine(k1, k2, l1, k3, l2, k4, l3), k5, l4);
        }

        /// <summary>
        /// 组合查询关键字 6 个关键字
        /// </summary>
        /// <param name="k1">第一个查询关键字</param>
        /// <param name="k2">第二个查询关键字</param>
        /// <param name="l1">第二个查询关键字数据类型所占字节</param>
        /// <param name="k3">第三个查询关键字</param>
        /// <param name="l2">第三个查询关键字数据类型所占字节</param>
        /// <param name="k4">第四个查询关键字</param>
        /// <param name="l3">第四个查询关键字数据类型所占字节</param>
        /// <param name="k5">第五个查询关键字</param>
        /// <param name="l4">第五个查询关键字数据类型所占字节</param>
        /// <param name="key6">第六个查询关键字</param>
        /// <param name="l5">第六个查询关键字数据类型所占字节</param>
        /// <returns>新的组合关键字</returns>
        public static ulong Combine(ulong k1, ulong k2, int l1, ulong k3, int l2, ulong k4, int l3, ulong k5, int l4, ulong key6, int l5)
        {
            return Combine(Combine(Combine(k1, k2, l1, k3, l2, k4, l3), k5, l4), key6, l5);
        }

        /// <summary>
        /// 组合查询关键字 7 个关键字
        /// </summary>
        /// <param name="k1">第一个查询关键字</param>
        /// <param name="k2">第二个查询关键字</param>
        /// <param name="l1">第二个查询关键字数据类型所占字节</param>
        /// <param name="k3">第三个查询关键字</param>
        /// <param name="l2">第三个查询关键字数据类型所占字节</param>
        /// <param name="k4">第四个查询关键字</param>
        /// <param name="l3">第四个查询关键字数据类型所占字节</param>
        /// <param name="k5">第五个查询关键字</param>
        /// <param name="l4">第五个查询关键字数据类型所占字节</param>
        /// <param name="key6">第六个查询关键字</param>
        /// <param name="l5">第六个查询关键字数据类型所占字节</param>
        /// <param name="key7">第七个查询关键字</param>
        /// <param name="l6">第七个查询关键字数据类型所占字节</param>
        /// <returns>新的组合关键字</returns>
        public static ulong Combine(ulong k1, ulong k2, int l1, ulong k3, int l2, ulong k4, int l3, ulong k5, int l4, ulong key6, int l5, ulong key7, int l6)
        {
            return Combine(Combine(Combine(Combine(k1, k2, l1, k3, l2, k4, l3), k5, l4), key6, l5), key7, l6);
        }

        /// <summary>
        /// 组合查询关键字减少参数
        /// </summary>
        /// <returns>组合键值</returns>
        public static ulong Combine(byte k1, byte k2, byte k3, byte k4, byte k5, byte k6, byte k7, byte k8)
        {
            // Places the eight bytes one per byte, k1 highest: bytes 1 to 8 give
            // 0x0102030405060708.
            return Combine(Combine(k1, k2, 1, k3, 1, k4, 1, k5, 1, k6, 1, k7, 1), k8, 1);
        }

    }
}
