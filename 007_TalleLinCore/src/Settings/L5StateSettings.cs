/*
 * Persists the state settings as indented XML at the path held by the base class. Save serializes
 * this instance under a lock and only logs failures. Load deserializes a fresh L5StateSettings and
 * hands it to the base Load overload; it returns false when the file is absent or reading fails.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Interfaces;

namespace TalleLin.Core.Settings
{
    [Serializable]
    public class L5StateSettings : DAMStateSettings, IDAMStateSettings
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// deserializing.
        /// </summary>
        public L5StateSettings()
        {
        }

        public L5StateSettings(IDAMPathsProvider pathsProvider) : base(pathsProvider)
        {
        }

        /// <summary>
        /// Because the lock is static, saves from every instance of this class run one at a time,
        /// not just saves on one object.
        /// </summary>
        private static object _lock = new object();
        public override void Save()
        {
            lock (_lock)
            {
                try
                {
                    if (!Directory.Exists(_stateSettingsDirectory))
                    {
                        Directory.CreateDirectory(_stateSettingsDirectory);
                    }

                    // StreamWriter opens the file for overwrite, so each save replaces the
                    // previous content.
                    using (var writer = new StreamWriter(_stateSettingsPath))
                    {
                        var xmlWriterSettings = new XmlWriterSettings { Indent = true };
                        using (var xmlWriter = XmlWriter.Create(writer, xmlWriterSettings))
                        {
                            var serializer = new XmlSerializer(typeof(L5StateSettings));
                            serializer.Serialize(xmlWriter, this);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Warning(e);
                }
            }
        }

        public override bool Load()
        {
            // When IsExist reports false, no file is opened and nothing is logged.
            if (!IsExist())
                return false;

            try
            {
                using (var reader = new StreamReader(_stateSettingsPath))
                {
                    var serializer = new XmlSerializer(typeof(L5StateSettings));
                    var obj = serializer.Deserialize(reader);
                    Load(obj as L5StateSettings);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }

            return false;
        }
    }
}
