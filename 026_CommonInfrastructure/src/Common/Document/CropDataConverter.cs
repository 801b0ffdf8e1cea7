namespace Common.Infrastructure.Common.Document
{
    public static class CropDataConverter
    {
        /// <summary>
        /// A crop angle as a document keeps it (degrees, possibly beyond a turn or written as
        /// 0..360) in the engine's form: degrees from -180 up to 180.
        /// </summary>
        public static double AngleConvertFromDocument(double angle)
        {
            double turned = angle % 360;
            if (turned > 180)
            {
                turned -= 360;
            }
            else if (turned <= -180)
            {
                turned += 360;
            }

            return turned;
        }
    }
}
