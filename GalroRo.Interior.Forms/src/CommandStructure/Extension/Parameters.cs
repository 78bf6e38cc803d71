using System;
using System.Security.Authentication;

namespace GalroRo.Interior.Forms.CommandStructure.Extension
{
    public static class Parameters
    {
        /// <summary>
        /// Determines if the array has a value at the given index.  The value must not be null.
        /// </summary>
        /// <param name="arrParams">Array of values.</param>
        /// <param name="intIndex">Index to check.</param>
        /// <returns>True if array at given index contains a non null value.</returns>
        public static bool HaveParameterAt(this Array arrParams, int intIndex)
        {
            if (arrParams == null) return false;
            // A negative intIndex is not rejected here, and GetValue throws for it. Only
            // single-dimension arrays are handled.
            if (arrParams.Length <= intIndex) return false;
            if (arrParams.GetValue(intIndex) == null) return false;
            return true;
        }

        /// <summary>
        /// Determines if the array has a value at the given index.  The value must not be null.
        /// </summary>
        /// <param name="arrParams">Array of values.</param>
        /// <param name="intIndex">Index to check.</param>
        /// <param name="typRequired">Required Type.</param>
        /// <returns>True if array at given index contains a non null value.</returns>
        public static bool HaveParameterAt(this Array arrParams, int intIndex, Type typRequired)
        {
            if (arrParams == null) return false;
            if (arrParams.Length <= intIndex) return false;
            Object objValue = arrParams.GetValue(intIndex);
            if (objValue == null) return false;
            // Requires an exact type match. A value of a derived type, or one that implements
            // typRequired, returns false.
            return (arrParams.GetValue(intIndex).GetType() == typRequired);
        }

        /// <summary>
        /// Gets the value from the given parameter array at a given index.  If the value is
        /// not of type T, or the array doesn't contain a value at the given index, a
        /// default value is returned.
        /// </summary>
        /// <typeparam name="T">The given type.</typeparam>
        /// <param name="arrParams">Array of parameters.</param>
        /// <param name="intIndex">Index to get.</param>
        /// <param name="tDefault">Default value to return.</param>
        /// <returns>Either a value within the array that is of type T or a provided
        /// default value.</returns>
        public static T GetParameterAt<T>(this Array arrParams, int intIndex, T tDefault)
        {
            if (arrParams == null) return tDefault;
            if (arrParams.Length <= intIndex) return tDefault;
            Object objValue = arrParams.GetValue(intIndex);
            if (objValue == null) return tDefault;
            // Exact type check. A boxed int does not match T = long, a derived object does not
            // match its base T, and a boxed int never matches T = int?, since its type is int.
            if (objValue.GetType() != typeof(T)) return tDefault;

            return (T)objValue;
        }
    }
}
