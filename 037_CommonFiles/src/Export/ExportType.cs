namespace Common.Files.Export
{
    /// <summary>
    /// The kind of the last export, which "Export with Previous" repeats.
    /// </summary>
    public enum ExportType
    {
        Image,
        Mail
    }
}
