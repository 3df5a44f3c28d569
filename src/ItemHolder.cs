using System;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Class to hold an item along with its comparara object.
    /// </summary>
    public class ItemHolder : IComparable
    {
        private object m_Item;
        private IComparable m_ComparerObject;

        /// <summary>
        /// Property to get Item.
        /// </summary>
        public object Item
        {
            get
            {
                return this.m_Item;
            }
        }

        /// <summary>
        /// Property to get Comparer Object.
        /// </summary>
        public IComparable ComparerObject
        {
            get
            {
                return this.m_ComparerObject;
            }
        }

        //Empty Construcor.
        internal ItemHolder()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="comparerObject">Comparer Object.</param>
        internal ItemHolder(object item, System.IComparable comparerObject)
        {
            this.m_Item = item;
            this.m_ComparerObject = comparerObject;
        }

        #region IComparable Members
        /// <summary>
        /// Compares with Item Holder Components comparable attribute.
        /// </summary>
        /// <param name="obj">object of type ItemHolder.</param>
        /// <returns>int</returns>
        public int CompareTo(object obj)
        {
            // Null or a non-ItemHolder argument throws InvalidCastException rather than returning
            // an ordering.
            if (obj == null || !(obj is ItemHolder))
            {
                throw new System.InvalidCastException("object is not a ItemHolder/Null.");
            }

            ItemHolder itemHolder = (ItemHolder)obj;

            // The comparison rests on the comparer objects alone; a holder built with the empty
            // constructor has a null comparer and throws NullReferenceException here.
            return this.ComparerObject.CompareTo(itemHolder.ComparerObject);
        }

        #endregion
    }
}
