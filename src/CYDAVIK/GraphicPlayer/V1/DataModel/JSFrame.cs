/*
 * Stores one frame of a sprite: the image index, opacity, x and y, width and height, and a
 * transform matrix. Frames are compared and hashed by value across all seven fields.
 */
using System;
using Newtonsoft.Json;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSFrame
    {
        /// <summary>
        /// The index image to be displayed in this frame in the sprite element.
        /// - 1 means that it should not display any bitmap image
        /// </summary>
        public int index;
        public float opacity;
        public int x, y;
        public int width, height;
        /// <summary>
        /// Read from and written as a matrix(...) string through JSMatrix3x2Converter, and null
        /// when the JSON value is null.
        /// </summary>
        public JSMatrix3x2 matrix;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (System.Object.ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(JSFrame))
            {
                return false;
            }
            JSFrame other = (JSFrame)obj;
            // Object.Equals treats two null matrices as equal and otherwise defers to
            // JSMatrix3x2.Equals. Opacity is compared exactly, with no tolerance.
            return index == other.index && opacity == other.opacity && x == other.x && y == other.y && width == other.width && height == other.height && System.Object.Equals(matrix, other.matrix);
        }
        public override int GetHashCode()
        {
            return index.GetHashCode() ^ opacity.GetHashCode() ^ x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode() ^ (matrix == null ? 0 : matrix.GetHashCode());
        }
        public override string ToString()
        {
            return string.Format("[Frame: index={0}, opacity={1}, x={2}, y={3}, width={4}, height={5}, matrix={6}]", index, opacity, x, y, width, height, matrix);
        }
    }
}
