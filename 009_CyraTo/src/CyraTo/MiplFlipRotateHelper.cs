using System;
using Common.ImageProcessing.Primitives;

namespace CyraTo {
    public class MiplFlipRotateHelper
    {
        /// <summary>
        /// Each orientation, in the enum's order, as what shows the stored image upright: a
        /// horizontal mirror or none, then quarter turns to the right.
        /// </summary>
        private static readonly (int QuarterTurns, bool IsMirrored)[] Transforms =
            { (0, false), (0, true), (2, false), (2, true), (3, true), (1, false), (1, true), (3, false) };

        public static (int QuarterTurns, bool IsMirrored) GetTransform(ImageOrientationEnum orientation) => Transforms[(int)orientation];

        /// <summary>
        /// The orientation that shows the image as the given one does, then turned by a mirror (or
        /// none) and quarter turns to the right: rotate right is (1, false), rotate left (3, false),
        /// flip horizontal (0, true) and flip vertical (2, true). A mirror after a turn is the
        /// opposite turn after the mirror.
        /// </summary>
        public static ImageOrientationEnum Turn(ImageOrientationEnum orientation, int quarterTurns, bool isMirrored)
        {
            (int turns, bool mirrored) = Transforms[(int)orientation];
            return (ImageOrientationEnum)Array.IndexOf(Transforms, ((quarterTurns + (isMirrored ? 4 - turns : turns)) % 4, mirrored != isMirrored));
        }

        /// <summary>
        /// Adjusts an angle in radians for the image orientation. Orientations that flip the image
        /// negate the angle, and rotated ones subtract pi, pi/2 or 3pi/2. For example, 0.5 with
        /// RightSideTop gives 0.5 - 1.5708 = -1.0708.
        /// </summary>
        public static float GetFlipRotateAngle(float angle, ImageOrientationEnum imageOrientation)
        {
            // TopLeftSide needs no change. Unknown orientations also return the angle unchanged.
            if (imageOrientation == ImageOrientationEnum.TopLeftSide)
                return angle;

            switch (imageOrientation)
            {
            case ImageOrientationEnum.TopRightSide:
                return -angle;
            case ImageOrientationEnum.BottomRightSide:
                return angle - 3.1415927f;
            case ImageOrientationEnum.BottomLeftSide:
                return -angle - 3.1415927f;
            case ImageOrientationEnum.LeftSideTop:
                return -angle - 4.712389f;
            case ImageOrientationEnum.RightSideTop:
                return angle - 1.5707964f;
            case ImageOrientationEnum.RightSideBottom:
                return -angle - 1.5707964f;
            case ImageOrientationEnum.LeftSideBottom:
                return angle - 4.712389f;
            default:
                return angle;
            }
        }
    }
}
