/*
 * Records which discoverable features the user has seen, as a set of enum member names in its own
 * JSON settings file that is loaded on construction. IsNew and MarkAsSeen share a lock, and only
 * marking a feature for the first time triggers a Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using Newtonsoft.Json;

namespace Common.Settings.FeaturesDiscoverability
{
    /// <summary>
    /// Keeps, in its own settings file, the features the user has already discovered, so their
    /// "new" marks stay away in later sessions.
    /// </summary>
    public class FeaturesDiscoverabilityHelper : JsonSettings, IFeaturesDiscoverabilityHelper
    {
        private readonly object _syncRoot = new();

        public FeaturesDiscoverabilityHelper(IPathsProvider pathsProvider)
            : base(Path.Combine(pathsProvider.GetAppSettingsFolder(), "FeaturesDiscoverability.json"))
        {
            Load();
        }

        /// <summary>
        /// Private yet serialized through the attribute; entries are the enum's ToString names, so
        /// renaming a member makes its feature count as new again.
        /// </summary>
        [JsonProperty("DiscoveredFeatures")]
        private HashSet<string> DiscoveredFeatures { get; set; } = new(StringComparer.Ordinal);

        public bool IsNew(DiscoverableFeatures feature)
        {
            if (feature == DiscoverableFeatures.None)
            {
                return false;
            }

            lock (_syncRoot)
            {
                return !DiscoveredFeatures.Contains(feature.ToString());
            }
        }

        public void MarkAsSeen(DiscoverableFeatures feature)
        {
            if (feature == DiscoverableFeatures.None)
            {
                return;
            }

            lock (_syncRoot)
            {
                // HashSet.Add returns false for a feature already seen, so repeated marks skip the
                // write.
                if (DiscoveredFeatures.Add(feature.ToString()))
                {
                    Save();
                }
            }
        }
    }
}
