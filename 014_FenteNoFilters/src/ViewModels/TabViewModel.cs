/*
 * A single tab: a translated caption, a color string, an optional icon resolved to a resource path
 * in this assembly, its child filter items and a default-selection flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Localizer.Helpers;
using Prism.Commands;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    public class TabViewModel : BaseFilterItem
    {
        public string Caption { get; }

        public string Color { get; }
        public string TabIcon { get; }
        public bool IsSelectedByDefault { get; set; }

        public ObservableCollection<IFilterItem> Items { get; }

        public TabViewModel(string caption, string color, string iconName, IEnumerable<IFilterItem> items, bool isSelectedByDefault)
        {
            Caption = caption.Translate();
            Color = color;
            // Any non-null icon name turns the icon on, even an empty string.
            UseIcon = iconName != null;
            // For example, the name "sky" resolves "sky.png" under the Resources folder of the
            // executing assembly's name; a null name leaves the path null.
            TabIcon = iconName != null
                ? Assembly.GetExecutingAssembly().GetName().Name.GetResourcePath("Resources", iconName + ".png")
                : null;
            Items = new ObservableCollection<IFilterItem>(items);
            IsSelectedByDefault = isSelectedByDefault;
        }

        public bool UseIcon { get; set; }
    }
}
