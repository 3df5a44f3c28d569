/*
 * A Hashtable with an Items property that copies the current values into a new array sized to
 * Count.
 */
using System;
using System.Collections;

namespace RENBEMEX.OMS.Common
{
    public class CustomHashTable : Hashtable
    {
        #region Properties
        public object[] Items
        {
            get
            {
                object[] objects = new object[this.Count];

                // Values are copied in the table's enumeration order, not in insertion order.
                this.Values.CopyTo(objects, 0);

                return objects;
            }
        }
        #endregion

        #region Constructors
        public CustomHashTable() : base() { }
        #endregion
    }
}
