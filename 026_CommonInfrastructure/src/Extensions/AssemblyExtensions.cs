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
            string resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(name => name == fileName || name.EndsWith("." + fileName));
            if (resourceName == null)
            {
                throw new FileNotFoundException($"{assembly.GetName().Name} holds no embedded file {fileName}.", fileName);
            }

            using Stream stream = assembly.GetManifestResourceStream(resourceName);
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
