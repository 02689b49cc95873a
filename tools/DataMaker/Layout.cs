/*
 * Reads, from the game's source text, the order in which a table record reads its fields and the
 * version each table manager passes to its loader. The constructor blanks comments and literals in
 * every source file once. Declaration finds a type's braces, Method finds the record's Load
 * override inside them, and the LoadCall matches in that body name fields that reflection
 * resolves. Fields results are cached per type, while Version searches again on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DataMaker
{
    /// <summary>
    /// Reads the game's C# sources for what reflection cannot give: the fields a table record's
    /// Load(byte[], int) reads, in their order, and the version a manager's Load(path) expects.
    /// </summary>
    public sealed class Layout
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Comments, strings and chars, blanked so that braces can be counted.</summary>
        private static readonly Regex Noise = new Regex(@"//[^\n]*|/\*.*?\*/|@""(?:""""|[^""])*""|""(?:\\.|[^""\\\n])*""|'(?:\\.|[^'\\\n])+'", RegexOptions.Singleline);

        /// <summary>
        /// Matches x.Load(ref m_id) or x.Load&lt;T&gt;(ref m_id) and captures the ref argument's
        /// name; the order of the matches gives the field order.
        /// </summary>
        private static readonly Regex LoadCall = new Regex(@"\.Load\s*(?:<[^>]*>)?\s*\(\s*ref\s+(\w+)\s*\)");

        private readonly List<string> m_sources = new List<string>();

        /// <summary>
        /// Cache of Fields results, so a record type that comes up again is not parsed again.
        /// </summary>
        private readonly Dictionary<Type, List<FieldInfo>> m_fields = new Dictionary<Type, List<FieldInfo>>();

        public Layout(string srcFolder)
        {
            foreach (string file in Directory.GetFiles(srcFolder, "*.cs", SearchOption.AllDirectories))
            {
                string relative = Path.GetRelativePath(srcFolder, file).Replace('\\', '/');
                // Only the top-level obj/ and bin/ folders are skipped; separators are turned into
                // slashes first so the check also holds for Windows paths.
                if (!relative.StartsWith("obj/") && !relative.StartsWith("bin/"))
                {
                    m_sources.Add(Noise.Replace(File.ReadAllText(file), " "));
                }
            }
        }

        /// <summary>The fields type's own Load(byte[], int) reads, in read order.</summary>
        public List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields;
            if (m_fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            string text;
            int open, close;
            Declaration(type, out text, out open, out close);
            // The head must be an override Load whose first parameter is an array type, as in
            // Load(byte[] ...).
            string body = Method(text, open, close, @"override\s+[\w.]+\s+Load\s*\(\s*[\w.]+\s*\[\s*\]", type);
            fields = new List<FieldInfo>();
            foreach (Match call in LoadCall.Matches(body))
            {
                FieldInfo field = null;
                // GetField does not return private fields declared on a base class, so each base
                // type is tried in turn until one declares the name.
                for (Type t = type; field == null && t != null; t = t.BaseType)
                {
                    field = t.GetField(call.Groups[1].Value, Members);
                }
                fields.Add(field ?? throw new InvalidDataException(type.FullName + ": no field " + call.Groups[1].Value));
            }
            m_fields[type] = fields;
            return fields;
        }

        /// <summary>The third argument of the manager's Load(path, source, version) call.</summary>
        public uint Version(Type manager)
        {
            string text;
            int open, close;
            Declaration(manager, out text, out open, out close);
            // Only the class body between its braces is searched, and only the first matching call
            // counts.
            Match call = new Regex(@"Load\s*\(\s*path\s*,\s*source\s*,\s*([\w.]+)\s*\)").Match(text.Substring(open, close - open));
            if (!call.Success)
            {
                throw new InvalidDataException(manager.Name + ": no Load(path, source, version) call");
            }
            string value = call.Groups[1].Value;
            // A literal such as 3 or 3u is parsed straight away.
            Match number = Regex.Match(value, @"^(\d+)[uU]?$");
            if (number.Success)
            {
                return uint.Parse(number.Groups[1].Value);
            }
            // A constant such as SceneBase.Version: the last part names the constant, the part before its class.
            string[] parts = value.Split('.');
            foreach (Type type in manager.Assembly.GetTypes())
            {
                // For SceneBase.Version the type's short name must equal SceneBase and its
                // constant be named Version; the first type in the assembly that fits wins.
                FieldInfo constant = type.Name == parts[parts.Length - 2] ? type.GetField(parts[parts.Length - 1], Members) : null;
                if (constant != null && constant.IsLiteral)
                {
                    return Convert.ToUInt32(constant.GetRawConstantValue());
                }
            }
            throw new InvalidDataException(manager.Name + ": constant " + value + " not found");
        }

        /// <summary>Finds the source text of type and the positions of its body's braces.</summary>
        private void Declaration(Type type, out string text, out int open, out int close)
        {
            Regex name = new Regex(@"\b(class|struct)\s+" + type.Name + @"\b");
            // A nested type is looked for only inside its declaring type's body, found
            // recursively, so an equal name elsewhere is not taken.
            if (type.DeclaringType != null)
            {
                int outerOpen, outerClose;
                Declaration(type.DeclaringType, out text, out outerOpen, out outerClose);
                Match inner = name.Match(text, outerOpen);
                if (inner.Success && inner.Index < outerClose)
                {
                    open = text.IndexOf('{', inner.Index);
                    close = Close(text, open);
                    return;
                }
            }
            else
            {
                foreach (string source in m_sources)
                {
                    Match match = name.Match(source);
                    // The first file that declares the name and mentions the type's namespace
                    // anywhere wins; a type with no namespace takes the first file that declares
                    // the name.
                    if (match.Success && (type.Namespace == null || source.Contains("namespace " + type.Namespace)))
                    {
                        text = source;
                        open = text.IndexOf('{', match.Index);
                        close = Close(text, open);
                        return;
                    }
                }
            }
            throw new InvalidDataException(type.FullName + ": declaration not found in src/");
        }

        /// <summary>The body of the method of the class body (open, close) whose head matches head; nested classes are skipped.</summary>
        private static string Method(string text, int open, int close, string head, Type type)
        {
            // Matching starts at the class's opening brace and the text is cut at its closing
            // brace, so only this body is searched.
            foreach (Match match in new Regex(head).Matches(text.Substring(0, close), open))
            {
                // The brace depth from just after the class brace to the match is zero only for
                // the class's own members, not for those of a nested class.
                if (Depth(text, open + 1, match.Index) == 0)
                {
                    int start = text.IndexOf('{', match.Index);
                    return text.Substring(start, Close(text, start) - start);
                }
            }
            throw new InvalidDataException(type.FullName + ": no Load(byte[], int) found in src/");
        }

        private static int Depth(string text, int from, int to)
        {
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                depth += text[i] == '{' ? 1 : text[i] == '}' ? -1 : 0;
            }
            return depth;
        }

        /// <summary>Position of the brace closing the one at open.</summary>
        private static int Close(string text, int open)
        {
            // Counting starts on the brace itself, so the depth is 1 after it and falls back to 0
            // at its partner.
            int depth = 0;
            for (int i = open; i < text.Length; i++)
            {
                depth += text[i] == '{' ? 1 : text[i] == '}' ? -1 : 0;
                if (depth == 0)
                {
                    return i;
                }
            }
            throw new InvalidDataException("unbalanced braces");
        }
    }
}
