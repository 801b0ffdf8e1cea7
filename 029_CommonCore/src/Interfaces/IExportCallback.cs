namespace Common.Core.Interfaces
{
    /// <summary>
    /// Told by the export when it starts and when it has written a file.
    /// </summary>
    public interface IExportCallback
    {
        void OnExportStarted(string filePath);

        void OnExportFinished(string filePath);
    }
}
