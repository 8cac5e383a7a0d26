/*
 * Copies a Matrix4x4 into a flat array of 16 floats and back, so a matrix can pass through a
 * serializer as a plain list.
 */
using UnityEngine;

namespace FenveNix.NFTCommon.Simplifiers
{
    /// <summary>
    /// Serializable stand-in for Matrix4x4: the 16 elements in Unity's index order (row + column * 4).
    /// </summary>
    public class SimpleMatrix4x4
    {
        public float[] Values { get; set; } = new float[16];

        public static implicit operator SimpleMatrix4x4(Matrix4x4 matrix)
        {
            var simple = new SimpleMatrix4x4();
            // The single-index accessor walks the matrix column by column, so Values[4] holds row
            // 0 of column 1.
            for (var i = 0; i < 16; i++)
            {
                simple.Values[i] = matrix[i];
            }

            return simple;
        }

        public static implicit operator Matrix4x4(SimpleMatrix4x4 simple)
        {
            var matrix = new Matrix4x4();
            for (var i = 0; i < 16; i++)
            {
                matrix[i] = simple.Values[i];
            }

            return matrix;
        }
    }
}
