/*
 * Copies a native detection result into a managed set of object kinds once, then answers the sky
 * and people checks from that set without reading native memory again.
 */
using System.Collections.Generic;
using Common.ImageProcessing.Interfaces;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// The kinds of object the engine found in a layer's image, copied out of the engine.
    /// </summary>
    internal sealed class LayerDetection : ILayerDetection
    {
        private readonly HashSet<AIMaskingObject> _objects;

        private LayerDetection(HashSet<AIMaskingObject> objects)
        {
            _objects = objects;
        }

        public bool HasSky() => _objects.Contains(AIMaskingObject.SKY);

        public bool HasPortrait() => _objects.Contains(AIMaskingObject.PEOPLE);

        internal static unsafe LayerDetection Copy(NativeDetectionResult* detection)
        {
            HashSet<AIMaskingObject> objects = new HashSet<AIMaskingObject>();
            // Reads Count entries from Objects; duplicate kinds collapse in the set, and a count
            // of zero leaves both checks false.
            for (int i = 0; i < detection->Count; i++)
                objects.Add((AIMaskingObject)detection->Objects[i]);

            return new LayerDetection(objects);
        }
    }
}
