using System.Collections.Generic;
using System.IO;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// The hashes of images that the program must not open again, kept in the black list file
    /// across sessions.
    /// </summary>
    public class BlackListManager
    {
        private readonly string _filePath;
        private readonly HashSet<string> _hashes = new();

        public BlackListManager(string filePath)
        {
            _filePath = filePath;
            if (File.Exists(filePath))
            {
                _hashes.UnionWith(File.ReadAllLines(filePath));
            }
        }

        public void SaveHash()
        {
            lock (_hashes)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                File.WriteAllLines(_filePath, _hashes);
            }
        }
    }
}
