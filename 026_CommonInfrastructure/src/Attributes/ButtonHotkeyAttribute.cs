using System;
using System.Reflection;

namespace Common.Infrastructure.Attributes
{
    /// <summary>
    /// The keyboard shortcut shown in a tab button's tooltip, put on the button's enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ButtonHotkeyAttribute : Attribute
    {
        public ButtonHotkeyAttribute(string hotkey)
        {
            Hotkey = hotkey;
        }

        public string Hotkey { get; }

        /// <summary>
        /// The shortcut put on the enum member; empty when it has none.
        /// </summary>
        public static string GetButtonHotkey(Enum button)
        {
            FieldInfo field = button.GetType().GetField(button.ToString());
            return field?.GetCustomAttribute<ButtonHotkeyAttribute>()?.Hotkey ?? string.Empty;
        }
    }
}
