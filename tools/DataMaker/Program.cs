/*
 * Builds every binary table and protobuf file the game reads from hand-edited JSON, then proves
 * that each one loads. Table managers are the direct subclasses of Table.Manager<>, found by
 * reflection. For each, MakeTable gathers the JSON rows, Layout gives the field order and version,
 * and TableWriter produces the bytes. Proto JSON is deserialized into its contract and serialized
 * with protobuf-net. A second pass reads everything back through ResourceCenter and the managers.
 * Each step runs under Try, so a failure is counted and the rest still run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using GD.ResouceSystem;
using ProtoBuf.Meta;

namespace DataMaker
{
    /// <summary>
    /// Writes resources_0/table/*.tbl from the readable JSON in data/ (binary tables from data/table,
    /// protobuf action data from data/proto), then loads each file back through the game's own code.
    /// Argument: the resource folder (default: the repository's resource/). Exit code 1 on any failure.
    /// </summary>
    public static class Program
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly JsonDocumentOptions TableJson = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

        /// <summary>
        /// IncludeFields lets public fields be filled, not only properties, and an unmapped key
        /// raises an error instead of being dropped.
        /// </summary>
        private static readonly JsonSerializerOptions ProtoJson = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
        };

        /// <summary>
        /// Count of failed steps across both passes; Main returns 1 whenever it is not zero.
        /// </summary>
        private static int s_failures;

        public static int Main(string[] args)
        {
            DirectoryInfo repo = new DirectoryInfo(AppContext.BaseDirectory);
            // The repository root is the first folder at or above the executable that holds
            // Game.sln; reaching the file-system root without finding one throws.
            while (!File.Exists(Path.Combine(repo.FullName, "Game.sln")))
            {
                repo = repo.Parent ?? throw new DirectoryNotFoundException("Game.sln not found above " + AppContext.BaseDirectory);
            }
            string resource = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(repo.FullName, "resource");
            string tables = Path.Combine(resource, "data", "table");
            string protos = Path.Combine(resource, "data", "proto");
            string output = Path.Combine(resource, "resources_0", "table");
            Directory.CreateDirectory(output);
            Directory.CreateDirectory(protos);

            Layout layout = new Layout(Path.Combine(repo.FullName, "src"));
            // Only direct subclasses count, because MakeTable takes the row type from the base
            // type's generic argument. Ordinal sorting by name keeps the write order, the check
            // order and the printed list the same on every run.
            List<Type> managers = typeof(Table.Manager<>).Assembly.GetTypes()
                .Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Table.Manager<>))
                .OrderBy(t => t.Name, StringComparer.Ordinal).ToList();
            List<string> empty = new List<string>();
            foreach (Type manager in managers)
            {
                Try(manager.Name, () => MakeTable(layout, manager, tables, output, empty));
            }
            Console.WriteLine(managers.Count + " tables, empty (no JSON): " + string.Join(", ", empty));

            foreach (string name in new[] { "action_camera", "action_setup" })
            {
                // The two named proto files are always written, as an empty object when no JSON
                // exists, so the check pass finds them too.
                if (!File.Exists(Path.Combine(protos, name + ".json")))
                {
                    File.WriteAllText(Path.Combine(protos, name + ".json"), "{}\n");
                }
            }
            string[] protoFiles = Directory.GetFiles(protos, "*.json").OrderBy(f => f, StringComparer.Ordinal).ToArray();
            foreach (string file in protoFiles)
            {
                Try(Path.GetFileName(file), () => MakeProto(file, output));
            }

            // Read back as the game does: files found through ResourceCenter, tables through their managers.
            UnityEngine.Application.streamingAssetsPath = resource;
            // persistentDataPath gets a temp folder named with the process id, so separate runs do
            // not share it.
            UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "datamaker-" + Environment.ProcessId);
            foreach (Type manager in managers)
            {
                Try(manager.Name, () => CheckTable(manager));
            }
            foreach (string file in protoFiles)
            {
                Try(Path.GetFileName(file), () => CheckProto(Path.GetFileNameWithoutExtension(file)));
            }
            Console.WriteLine(s_failures == 0 ? "all written and loaded" : s_failures + " failed");
            return s_failures == 0 ? 0 : 1;
        }

        /// <summary>Runs one step; a failure is printed and counted.</summary>
        private static void Try(string what, Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                // Invoke and property GetValue wrap a thrown exception in
                // TargetInvocationException, so the inner one is printed to show the real message.
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("FAILED " + what + ": " + inner.Message);
                s_failures++;
            }
        }

        private static object Instance(Type manager)
        {
            return manager.GetProperty("instance", Members).GetValue(null);
        }

        private static string Source(Type manager)
        {
            // The instance's source property is the table's file name, such as data_color.tbl;
            // without its extension it selects the JSON files.
            return (string)manager.GetProperty("source", Members).GetValue(Instance(manager));
        }

        /// <summary>data/table/NAME.json, then NAME.*.json in ordinal order, to resources_0/table/NAME.tbl.</summary>
        private static void MakeTable(Layout layout, Type manager, string tables, string output, List<string> empty)
        {
            string source = Source(manager);
            string name = Path.GetFileNameWithoutExtension(source);
            List<JsonElement> rows = new List<JsonElement>();
            IEnumerable<string> files = Directory.Exists(tables) ? Directory.GetFiles(tables, "*.json") : new string[0];
            // NAME.json comes first because its sort key is empty, then every other NAME.*.json in
            // ordinal order, e.g. data_color.json, data_color.a.json, data_color.b.json.
            // StartsWith(name + ".") also matches NAME.json itself, and the sort key keeps it
            // first.
            foreach (string file in files.Select(Path.GetFileName).Where(f => f == name + ".json" || f.StartsWith(name + ".")).OrderBy(f => f == name + ".json" ? "" : f, StringComparer.Ordinal))
            {
                try
                {
                    JsonElement root = JsonDocument.Parse(File.ReadAllText(Path.Combine(tables, file)), TableJson).RootElement;
                    // A root that is not an array throws inside the try, so the message also names
                    // the file.
                    rows.AddRange(root.ValueKind == JsonValueKind.Array ? root.EnumerateArray() : throw new InvalidDataException("expects an array of rows"));
                }
                catch (Exception e)
                {
                    throw new InvalidDataException(file + ": " + e.Message);
                }
            }
            // A table with no rows is still written, with a row count of 0, and is named in the
            // summary line.
            if (rows.Count == 0)
            {
                empty.Add(name);
            }
            Type row = manager.BaseType.GetGenericArguments()[0];
            File.WriteAllBytes(Path.Combine(output, source), TableWriter.Write(layout, row, layout.Version(manager), rows));
        }

        /// <summary>The contract a proto JSON file holds, by its name.</summary>
        private static Type ProtoType(string name)
        {
            // A name made only of digits, such as 1001, holds a UnitActionInfo; an empty name or
            // any other name is refused.
            return name == "action_camera" ? typeof(ProtoBuf.CameraSetupInfo)
                : name == "action_setup" ? typeof(ProtoBuf.ActionSetupInfo)
                : name.Length > 0 && name.All(char.IsDigit) ? typeof(ProtoBuf.UnitActionInfo)
                : throw new InvalidDataException("no contract for this file name");
        }

        private static void MakeProto(string file, string output)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Type type = ProtoType(name);
            object value = JsonSerializer.Deserialize(File.ReadAllText(file), type, ProtoJson);
            using (FileStream stream = File.Create(Path.Combine(output, name + ".tbl")))
            {
                // The .tbl keeps the JSON file's name, which is how CheckProto and ProtoType pair
                // them again.
                RuntimeTypeModel.Default.Serialize(stream, value);
            }
        }

        /// <summary>Loads a table as Client.InitClientFiles does, through its manager's Load(folder).</summary>
        private static void CheckTable(Type manager)
        {
            string source = Source(manager);
            // A null from GetFilePath means no file was found under the engine paths, and it is
            // reported as missing.
            string file = ResourceCenter.GetFilePath("table/" + source) ?? throw new FileNotFoundException("no file table/" + source);
            // The manager's Load takes a folder, not a file, so the directory of the found path is
            // passed.
            object loaded = manager.GetMethod("Load", new[] { typeof(string) }).Invoke(Instance(manager), new object[] { Path.GetDirectoryName(file) });
            if (!(bool)loaded)
            {
                throw new InvalidDataException("Load returned false");
            }
            Console.WriteLine(source + ": " + manager.GetProperty("Size").GetValue(Instance(manager)) + " rows");
        }

        /// <summary>Reads a proto file back as ResourceCenter.LoadProtoFile does and counts its top list.</summary>
        private static void CheckProto(string name)
        {
            Type type = ProtoType(name);
            string file = ResourceCenter.GetFilePath("table/" + name + ".tbl") ?? throw new FileNotFoundException("no file table/" + name + ".tbl");
            object value;
            using (FileStream stream = File.OpenRead(file))
            {
                value = RuntimeTypeModel.Default.Deserialize(stream, null, type);
            }
            // The first public field whose type is a list is counted as the file's content.
            FieldInfo list = type.GetFields().First(f => typeof(IList).IsAssignableFrom(f.FieldType));
            Console.WriteLine(name + ".tbl: " + ((IList)list.GetValue(value)).Count + " " + list.Name);
        }
    }
}
