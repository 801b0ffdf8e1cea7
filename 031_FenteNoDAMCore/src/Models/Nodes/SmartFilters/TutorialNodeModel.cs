/*
 * Defines a shortcut node whose rule picks images by their tutorial id, applied through the base
 * class's rule matching.
 */
using FenteNo.DAM.Core.Enums;

namespace FenteNo.DAM.Core.Models.Nodes.SmartFilters
{
    /// <summary>
    /// The program's sample images.
    /// </summary>
    public class TutorialNodeModel : SmartFilterNodeModel
    {
        /// <summary>
        /// Only images with a TutorialId above zero qualify; a zero or negative id keeps an image
        /// out.
        /// </summary>
        public TutorialNodeModel(long id)
            : base(id, DefaultSmartFiltersEnum.Tutorial, rule: image => image.TutorialId > 0)
        {
        }
    }
}
