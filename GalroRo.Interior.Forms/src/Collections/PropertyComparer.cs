/*
 * Sorts objects by one named property through reflection. The constructor resolves the property's
 * getter and, if the property type has a public CompareTo(object), that method too. Compare reads
 * the property from both objects and compares them with CompareTo, or else compares their ToString
 * text ignoring case. It then negates the result when inversion was requested, giving descending
 * order.
 */
using System;
using System.Collections;
using System.Reflection;

namespace GalroRo.Interior.Forms.Collections
{
    public class PropertyComparer : IComparer
    {
        private MethodInfo miGetValue = null;
        private MethodInfo miCompareValue = null;
        private bool bInvert = false;

        public PropertyComparer(Type typeObject, string strProperty)
        {
            PropertyInfo piPropertyInfo = typeObject.GetProperty(strProperty);

            if (piPropertyInfo == null)
                throw new ArgumentException("The compare property is unknown.", strProperty);

            Type[] atypParameters = new Type[1] { typeof(object) };

            miGetValue = piPropertyInfo.GetGetMethod();
            // GetMethod with a single object parameter matches only a CompareTo(object) overload,
            // as declared by IComparable; property types without one leave this null.
            miCompareValue = piPropertyInfo.PropertyType.GetMethod("CompareTo", atypParameters);
        }

        public PropertyComparer(Type typeObject, string strProperty, bool bInvert)
            : this(typeObject, strProperty)
        {
            this.bInvert = bInvert;
        }

        public int Compare(object objX, object objY)
        {
            int nRetVal;

            object objXValue = miGetValue.Invoke(objX, null);
            object objYValue = miGetValue.Invoke(objY, null);

            if (miCompareValue != null)
            {
                object[] aobjParameters = new object[1] { objYValue };
                nRetVal = (int)miCompareValue.Invoke(objXValue, aobjParameters);
            }
            else
                nRetVal = string.Compare(objXValue.ToString(), objYValue.ToString(), true);

            return CheckInvert(nRetVal);
        }

        private int CheckInvert(int nCompValue)
        {
            // Negating flips the order, e.g. a CompareTo result of -1 (X before Y) becomes 1.
            return bInvert ? (nCompValue * -1) : (nCompValue);
        }
    }
}
