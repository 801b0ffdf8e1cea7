// Stand-in for PListNet's PListFormat, written from the callers.
namespace PListNet;

/// <summary>
/// The format PList.Save writes. Only the XML format is written here.
/// </summary>
public enum PListFormat
{
    Xml,
}
