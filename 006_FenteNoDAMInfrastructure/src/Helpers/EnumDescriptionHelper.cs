using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;

namespace FenteNo.DAM.Infrastructure.Helpers
{
    /// <summary>
    /// Provides functionality to convert an enum type into a key-description pair collection.
    /// </summary>
    /// <typeparam name="TEnum">The enum type.</typeparam>
    public static class EnumDescriptionHelper<TEnum> where TEnum : struct, System.Enum
    {
        /// <summary>
        /// Converts the specified enum type to an observable collection of key-value pairs where 
        /// keys are enum values and values are corresponding descriptions translated to the current UI culture.  
        /// </summary>
        /// <returns>The observable collection of key-value pairs.</returns>
        public static ObservableCollection<KeyValuePair<TEnum, string>> ToObservable()
        {
            // Each value's Description text is translated at call time, so the collection reflects
            // the UI culture current when it is built.
            List<KeyValuePair<TEnum, string>> keyValuePairs = new();
            foreach (TEnum item in EnumHelper<TEnum>.GetValues())
            {
                KeyValuePair<TEnum, string> keyValue = KeyValuePair.Create(item, item.GetDescription().Translate());
                keyValuePairs.Add(keyValue);
            }

            // Keeps the order that EnumHelper returns, so combo boxes list items in that order.
            return new ObservableCollection<KeyValuePair<TEnum, string>>(keyValuePairs);
        }
    }
}
