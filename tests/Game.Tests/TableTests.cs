/*
 * Checks that a table manager refuses a file changed by one bit, and still loads and finds rows
 * from the shipped folder.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>Tables read through the game's own managers (Table.Manager).</summary>
    public class TableTests
    {
        [Fact]
        public void AFileOfAnotherVersionIsRefused()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            byte[] data = File.ReadAllBytes(Path.Combine(Repo.Tables, "data_color.tbl"));
            // Byte 0 is the low byte of the little-endian header version, so flipping it changes
            // the version the file claims.
            data[0] ^= 1;
            File.WriteAllBytes(Path.Combine(dir, "data_color.tbl"), data);

            Assert.False(data_ColorManager.instance.Load(dir));
            Assert.True(data_ColorManager.instance.Load(Repo.Tables));
            Assert.Equal(102u, data_ColorManager.instance.Find(102).colorID);
            Assert.Null(data_ColorManager.instance.Find(5));
            Directory.Delete(dir, true);
        }
    }
}
