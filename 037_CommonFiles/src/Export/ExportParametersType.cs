namespace Common.Files.Export
{
    /// <summary>
    /// Which parameters an export starts from: the last export's, or the standard ones for an
    /// export straight to a folder.
    /// </summary>
    public enum ExportParametersType
    {
        Export,
        ExportImageToPath,
    }
}
