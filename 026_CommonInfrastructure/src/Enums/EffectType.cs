namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// The control an effect parameter is edited with.
    /// </summary>
    public enum EffectType
    {
        Slider,
        ComboBox,
        ImageComboBox,
        SpecialControl,
        TitledComboBox,
        TripleButton,
        RadioButton,
        CheckBox,
        ToggleButton,
        IconToggleButton,
        ExtraData,
        Curves,
        Spotting,
        HueChromaCurve,
        PopupMenu,
        List,
        Switch,
        ColorPicker
    }
}
