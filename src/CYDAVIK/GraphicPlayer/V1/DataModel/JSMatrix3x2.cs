/*
 * Holds a 2D affine transform as two rows of decimals: m02 and m12 are the translation, and the
 * other four entries form the linear part. Values come either from JSON, through
 * JSMatrix3x2Converter and GetMatrixWithDalneTiaFlashOrder, or from GetRotationScaleMatrix. The
 * implicit conversion hands the linear part to Unity as a Matrix4x4. Equals is exact, while
 * EqualsIgnoreTranslation compares only the linear part within a tolerance.
 */
using UnityEngine;
using CYDAVIK.GraphicPlayer.V1.Converter;
using Newtonsoft.Json;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    /// <summary>
    /// Encapsulate a 3 x 2 matrix and provide basic operations.
    /// </summary>
    [JsonConverter(typeof(JSMatrix3x2Converter))]
    public class JSMatrix3x2
    {
        public decimal m00, m01, m02;
        public decimal m10, m11, m12;

        public JSMatrix3x2(decimal m00, decimal m01, decimal m02, decimal m10, decimal m11, decimal m12)
        {
            this.m00 = m00;
            this.m01 = m01;
            this.m02 = m02;
            this.m10 = m10;
            this.m11 = m11;
            this.m12 = m12;
        }

        /// <summary>
        /// Casting a float to decimal throws OverflowException for NaN, infinity, or magnitudes
        /// beyond the decimal range.
        /// </summary>
        public JSMatrix3x2(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.m00 = ((decimal)m00);
            this.m01 = ((decimal)m01);
            this.m02 = ((decimal)m02);
            this.m10 = ((decimal)m10);
            this.m11 = ((decimal)m11);
            this.m12 = ((decimal)m12);
        }

        /// <summary>
        /// Initialize the new matrix with [p0 p1 0 p2 p3 0 p4 p5 1]
        /// </summary>
        /// <returns>The MouseFlash order.</returns>
        /// <param name="p0">P0.</param>
        /// <param name="p1">P1.</param>
        /// <param name="p2">P2.</param>
        /// <param name="p3">P3.</param>
        /// <param name="p4">P4.</param>
        /// <param name="p5">P5.</param>
        public static JSMatrix3x2 GetMatrixWithDalneTiaFlashOrder(decimal p0, decimal p1, decimal p2, decimal p3, decimal p4, decimal p5)
        {
            // Arguments are taken column by column: (1,2,3,4,5,6) gives the rows [1 3 5] and [2 4
            // 6].
            return new JSMatrix3x2(p0, p2, p4, p1, p3, p5);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (System.Object.ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(JSMatrix3x2))
            {
                return false;
            }
            JSMatrix3x2 other = (JSMatrix3x2)obj;
            return
                this.m00 == other.m00 &&
                this.m01 == other.m01 &&
                this.m02 == other.m02 &&
                this.m10 == other.m10 &&
                this.m11 == other.m11 &&
                this.m12 == other.m12;
        }
        public override int GetHashCode()
        {
            return m00.GetHashCode() ^ m01.GetHashCode() ^ m02.GetHashCode() ^ m10.GetHashCode() ^ m11.GetHashCode() ^ m12.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[Matrix3x2: m00={0}, m01={1}, m02={2}, m10={3}, m11={4}, m12={5}]", m00, m01, m02, m10, m11, m12);
        }

        /// <summary>
        /// Determines whether this instance is equals to the parameter matrix  ignoring the translation,
        /// i.e. using only the first four entries, with error not greather than tolerance.
        /// </summary>
        /// <returns><c>true</c> if this instance is equals to matrix ignoring translation otherwise, <c>false</c>.</returns>
        /// <param name="matrix">Matrix.</param>
        /// <param name="tolerance">Tolerance.</param>
        public bool EqualsIgnoreTranslation(JSMatrix3x2 matrix, float tolerance)
        {
            // A negative tolerance is treated as its absolute value, and a difference exactly
            // equal to the tolerance still counts as equal.
            tolerance = Mathf.Abs(tolerance);
            // Each decimal difference is cast to float before it is compared; m02 and m12 are
            // never checked.
            if (Mathf.Abs((float)(this.m00 - matrix.m00)) > tolerance)
            {
                return false;
            }
            if (Mathf.Abs((float)(this.m01 - matrix.m01)) > tolerance)
            {
                return false;
            }
            if (Mathf.Abs((float)(this.m10 - matrix.m10)) > tolerance)
            {
                return false;
            }
            if (Mathf.Abs((float)(this.m11 - matrix.m11)) > tolerance)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rotation is in radians. Tracing the steps gives m00 = scaleX*cos, m10 = scaleX*sin, m01
        /// = scaleY*(skew*cos - sin) and m11 = scaleY*(skew*sin + cos), with no translation. For
        /// example, rotation 0, scales 2 and 3, and skew 0 give [2 0; 0 3].
        /// </summary>
        public static JSMatrix3x2 GetRotationScaleMatrix(float rotation, float scaleX, float scaleY, float skew)
        {
            float rotationC = Mathf.Cos(rotation);
            float rotationS = Mathf.Sin(rotation);

            // These two values are the second column of a plain rotation, -sin and cos of the same
            // angle; the skew argument does not enter here.
            float skewC = -Mathf.Sin(rotation);
            float skewS = Mathf.Cos(rotation);

            float m0 = scaleX;//scaleX
            float m1 = scaleY;//scaleY
            float m2 = 1;
            float m3 = 1;
            float m4 = 0;
            float m5 = skew;//skewX

            // With m2 = m3 = 1 and m4 = 0, these four values reduce to scaleX, 0, scaleY*skew and
            // scaleY.
            float newVal00 = m0 * m2 + 0 * m5;
            float newVal01 = m0 * m4 + 0 * m3;
            float newVal10 = 0 * m2 + m1 * m5;
            float newVal11 = m1 * m4 + m1 * m3;

            float tempVal00 = newVal00;
            float tempVal01 = newVal01;
            float tempVal10 = newVal10;
            float tempVal11 = newVal11;

            newVal00 = tempVal00 * rotationC + tempVal01 * skewC;//cos + skewC
            newVal01 = tempVal00 * rotationS + tempVal01 * skewS;//sin + skewS
            newVal10 = tempVal10 * rotationC + tempVal11 * skewC;//-sin + cos
            newVal11 = tempVal10 * rotationS + tempVal11 * skewS;//-skewS

            // Swapping the off-diagonal pair moves scaleX*sin into m10 and the skew term into m01.
            float tempVal = newVal01;
            newVal01 = newVal10;
            newVal10 = tempVal;

            return new JSMatrix3x2(newVal00, newVal01, 0, newVal10, newVal11, 0);
        }


        /// <summary>
        /// Copies only the linear part, transposed: this matrix's m01 lands in the Matrix4x4's m10,
        /// and its m10 lands in m01. So m00=1, m01=2, m10=3, m11=4 gives m01=3 and m10=2.
        /// Translation is dropped, m22 and m33 are set to 1, and every other entry stays 0.
        /// </summary>
        public static implicit operator Matrix4x4(JSMatrix3x2 m32)
        {
            Matrix4x4 result = new Matrix4x4
            {
                m00 = (float)m32.m00,
                m10 = (float)m32.m01,
                m01 = (float)m32.m10,
                m11 = (float)m32.m11,
                m22 = 1.0f,
                m33 = 1.0f
            };
            return result;
        }
    }
}
