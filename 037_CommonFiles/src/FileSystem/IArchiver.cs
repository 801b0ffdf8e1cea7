namespace Common.Files.FileSystem
{
    /// <summary>
    /// Unpacks archives.
    /// </summary>
    public interface IArchiver
    {
        /// <summary>
        /// Unpacks the archive into a new temporary folder, which is deleted when the result is
        /// disposed; the folder does not exist when the archive could not be unpacked.
        /// </summary>
        IDisposableDirectoryInfo ExtractToTempDirectory(string archivePath);
    }
}
