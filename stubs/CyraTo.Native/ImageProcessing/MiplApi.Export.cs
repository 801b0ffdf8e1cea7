// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.ImageProcessing.Primitives;
using CyraTo;

namespace ImageProcessing
{
    internal sealed unsafe partial class MiplApi
    {
        private const string DngCameraModel = "Aperty";

        /// <summary>
        /// The matrix from CIE XYZ to linear sRGB (D65), which is what the stand-in's DNG files
        /// hold: their ColorMatrix1, in ten-thousandths.
        /// </summary>
        private static readonly int[] XyzToLinearSrgb = { 32406, -15372, -4986, -9689, 18758, 415, 557, -2040, 10570 };

        #region DNG

        /// <summary>
        /// Writes the image, rendered whole at full size with its crop and laid on white, as a DNG
        /// file: linear RGB samples of 16 bits (LinearRaw) with a colour matrix for sRGB under D65.
        /// The export status callback tells whether the file was written.
        /// </summary>
        public void ExportToDNG(string path)
        {
            ArgumentException.ThrowIfNullOrEmpty(path);
            EngineLayer baseLayer = GetBaseLayer();
            IntRect whole = new IntRect(0, 0, baseLayer.Width, baseLayer.Height);
            RenderedImage image = Render(_state, whole, whole.Size, _state.CropAngle, keepTransparency: false);
            bool isWritten;
            try
            {
                File.WriteAllBytes(path, ToDng(image));
                isWritten = true;
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
            {
                isWritten = false;
            }

            Call(_callbacks.ExportStatus, isWritten);
        }

        /// <summary>
        /// A little-endian TIFF with one image directory: the tags a DNG reader needs, the values
        /// that do not fit in a tag after the directory, then the samples in one strip.
        /// </summary>
        private static byte[] ToDng(RenderedImage image)
        {
            const ushort ByteType = 1, AsciiType = 2, ShortType = 3, LongType = 4, RationalType = 5, SRationalType = 10;
            int sampleBytes = image.Width * image.Height * 3 * sizeof(ushort);
            byte[] cameraModel = Encoding.ASCII.GetBytes(DngCameraModel + "\0");
            List<(ushort Tag, ushort Type, int Count, byte[] Value)> tags = new List<(ushort, ushort, int, byte[])>
            {
                (254, LongType, 1, Int32(0)),
                (256, LongType, 1, Int32(image.Width)),
                (257, LongType, 1, Int32(image.Height)),
                (258, ShortType, 3, Shorts(16, 16, 16)),
                (259, ShortType, 1, Shorts(1)),
                (262, ShortType, 1, Shorts(34892)),
                (273, LongType, 1, null),
                (274, ShortType, 1, Shorts(1)),
                (277, ShortType, 1, Shorts(3)),
                (278, LongType, 1, Int32(image.Height)),
                (279, LongType, 1, Int32(sampleBytes)),
                (284, ShortType, 1, Shorts(1)),
                (50706, ByteType, 4, new byte[] { 1, 4, 0, 0 }),
                (50707, ByteType, 4, new byte[] { 1, 1, 0, 0 }),
                (50708, AsciiType, cameraModel.Length, cameraModel),
                (50721, SRationalType, 9, XyzToLinearSrgb.SelectMany(value => Int32(value).Concat(Int32(10000))).ToArray()),
                (50728, RationalType, 3, Enumerable.Repeat(Int32(1).Concat(Int32(1)), 3).SelectMany(value => value).ToArray()),
                (50778, ShortType, 1, Shorts(21))
            };

            using MemoryStream stream = new MemoryStream();
            using BinaryWriter writer = new BinaryWriter(stream);
            ImageFileWriter.WriteTiffDirectory(writer, tags);

            for (int i = 0; i < image.Width * image.Height; i++)
            {
                for (int channel = 0; channel < 3; channel++)
                    writer.Write((ushort)Math.Round(ToLinear(image.Pixels[i * 4 + channel]) * ushort.MaxValue));
            }

            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>
        /// An sRGB-encoded value (0 to 1) as linear light.
        /// </summary>
        private static double ToLinear(float value)
        {
            double encoded = Math.Clamp(value, 0f, 1f);
            return encoded <= 0.04045 ? encoded / 12.92 : Math.Pow((encoded + 0.055) / 1.055, 2.4);
        }

        private static byte[] Int32(int value) => BitConverter.GetBytes(value);

        private static byte[] Shorts(params ushort[] values) => values.SelectMany(BitConverter.GetBytes).ToArray();

        #endregion
    }
}
