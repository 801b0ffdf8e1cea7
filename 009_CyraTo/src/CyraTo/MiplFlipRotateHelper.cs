using Common.ImageProcessing.Primitives;

namespace CyraTo {
    public class MiplFlipRotateHelper
    {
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
