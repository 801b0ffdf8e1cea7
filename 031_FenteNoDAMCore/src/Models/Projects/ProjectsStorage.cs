using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Interfaces;
using Newtonsoft.Json;

namespace FenteNo.DAM.Core.Models.Projects
{
    /// <summary>
    /// The user's projects, kept in a list file in the program's data folder: adding, renaming,
    /// deleting and selecting them. A deleted project's catalog goes with it; the images it
    /// listed stay on disk.
    /// </summary>
    public class ProjectsStorage
    {
        private readonly object _sync = new();
        private readonly string _filePath;
        private readonly string _catalogsFolder;
        private readonly List<Project> _projects;

        public ProjectsStorage(IDAMPathsProvider pathsProvider)
        {
            string dataFolder = pathsProvider.GetStateSettingsDirectoryPath();
            _filePath = Path.Combine(dataFolder, "Projects.json");
            _catalogsFolder = Path.GetFullPath(Path.Combine(dataFolder, "Catalogs"));
            _projects = File.Exists(_filePath)
                ? JsonConvert.DeserializeObject<List<Project>>(File.ReadAllText(_filePath)) ?? new List<Project>()
                : new List<Project>();
        }

        public event Action<Project> ProjectAdded;

        public IReadOnlyList<Project> Projects
        {
            get
            {
                lock (_sync)
                {
                    return _projects.ToList();
                }
            }
        }

        /// <summary>
        /// The project selected last; null when there is none.
        /// </summary>
        public Project CurrentProject { get; private set; }

        public bool IsProject(string catalogPath)
        {
            lock (_sync)
            {
                return _projects.Any(project => IsSamePath(project.FullPath, catalogPath));
            }
        }

        public Project AddProject(string catalogPath, string name)
        {
            var project = new Project(catalogPath, name);
            lock (_sync)
            {
                _projects.Add(project);
                Save();
            }

            ProjectAdded?.Invoke(project);
            return project;
        }

        /// <summary>
        /// Gives the project a new name; false when the name is blank or another project has it.
        /// </summary>
        public bool RenameProject(string catalogPath, string newName)
        {
            lock (_sync)
            {
                Project project = _projects.FirstOrDefault(x => IsSamePath(x.FullPath, catalogPath));
                if (project == null || string.IsNullOrWhiteSpace(newName)
                    || _projects.Any(x => x != project && string.Equals(x.Name, newName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    return false;
                }

                project.Name = newName;
                Save();
                return true;
            }
        }

        /// <summary>
        /// Takes the project off the list and deletes its catalog: the whole catalog folder when
        /// it is one of the program's own, else the catalog file.
        /// </summary>
        public void DeleteProject(string catalogPath)
        {
            lock (_sync)
            {
                _projects.RemoveAll(x => IsSamePath(x.FullPath, catalogPath));
                Save();
            }

            try
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(catalogPath));
                if (folder != null && folder.StartsWith(_catalogsFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) && System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.Delete(folder, true);
                }
                else if (File.Exists(catalogPath))
                {
                    File.Delete(catalogPath);
                }
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
            {
                Log.Warning(exception);
            }
        }

        /// <summary>
        /// Selects the project whose catalog was opened last.
        /// </summary>
        public void Init()
        {
            SelectProject(SettingsProvider.DAMSettings.LastCatalogPath);
        }

        public void SelectProject(string catalogPath)
        {
            lock (_sync)
            {
                CurrentProject = _projects.FirstOrDefault(x => IsSamePath(x.FullPath, catalogPath));
            }
        }

        /// <summary>
        /// The first "Project N" that no project has.
        /// </summary>
        public string GetNextAvailableName()
        {
            lock (_sync)
            {
                int number = 1;
                while (_projects.Any(x => x.Name == $"Project {number}"))
                {
                    number++;
                }

                return $"Project {number}";
            }
        }

        private void Save()
        {
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            File.WriteAllText(_filePath, JsonConvert.SerializeObject(_projects, Formatting.Indented));
        }

        private static bool IsSamePath(string first, string second) =>
            !string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(second)
            && string.Equals(Path.GetFullPath(first), Path.GetFullPath(second), StringComparison.OrdinalIgnoreCase);
    }
}
