/*
 * How raw and JPG pairs are shown. Both means they are shown separately.
 */
using System.ComponentModel;

namespace FenteNo.DAM.Infrastructure.Enums;

public enum RawJpgPairDisplayOptions
{
    [Description("Show Separately")]
    Both,

    [Description("Show Raw Only")]
    RawOnly,

    [Description("Show JPG Only")]
    JpgOnly
}
