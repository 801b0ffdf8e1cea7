/*
 * Kinds of item an effects layout can hold; Parameter is 0, the default of an unset value.
 */
namespace TalleLin.Core.Effects.EffectsLayout.DataModels;

public enum LayoutItemType
{
    Parameter,
    Label,
    Separator,
    Tabs,
    Curves,
    PopUpTabs,
    LightTabs,
    LayerBlendMode,
    Error,
    WhiteBalance,
    CameraProfile,
    ItemsEnablingSwitch,
    PresetsComboBox,
}
