using System.Windows.Media;
using Common.ImageProcessing.Primitives;

namespace Common.UI.Extensions
{
    public static class MatrixDataExtensions
    {
        /// <summary>
        /// The layer's transform as a WPF Matrix, part for part.
        /// </summary>
        public static Matrix ToMatrix(this MatrixData matrixData)
        {
            return new Matrix(matrixData.M11, matrixData.M12, matrixData.M21, matrixData.M22, matrixData.OffsetX, matrixData.OffsetY);
        }
    }
}
