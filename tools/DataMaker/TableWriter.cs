/*
 * Serializes JSON rows into the binary layout the game's table loader reads, following the field
 * order Layout takes from the record's Load method. Write emits the header and the row list,
 * Record walks a record's fields, and Value dispatches on the field type to strings, nested
 * records, lists or Number, recursing as deep as the types go. Each error is rethrown with the
 * row, key and list index where it occurred, so a message reads like row 3: items: [1]: followed
 * by the cause.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace DataMaker
{
    /// <summary>
    /// Writes JSON rows in the layout Table.Loader reads (little-endian): TableHeader (version, size 0),
    /// then the row list. A list is its count and the offset of its first element, a string the offset of
    /// its UTF-8 bytes; both are followed at once by what they point to, so every Load resumes right after.
    /// </summary>
    public static class TableWriter
    {
        public static byte[] Write(Layout layout, Type row, uint version, List<JsonElement> rows)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(version);
            writer.Write((ushort)0);
            writer.Write(rows.Count);
            // Worked layout: the version fills bytes 0 to 3 and the size bytes 4 to 5. The count
            // sits at byte 6, and the offset written at byte 10 is 14, just past itself.
            writer.Write((int)stream.Position + 4);
            for (int i = 0; i < rows.Count; i++)
            {
                try
                {
                    Record(writer, layout, row, rows[i]);
                }
                catch (Exception e)
                {
                    throw new InvalidDataException("row " + i + ": " + e.Message);
                }
            }
            return stream.ToArray();
        }

        /// <summary>The JSON key of a field: its name without the m_ prefix.</summary>
        public static string Key(FieldInfo field)
        {
            // For example m_id gives the key id, and a field without the prefix keeps its name.
            return field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name;
        }

        /// <summary>A record's fields in Load order; a missing (or null) key gives the field's default.</summary>
        private static void Record(BinaryWriter writer, Layout layout, Type type, JsonElement? value)
        {
            List<FieldInfo> fields = layout.Fields(type);
            // Every JSON key must name a field, so an unknown or misspelled key fails instead of
            // being ignored.
            if (value != null)
            {
                if (value.Value.ValueKind != JsonValueKind.Object)
                {
                    throw new InvalidDataException(type.Name + " expects an object");
                }
                foreach (JsonProperty property in value.Value.EnumerateObject())
                {
                    if (!fields.Exists(f => Key(f) == property.Name))
                    {
                        throw new InvalidDataException(type.Name + " has no field " + property.Name);
                    }
                }
            }
            foreach (FieldInfo field in fields)
            {
                JsonElement found = default;
                // A missing key and an explicit null are treated alike: the field is written with
                // its default.
                bool has = value != null && value.Value.TryGetProperty(Key(field), out found) && found.ValueKind != JsonValueKind.Null;
                try
                {
                    Value(writer, layout, field.FieldType, has ? found : (JsonElement?)null);
                }
                catch (Exception e)
                {
                    throw new InvalidDataException(Key(field) + ": " + e.Message);
                }
            }
        }

        private static void Value(BinaryWriter writer, Layout layout, Type type, JsonElement? value)
        {
            // A string is an offset just past itself, then its UTF-8 bytes and a 0 terminator; a
            // missing value writes only the terminator.
            if (type == typeof(Table.String))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value == null ? "" : value.Value.GetString());
                writer.Write((int)writer.BaseStream.Position + 4);
                writer.Write(bytes);
                writer.Write((byte)0);
            }
            else if (typeof(Table.Binary).IsAssignableFrom(type))
            {
                // A nested record is written inline in its own Load order; with no JSON value, all
                // its fields take their defaults.
                Record(writer, layout, type, value);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (value != null && value.Value.ValueKind != JsonValueKind.Array)
                {
                    throw new InvalidDataException("expects an array");
                }
                int count = value == null ? 0 : value.Value.GetArrayLength();
                writer.Write(count);
                // The offset points just past itself, where the elements follow inline; an empty
                // or missing list still writes count 0 and this offset.
                writer.Write((int)writer.BaseStream.Position + 4);
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        Value(writer, layout, type.GetGenericArguments()[0], value.Value[i]);
                    }
                    catch (Exception e)
                    {
                        throw new InvalidDataException("[" + i + "]: " + e.Message);
                    }
                }
            }
            else
            {
                Number(writer, type, value);
            }
        }

        private static void Number(BinaryWriter writer, Type type, JsonElement? value)
        {
            // A missing number is parsed as 0, so every numeric type defaults to zero.
            JsonElement v = value ?? JsonDocument.Parse("0").RootElement;
            try
            {
                // Bool, double, decimal and any other type outside these nine have no table form
                // and fail.
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Byte: writer.Write(v.GetByte()); break;
                    case TypeCode.SByte: writer.Write(v.GetSByte()); break;
                    case TypeCode.Int16: writer.Write(v.GetInt16()); break;
                    case TypeCode.UInt16: writer.Write(v.GetUInt16()); break;
                    case TypeCode.Int32: writer.Write(v.GetInt32()); break;
                    case TypeCode.UInt32: writer.Write(v.GetUInt32()); break;
                    case TypeCode.Int64: writer.Write(v.GetInt64()); break;
                    case TypeCode.UInt64: writer.Write(v.GetUInt64()); break;
                    case TypeCode.Single: writer.Write(v.GetSingle()); break;
                    default: throw new InvalidDataException("field type " + type.Name + " has no table form");
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException)
            {
                throw new InvalidDataException(v.GetRawText() + " is not a " + type.Name);
            }
        }
    }
}
