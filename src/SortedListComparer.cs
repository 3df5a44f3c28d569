/*
 * Compares two objects through x's own IComparable.CompareTo, so x must be non-null and both
 * objects must implement IComparable, otherwise the casts throw.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace RENBEMEX.OMS.Common
{
    public class SortedListComparer : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            IComparable xItem = (IComparable)x;
            IComparable yItem = (IComparable)y;
            return xItem.CompareTo(yItem);
        }

        #endregion
    }
}
