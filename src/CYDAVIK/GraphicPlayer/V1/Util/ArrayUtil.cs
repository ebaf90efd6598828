/*
 * Extension methods that compare two arrays or two dictionaries element by element, logging the
 * first difference through Debug.Log. For dictionaries, values that are arrays are turned into
 * object arrays by ToObjectArray and compared with the array overload. Other values are compared
 * with object.Equals.
 */
namespace CYDAVIK.GraphicPlayer.V1.Util
{
    using System.Collections.Generic;
    using UnityEngine;

    public static class ArrayUtil
    {
        /// <summary>
        /// comparts the equality of two arrays the are different if the length is different and if the objects inside are different.
        /// </summary>
        public static bool ContentEquals(this object[] src, object[] dst)
        {
            // A null argument yields false, even when both are null.
            if (src == null || dst == null)
            {
                return false;
            }

            // Runtime array types must match exactly; e.g. a string[] and an object[] holding the
            // same strings compare unequal.
            if (src.GetType() != dst.GetType())
            {
                Debug.Log(string.Format("array types are different {0} and {1}", src.GetType(), dst.GetType()));
                return false;
            }

            if (src.Length != dst.Length)
            {
                Debug.Log("arrays has different length");
                return false;
            }

            for (int i = 0; i < src.Length; i++)
            {
                // object.Equals treats two nulls as equal and otherwise calls the element's own
                // Equals.
                if (!object.Equals(src[i], dst[i]))
                {
                    Debug.Log(string.Format("different objects at position {0} \n {1} \n {2}", i, src[i], dst[i]));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// comparts the equality of two dictionaries the are different if the size of the dictionaries is different and for every key arrays are different or data are different.
        /// </summary>
        public static bool ContentEquals<T, K>(this Dictionary<T, K> src, Dictionary<T, K> dst)
        {
            if (src == null || dst == null)
            {
                return false;
            }

            // With equal counts, checking that each src key exists in dst is how the key sets are
            // compared; dst is not walked separately.
            if (src.Count != dst.Count)
            {
                return false;
            }

            foreach (var pair in src)
            {
                if (!dst.ContainsKey(pair.Key))
                {
                    Debug.Log(string.Format("can't find the key[{0}] in dst dictionary", pair.Key));
                    return false;
                }

                // Only src's value chooses the array branch; a null src value goes to
                // object.Equals, so it matches only a null dst value.
                if (src[pair.Key] != null && src[pair.Key].GetType().IsArray)
                {
                    // If dst's value isn't an array, ToObjectArray yields null and the array
                    // comparison returns false.
                    if (!ToObjectArray(src[pair.Key]).ContentEquals(ToObjectArray(dst[pair.Key])))
                    {
                        Debug.Log(string.Format("content of arryas with  key[{0}] are different", pair.Key));
                        return false;
                    }
                }
                else
                {
                    if (!object.Equals(src[pair.Key], dst[pair.Key]))
                    {
                        Debug.Log(string.Format("content for key[{0}] is different \n src: {1} \n dst: {2}", pair.Key, src[pair.Key], dst[pair.Key]));
                        return false;
                    }
                }
            }

            return true;
        }

        private static object[] ToObjectArray(object value)
        {
            // Reference-type arrays cast straight to object[] through array covariance and are
            // returned as they are; non-arrays give null.
            var objects = value as object[];
            var array = value as System.Array;
            if (objects != null || array == null)
            {
                return objects;
            }

            // Other arrays, e.g. int[], are copied into a new object[] with each value boxed;
            // multi-dimensional arrays are flattened in enumeration order.
            var result = new object[array.Length];
            int i = 0;
            foreach (var item in array)
            {
                result[i++] = item;
            }

            return result;
        }
    }
}
