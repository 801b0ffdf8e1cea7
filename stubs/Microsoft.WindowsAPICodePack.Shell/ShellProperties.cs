// Stand-in for Microsoft.WindowsAPICodePack.Shell's ShellProperties, written from the callers:
// the shell's property store is not read; the file's metadata is read with MetadataExtractor,
// and a property it does not hold has a null value.
using System;
using System.Collections.Generic;
using MetadataExtractor;

namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellProperties
{
    internal ShellProperties(string path)
    {
        IReadOnlyList<MetadataExtractor.Directory> directories;
        try
        {
            directories = ImageMetadataReader.ReadMetadata(path);
        }
        catch (Exception)
        {
            directories = Array.Empty<MetadataExtractor.Directory>();
        }
        System = new ShellSystemProperties(directories);
    }

    public ShellSystemProperties System { get; }
}
