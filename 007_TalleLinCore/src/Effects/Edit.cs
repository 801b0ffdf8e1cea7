/*
 * One edits-JSON entry: a filter identifier and its layer type.
 */
using Common.ImageProcessing.Base.Edits;

namespace TalleLin.Core.Effects;

public class Edit
{
    public string Identifier { get; set; }
    public LayerType LayerType { get; set; }
}
