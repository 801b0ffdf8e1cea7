/*
 * Logs classifier output as one line of key:value pairs, heaviest first.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;

namespace TalleLin.Core.Templates.SuggestedItems.Loggers
{
    internal static class SuggestedItemsLogger
    {
        public static void WriteOrderedClassifications(IReadOnlyDictionary<string, float> classifications)
        {
            // The message is passed as a delegate, leaving its formatting to the logger.
            Log.Info(() => "Detection: " + GetOrderedClassifications(classifications));
        }

        private static string GetOrderedClassifications(IReadOnlyDictionary<string, float> classifications)
        {
            // For example {a:0.2, b:0.7} becomes "b:0.7 | a:0.2".
            var result = classifications.OrEmptyIfNull().OrderByDescending(x => x.Value).Select(x => $"{x.Key}:{x.Value}");
            return string.Join(" | ", result);
        }
    }
}
