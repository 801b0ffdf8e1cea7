/*
 * Sends at most one analytics event for each image document and tracked key when an effect
 * parameter changes. Each change builds an "EffectName.ParamName" key and keeps only keys listed
 * in AnalyticsEffectConfiguration.EnabledEffects. It records that key, or its configured group, in
 * a set kept for the current image, and only the first record sends an event. The
 * StudioLightEffect effect sends ApplyStudioLight; the rest send FiltersEffectOpen, using the
 * panel name given earlier to SetPanelName as the category.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using Luminar.Filters.Models;

namespace FenteNo.Filters.Models
{
    public class EffectAnalyticsTracker
    {
        private const string StudioLightEffect = "MIPLAIFaceDepthEffect";
        private readonly IImageComposerStorage _composerStorage;
        /// <summary>
        /// Maps each image document id to the keys already reported for it; this class adds entries
        /// but does not remove them.
        /// </summary>
        private readonly ConcurrentDictionary<string, HashSet<string>> _values = new();
        private string _panelName;

        public EffectAnalyticsTracker(IImageComposerStorage composerStorage)
        {
            _composerStorage = composerStorage;
        }

        public void TrackEffectChange(IEffectDTO effectData, string value)
        {
            SaveValue(effectData, value);           
        }

        public void SetPanelName(string panelName)
        {
            _panelName = panelName;
        }

        private void SaveValue(IEffectDTO effectData, string value)
        {
            string key = $"{effectData.EffectName}.{effectData.ParamName}";
    
            if (!AnalyticsEffectConfiguration.EnabledEffects.TryGetValue(key, out var config))
            {
                return;
            }
    
            // For this effect, a value whose string equals the default's string is not counted.
            if (effectData.EffectName == StudioLightEffect)
            {
                if (value == effectData.Default.ToString())
                {
                    return;
                }
            }

            string imageId = _composerStorage.CurrentImageDocumentGuid;
            
            if (string.IsNullOrEmpty(imageId))
            {
                return;
            }

            // Parameters that share a non-empty GroupName collapse into one tracked key, so they
            // report once per image.
            string trackKey = string.IsNullOrEmpty(config.GroupName) ? key : config.GroupName;

            // get or create the list of effects for the current image
            var imageTrackings = _values.GetOrAdd(imageId, static _ => new HashSet<string>());

            bool isNewAdded;
            // The dictionary is concurrent but the HashSet is not, so Add runs under a lock on the
            // set; Add returns false for a key already present, which blocks repeat events.
            lock (imageTrackings)
            {
                isNewAdded = imageTrackings.Add(trackKey);
            }

            if (isNewAdded)
            {
                if (IsStudioLightEffect(effectData))
                {
                    string analyticsValue = GetAnalyticsValue(effectData);
                    Analytics.Send(AnalyticsEventsEnum.ApplyStudioLight, analyticsValue);
                    return;
                }
                
                // ?? skips only null, so the effect's Name is used when both CustomName and
                // GroupName are null.
                string actionValue = config.CustomName ?? config.GroupName ?? effectData.Name;
                SendAnalytics(_panelName, actionValue);
            }
        }
        
        private bool IsStudioLightEffect(IEffectDTO effectData)
        {
            return effectData.EffectName == StudioLightEffect;
        }
        
        private static string GetAnalyticsValue(IEffectDTO effectData)
        {
            // Takes the number after the first underscore and adds one: "X_2" gives "3"; a name
            // with no underscore, or a non-numeric second part, gives an empty string.
            if (effectData.ParamName.Contains('_'))
            {
                string[] split = effectData.ParamName.Split('_');

                if (split.Length > 1 && int.TryParse(split[1], out int sunOrientationValue))
                {
                    return  (sunOrientationValue + 1).ToString();
                }
            }
            
            return string.Empty;
        }

        private void SendAnalytics(string category, string action)
        {
            Analytics.Send(AnalyticsEventsEnum.FiltersEffectOpen, (category, action));
        }
    }
}
