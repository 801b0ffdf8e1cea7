// Stand-in for the image writer of the native image engine "mipl" (not rebuilt here), written
// from the callers in 009_CyraTo/src/CyraTo (MiplImageWriter).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Common.ImageProcessing.Primitives;

namespace CyraTo
{
    /// <summary>
    /// Writes a rendered image (four floats a pixel, 0 to 1) as the file its extension names:
    /// baseline JPEG (laid on white, no subsampling), PNG or uncompressed TIFF, both with alpha,
    /// PNG 8 bits a sample, TIFF 8 or 16 as asked. The image is first turned as its orientation
    /// says, so that the file shows it upright.
    /// </summary>
    internal static class ImageFileWriter
    {
        internal static void Write(string path, int width, int height, float[] pixels, int quality, int bitDepth, ImageOrientationEnum orientation, string software)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            int bitsPerSample = extension is ".tif" or ".tiff" && bitDepth == 16 ? 16 : 8;
            (int turnedWidth, int turnedHeight, byte[] rgba) = Turn(width, height, pixels, orientation, bitsPerSample);
            byte[] file = extension switch
            {
                ".jpg" or ".jpeg" => ToJpeg(turnedWidth, turnedHeight, rgba, quality),
                ".png" => ToPng(turnedWidth, turnedHeight, rgba, software),
                ".tif" or ".tiff" => ToTiff(turnedWidth, turnedHeight, rgba, bitsPerSample, software),
                _ => throw new NotSupportedException($"The engine writes no '{Path.GetExtension(path)}' files.")
            };
            File.WriteAllBytes(path, file);
        }

        /// <summary>
        /// The pixels as samples of 8 bits, or of 16 (two bytes, little-endian), the image turned
        /// upright: each output pixel takes the source pixel that the orientation (EXIF 1 to 8 in
        /// the enum's order) puts there.
        /// </summary>
        private static (int Width, int Height, byte[] Rgba) Turn(int width, int height, float[] pixels, ImageOrientationEnum orientation, int bitsPerSample)
        {
            bool isTransposed = orientation >= ImageOrientationEnum.LeftSideTop;
            int outWidth = isTransposed ? height : width;
            int outHeight = isTransposed ? width : height;
            byte[] rgba = new byte[outWidth * outHeight * 4 * bitsPerSample / 8];
            for (int y = 0; y < outHeight; y++)
            {
                for (int x = 0; x < outWidth; x++)
                {
                    (int sourceX, int sourceY) = orientation switch
                    {
                        ImageOrientationEnum.TopRightSide => (width - 1 - x, y),
                        ImageOrientationEnum.BottomRightSide => (width - 1 - x, height - 1 - y),
                        ImageOrientationEnum.BottomLeftSide => (x, height - 1 - y),
                        ImageOrientationEnum.LeftSideTop => (y, x),
                        ImageOrientationEnum.RightSideTop => (y, height - 1 - x),
                        ImageOrientationEnum.RightSideBottom => (width - 1 - y, height - 1 - x),
                        ImageOrientationEnum.LeftSideBottom => (width - 1 - y, x),
                        _ => (x, y)
                    };
                    int source = (sourceY * width + sourceX) * 4;
                    int target = (y * outWidth + x) * 4;
                    for (int channel = 0; channel < 4; channel++)
                    {
                        float value = Math.Clamp(pixels[source + channel], 0f, 1f);
                        if (bitsPerSample == 16)
                            BinaryPrimitives.WriteUInt16LittleEndian(rgba.AsSpan((target + channel) * 2), (ushort)MathF.Round(value * 65535f));
                        else
                            rgba[target + channel] = (byte)MathF.Round(value * 255f);
                    }
                }
            }

            return (outWidth, outHeight, rgba);
        }

        #region PNG

        private static uint[] _crcTable;

        private static byte[] ToPng(int width, int height, byte[] rgba, string software)
        {
            using MemoryStream stream = new MemoryStream();
            stream.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
            WriteChunk(stream, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            if (!string.IsNullOrEmpty(software))
                WriteChunk(stream, "tEXt", Encoding.Latin1.GetBytes("Software\0" + software));

            using MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
            {
                for (int y = 0; y < height; y++)
                {
                    zlib.WriteByte(0);
                    zlib.Write(rgba, y * width * 4, width * 4);
                }
            }

            WriteChunk(stream, "IDAT", compressed.ToArray());
            WriteChunk(stream, "IEND", Array.Empty<byte>());
            return stream.ToArray();
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            stream.Write(BigEndian(data.Length));
            stream.Write(typeAndData);
            stream.Write(BigEndian((int)Crc32(typeAndData)));
        }

        private static uint Crc32(byte[] bytes)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }

