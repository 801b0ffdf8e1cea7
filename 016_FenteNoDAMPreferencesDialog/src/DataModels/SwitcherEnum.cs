/*
 * On/off states used as Switcher keys by the preferences view model.
 */
using System.ComponentModel;

namespace FenteNo.DAM.PreferencesDialog.DataModels
{
    public enum SwitcherEnum
    {
        [Description("On")]
        On,
        [Description("Off")]
        Off
    }
}
