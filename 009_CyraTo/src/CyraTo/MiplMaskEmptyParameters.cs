/*
 * Carries whether a mask is empty and a float MaskEmptyPart.
 */
namespace CyraTo
{
    public class MiplMaskEmptyParameters
    {
        public bool IsMaskEmpty;
        public float MaskEmptyPart;
    }
}