                _crcTable = table;
            }

            uint crc = 0xFFFFFFFFu;
            foreach (byte value in bytes)
                crc = _crcTable[(crc ^ value) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        #endregion

        #region TIFF

        /// <summary>
        /// A little-endian TIFF with one directory: RGB with unassociated alpha, 8 or 16 bits a
        /// sample, uncompressed, in one strip.
        /// </summary>
        private static byte[] ToTiff(int width, int height, byte[] rgba, int bitsPerSample, string software)
        {
            const ushort AsciiType = 2, ShortType = 3, LongType = 4;
            byte[] softwareValue = Encoding.ASCII.GetBytes((software ?? string.Empty) + "\0");
            List<(ushort Tag, ushort Type, int Count, byte[] Value)> tags = new List<(ushort, ushort, int, byte[])>
            {
                (256, LongType, 1, BitConverter.GetBytes(width)),
                (257, LongType, 1, BitConverter.GetBytes(height)),
                (258, ShortType, 4, Shorts(Enumerable.Repeat((ushort)bitsPerSample, 4).ToArray())),
                (259, ShortType, 1, Shorts(1)),
                (262, ShortType, 1, Shorts(2)),
                (273, LongType, 1, null),
                (277, ShortType, 1, Shorts(4)),
                (278, LongType, 1, BitConverter.GetBytes(height)),
                (279, LongType, 1, BitConverter.GetBytes(rgba.Length)),
                (284, ShortType, 1, Shorts(1)),
                (305, AsciiType, softwareValue.Length, softwareValue),
                (338, ShortType, 1, Shorts(2))
            };

            using MemoryStream stream = new MemoryStream();
            using BinaryWriter writer = new BinaryWriter(stream);
            WriteTiffDirectory(writer, tags);
            writer.Write(rgba);
            writer.Flush();
            return stream.ToArray();
        }

        /// <summary>
        /// A little-endian TIFF header and its one directory, each value longer than four bytes
        /// after the directory; the strip offset (tag 273) points past them, where the caller
        /// writes the pixels.
        /// </summary>
        internal static void WriteTiffDirectory(BinaryWriter writer, IReadOnlyList<(ushort Tag, ushort Type, int Count, byte[] Value)> tags)
        {
            int extraOffset = 8 + 2 + tags.Count * 12 + 4;
            int extraSize = tags.Where(tag => tag.Value != null && tag.Value.Length > 4).Sum(tag => tag.Value.Length + tag.Value.Length % 2);
            int stripOffset = extraOffset + extraSize;
            writer.Write(Encoding.ASCII.GetBytes("II"));
            writer.Write((ushort)42);
            writer.Write(8);
            writer.Write((ushort)tags.Count);
            List<byte[]> extra = new List<byte[]>();
            int nextExtra = extraOffset;
            foreach ((ushort tag, ushort type, int count, byte[] value) in tags)
            {
                writer.Write(tag);
                writer.Write(type);
                writer.Write(count);
                byte[] field = tag == 273 ? BitConverter.GetBytes(stripOffset) : value;
                if (field.Length > 4)
                {
                    writer.Write(nextExtra);
                    extra.Add(field);
                    nextExtra += field.Length + field.Length % 2;
                }
                else
                {
                    writer.Write(field);
                    writer.Write(new byte[4 - field.Length]);
                }
            }

            writer.Write(0);
            foreach (byte[] field in extra)
            {
                writer.Write(field);
                if (field.Length % 2 != 0)
                    writer.Write((byte)0);
            }
        }

        private static byte[] Shorts(params ushort[] values) => values.SelectMany(BitConverter.GetBytes).ToArray();

        #endregion

        #region JPEG

        private static readonly byte[] ZigZag =
        {
            0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
            35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63
        };

        private static readonly byte[] LuminanceTable =
        {
            16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99
        };

        private static readonly byte[] ChrominanceTable =
        {
            17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
        };

        private static readonly byte[] DcLuminanceBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
        private static readonly byte[] DcChrominanceBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
        private static readonly byte[] DcValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        private static readonly byte[] AcLuminanceBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        private static readonly byte[] AcChrominanceBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };

        private static readonly byte[] AcLuminanceValues =
        {
            0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07, 0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08,
            0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0, 0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
            0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59,
            0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
            0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6,
            0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
            0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8, 0xf9, 0xfa
        };

        private static readonly byte[] AcChrominanceValues =
        {
            0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71, 0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91,
            0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0, 0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
            0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58,
            0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
            0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4,
            0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
            0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8, 0xf9, 0xfa
        };

        /// <summary>
        /// A baseline JPEG (JFIF, YCbCr without subsampling, the standard tables scaled by the
        /// quality as the IJG library does); transparent pixels are laid on white.
        /// </summary>
        private static byte[] ToJpeg(int width, int height, byte[] rgba, int quality)
        {
            quality = Math.Clamp(quality, 1, 100);
            int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
            int[][] tables = { ScaleTable(LuminanceTable, scale), ScaleTable(ChrominanceTable, scale) };
            (int Code, int Length)[][] dc = { HuffmanCodes(DcLuminanceBits, DcValues), HuffmanCodes(DcChrominanceBits, DcValues) };
            (int Code, int Length)[][] ac = { HuffmanCodes(AcLuminanceBits, AcLuminanceValues), HuffmanCodes(AcChrominanceBits, AcChrominanceValues) };

            using MemoryStream stream = new MemoryStream();
            stream.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            for (int table = 0; table < 2; table++)
            {
                stream.Write(new byte[] { 0xFF, 0xDB, 0, 67, (byte)table });
                stream.Write(ZigZag.Select(position => (byte)tables[table][position]).ToArray());
            }

            stream.Write(new byte[] { 0xFF, 0xC0, 0, 17, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 });
            WriteHuffmanTable(stream, 0x00, DcLuminanceBits, DcValues);
            WriteHuffmanTable(stream, 0x10, AcLuminanceBits, AcLuminanceValues);
            WriteHuffmanTable(stream, 0x01, DcChrominanceBits, DcValues);
            WriteHuffmanTable(stream, 0x11, AcChrominanceBits, AcChrominanceValues);
            stream.Write(new byte[] { 0xFF, 0xDA, 0, 12, 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });

            BitWriter bits = new BitWriter(stream);
            int[] previousDc = new int[3];
            float[] block = new float[64];
            float[] coefficients = new float[64];
            for (int blockY = 0; blockY < height; blockY += 8)
            {
                for (int blockX = 0; blockX < width; blockX += 8)
                {
                    for (int component = 0; component < 3; component++)
                    {
                        for (int i = 0; i < 64; i++)
                        {
                            int x = Math.Min(blockX + i % 8, width - 1);
                            int y = Math.Min(blockY + i / 8, height - 1);
                            block[i] = Sample(rgba, (y * width + x) * 4, component) - 128f;
                        }

                        ForwardDct(block, coefficients);
                        int table = component == 0 ? 0 : 1;
                        int[] quantized = new int[64];
                        for (int k = 0; k < 64; k++)
                            quantized[k] = (int)MathF.Round(coefficients[ZigZag[k]] / tables[table][ZigZag[k]]);

                        EncodeBlock(bits, quantized, ref previousDc[component], dc[table], ac[table]);
                    }
                }
            }

            bits.Flush();
            stream.Write(new byte[] { 0xFF, 0xD9 });
            return stream.ToArray();
        }

        /// <summary>
        /// Y, Cb or Cr (0 to 255) of the pixel laid on white.
        /// </summary>
        private static float Sample(byte[] rgba, int offset, int component)
        {
            float alpha = rgba[offset + 3] / 255f;
            float r = rgba[offset] * alpha + 255f * (1 - alpha);
            float g = rgba[offset + 1] * alpha + 255f * (1 - alpha);
            float b = rgba[offset + 2] * alpha + 255f * (1 - alpha);
            return component switch
            {
                0 => 0.299f * r + 0.587f * g + 0.114f * b,
                1 => -0.168736f * r - 0.331264f * g + 0.5f * b + 128f,
                _ => 0.5f * r - 0.418688f * g - 0.081312f * b + 128f
            };
        }

        private static int[] ScaleTable(byte[] table, int scale) => table.Select(value => Math.Clamp((value * scale + 50) / 100, 1, 255)).ToArray();

        /// <summary>
        /// The two-dimensional DCT of an 8x8 block, row by row then column by column.
        /// </summary>
        private static void ForwardDct(float[] block, float[] result)
        {
            float[] rows = new float[64];
            for (int y = 0; y < 8; y++)
            {
                for (int u = 0; u < 8; u++)
                {
                    float sum = 0;
                    for (int x = 0; x < 8; x++)
                        sum += block[y * 8 + x] * Cosines[x * 8 + u];
                    rows[y * 8 + u] = sum * (u == 0 ? MathF.Sqrt(0.5f) : 1f) / 2f;
                }
            }

            for (int u = 0; u < 8; u++)
            {
                for (int v = 0; v < 8; v++)
                {
                    float sum = 0;
                    for (int y = 0; y < 8; y++)
                        sum += rows[y * 8 + u] * Cosines[y * 8 + v];
                    result[v * 8 + u] = sum * (v == 0 ? MathF.Sqrt(0.5f) : 1f) / 2f;
                }
            }
        }

        private static readonly float[] Cosines = Enumerable.Range(0, 64).Select(i => MathF.Cos((2 * (i / 8) + 1) * (i % 8) * MathF.PI / 16f)).ToArray();

        private static void EncodeBlock(BitWriter bits, int[] quantized, ref int previousDc, (int Code, int Length)[] dc, (int Code, int Length)[] ac)
        {
            int difference = quantized[0] - previousDc;
            previousDc = quantized[0];
            int category = Category(difference);
            bits.Write(dc[category]);
            bits.Write(Magnitude(difference, category), category);

            int zeros = 0;
            for (int k = 1; k < 64; k++)
            {
                if (quantized[k] == 0)
                {
                    zeros++;
                    continue;
                }

                while (zeros > 15)
                {
                    bits.Write(ac[0xF0]);
                    zeros -= 16;
                }

                category = Category(quantized[k]);
                bits.Write(ac[(zeros << 4) | category]);
                bits.Write(Magnitude(quantized[k], category), category);
                zeros = 0;
            }

            if (zeros > 0)
                bits.Write(ac[0x00]);
        }

        private static int Category(int value)
        {
            int magnitude = Math.Abs(value);
            int category = 0;
            while (magnitude > 0)
            {
                category++;
                magnitude >>= 1;
            }

            return category;
        }

        private static int Magnitude(int value, int category) => value >= 0 ? value : value + (1 << category) - 1;

        private static (int Code, int Length)[] HuffmanCodes(byte[] bits, byte[] values)
        {
            (int Code, int Length)[] codes = new (int, int)[256];
            int code = 0;
            int index = 0;
            for (int length = 1; length <= 16; length++)
            {
                for (int i = 0; i < bits[length - 1]; i++)
                    codes[values[index++]] = (code++, length);
                code <<= 1;
            }

            return codes;
        }

        private static void WriteHuffmanTable(Stream stream, byte classAndId, byte[] bits, byte[] values)
        {
            int length = 2 + 1 + 16 + values.Length;
            stream.Write(new byte[] { 0xFF, 0xC4, (byte)(length >> 8), (byte)length, classAndId });
            stream.Write(bits);
            stream.Write(values);
        }

        /// <summary>
        /// The entropy-coded bits, most significant first, with a zero byte after each 0xFF.
        /// </summary>
        private sealed class BitWriter
        {
            private readonly Stream _stream;
            private int _buffer;
            private int _count;

            public BitWriter(Stream stream) => _stream = stream;

            public void Write((int Code, int Length) code) => Write(code.Code, code.Length);

            public void Write(int value, int length)
            {
                for (int bit = length - 1; bit >= 0; bit--)
                {
                    _buffer = (_buffer << 1) | ((value >> bit) & 1);
                    if (++_count == 8)
                        Emit();
                }
            }

            /// <summary>
            /// Pads the last byte with ones.
            /// </summary>
            public void Flush()
            {
                while (_count != 0)
                    Write(1, 1);
            }

            private void Emit()
            {
                _stream.WriteByte((byte)_buffer);
                if (_buffer == 0xFF)
                    _stream.WriteByte(0);
                _buffer = 0;
                _count = 0;
            }
        }

        #endregion
    }
}
