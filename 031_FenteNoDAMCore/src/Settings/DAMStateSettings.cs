using System;
using System.IO;
using System.Linq;
using FenteNo.DAM.Infrastructure.Interfaces;

namespace FenteNo.DAM.Core.Settings
{
    /// <summary>
    /// The editor's state kept between sessions in one file of the state settings folder; the
    /// program's settings class says how it is written.
    /// </summary>
    [Serializable]
    public abstract class DAMStateSettings
    {
        protected readonly string _stateSettingsDirectory;
        protected readonly string _stateSettingsPath;

        protected DAMStateSettings()
        {
        }

        protected DAMStateSettings(IDAMPathsProvider pathsProvider)
        {
            _stateSettingsDirectory = pathsProvider.GetStateSettingsDirectoryPath();
            _stateSettingsPath = pathsProvider.GetStateSettingsFilePath();
        }

        public abstract void Save();

        public abstract bool Load();

        protected bool IsExist() => File.Exists(_stateSettingsPath);

        /// <summary>
        /// Takes the values that were read; nothing changes when none were.
        /// </summary>
        protected void Load(DAMStateSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            foreach (var property in GetType().GetProperties().Where(property => property.CanRead && property.CanWrite))
            {
                property.SetValue(this, property.GetValue(settings));
            }
        }
    }
}
