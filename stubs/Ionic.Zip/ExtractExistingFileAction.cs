// Replacement for Ionic.Zip.ExtractExistingFileAction: what extraction does with a file already there.
namespace Ionic.Zip
{
    public enum ExtractExistingFileAction
    {
        OverwriteSilently,
    }
}
