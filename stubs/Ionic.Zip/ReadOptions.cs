// Replacement for Ionic.Zip.ReadOptions: how an archive is read.
using System.Text;

namespace Ionic.Zip
{
    public class ReadOptions
    {
        /// <summary>Encoding of entry names.</summary>
        public Encoding Encoding { get; set; }
    }
}
