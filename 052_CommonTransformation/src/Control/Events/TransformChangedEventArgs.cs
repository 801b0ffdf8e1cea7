using System;
using System.Windows.Media;

namespace Common.Transformation.Control.Events
{
    /// <summary>
    /// The transformation frame was moved, scaled or turned: its matrix now.
    /// </summary>
    public class TransformChangedEventArgs : EventArgs
    {
        public TransformChangedEventArgs(Matrix matrix)
        {
            Matrix = matrix;
        }

        public Matrix Matrix { get; }
    }
}
