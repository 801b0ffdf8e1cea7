using System.IO;
using System.Linq;
using System.Reflection;

namespace Common.Infrastructure.Extensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The text of the file embedded in the assembly under that name; throws
        /// FileNotFoundException when the assembly holds no such file.
        /// </summary>
        public static string ReadFileFromAssembly(this Assembly assembly, string fileName)
        {
            using Stream stream = OpenFile(assembly, fileName);
            // StreamReader reads UTF-8 by default and honours a byte-order mark if present.
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        public static byte[] ReadFileBytesFromAssembly(this Assembly assembly, string fileName)
        {
            using Stream stream = OpenFile(assembly, fileName);
            using var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            return bytes.ToArray();
        }

        private static Stream OpenFile(Assembly assembly, string fileName)
        {
            // Takes the first name equal to the file or ending in "." plus it: "presets.json"
            // finds "App.Data.presets.json". With several matches, manifest order decides.
            string resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(name => name == fileName || name.EndsWith("." + fileName));
            if (resourceName == null)
            {
                throw new FileNotFoundException($"{assembly.GetName().Name} holds no embedded file {fileName}.", fileName);
            }

            return assembly.GetManifestResourceStream(resourceName);
        }
    }
}
