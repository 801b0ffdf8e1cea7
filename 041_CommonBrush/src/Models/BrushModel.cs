using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Core.Models.Brush;

namespace Common.Brush.Models
{
    /// <summary>
    /// The paint brush's model, which its settings panel holds: the size the image takes on the
    /// screen.
    /// </summary>
    public class BrushModel : BaseBrushModel, IBrushModel
    {
        public BrushModel(IRenderManager renderManager)
            : base(renderManager)
        {
        }
    }
}
