using FenteNo.DAM.PreferencesDialog.DataModels;

namespace FenteNo.DAM.PreferencesDialog.ViewModels
{
    /// <summary>
    /// Pairs an on/off key with display text; instances are compared by reference, not by key.
    /// </summary>
    public class Switcher
    {
        public Switcher(SwitcherEnum key, string value)
        {
            Key = key;
            Value = value;
        }

        public SwitcherEnum Key { get; set; }

        public string Value { get; set; }
    }
}
