/*
 * Locates the repository root by walking up from the test binaries to the first folder that holds
 * a "resource" folder. Tables is built from that root.
 */
using System;
using System.IO;

namespace Game.Tests
{
    /// <summary>Paths of the repository the tests run from.</summary>
    public static class Repo
    {
        public static readonly string Root = Find();

        public static readonly string Tables = Path.Combine(Root, "resource", "resources_0", "table");

        private static string Find()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // The build output lies below the root, so walking up through the parents reaches the
            // root.
            while (!Directory.Exists(Path.Combine(dir.FullName, "resource")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
