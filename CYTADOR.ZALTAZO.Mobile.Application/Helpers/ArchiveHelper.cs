using System.IO.Compression;

namespace CYTADOR.ZALTAZO.Mobile.Helpers;

public static class ArchiveHelper
{
    /// <summary>
    /// Extracts the zip read from stream into folder, which is created when missing.
    /// </summary>
    public static void ExtractZipFromStream(Stream stream, string folder, bool overwrite)
    {
        Directory.CreateDirectory(folder);
        using var archive = new ZipArchive(stream, ZipArchiveMode.Read);
        archive.ExtractToDirectory(folder, overwrite);
    }
}
