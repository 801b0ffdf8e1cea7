using System.IO;
using FenteNo.DAM.Core.DataModels;
using Newtonsoft.Json;

namespace FenteNo.DAM.Core.Models.Projects
{
    /// <summary>
    /// A project: a catalog under a name the user gave it.
    /// </summary>
    public class Project
    {
        public Project(string fullPath, string name)
        {
            FullPath = fullPath;
            Name = name;
        }

        public string FullPath { get; }

        public string Name { get; internal set; }

        /// <summary>
        /// How many images the project's catalog holds, read from its file; 0 while there is
        /// none.
        /// </summary>
        [JsonIgnore]
        public int ImageCount
        {
            get
            {
                if (string.IsNullOrEmpty(FullPath) || !File.Exists(FullPath))
                {
                    return 0;
                }

                try
                {
                    return JsonConvert.DeserializeObject<CatalogData>(File.ReadAllText(FullPath))?.Images.Count ?? 0;
                }
                catch (JsonException)
                {
                    return 0;
                }
                catch (IOException)
                {
                    return 0;
                }
            }
        }
    }
}
