/*
 * Builds new ControlSettings for two views. The single image view allows split and quick compare,
 * runs the given command on double-click, and zooms on click only when asked. The white picker
 * view turns both compares off and carries a picker cursor.
 */
using System;

using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Cursors;
using Prism.Commands;
using Common.Cursors.Helpers;

namespace FenteNo.UI.Helpers
{
    public static class ControlSettingsHelper
    {
        public static ControlSettings CreateSingleImageViewSettings(DelegateCommand doubleClickAction, bool canZoomOnClick = false)
        {
            var singleImageViewSettings = new ControlSettings(null)
            {
                ControlType = NavigationToViewEnum.SingleImageView,
                IsCanSplitCompare = true,
                IsCanQuickCompare = true,
                DoubleClickAction = doubleClickAction,
                IsCanZoomOnClick = canZoomOnClick
            };

            return singleImageViewSettings;
        }

        public static ControlSettings CreatePickerSettings()
        {
            var pickerSettings = new ControlSettings(new PickerCursor())
            {
                ControlType = NavigationToViewEnum.WhitePickerView,
                IsCanSplitCompare = false,
                IsCanQuickCompare = false
            };

            return pickerSettings;
        }
    }

    /// <summary>
    /// Reads CursorHelper.Instance.Picker once, when the instance is created, and returns that same
    /// value afterwards.
    /// </summary>
    public class PickerCursor : IDynamicCursor
    {
        public IDisposable Cursor { get; }  = CursorHelper.Instance.Picker;
    }
}
