/*
 * Pairs a key with a cached item for the quick list, with equality and hash code taken from the
 * key alone.
 */
using System;

namespace RENBEMEX.OMS.Common {
    [Serializable]
    internal class QuickItemHolder : IDisposable {
        #region Property
        public object Key;
        public object Item;
        #endregion

        public QuickItemHolder(object key, object item) {
            this.Key = key;
            this.Item = item;
        }

        public static QuickItemHolder New(object key, object item) {
            return (new QuickItemHolder(key, item));
        }

        public void Dispose() {
            this.Key = null;
            this.Item = null;
        }

        /// <summary>
        /// Compares Key with obj itself, so callers pass the raw key rather than another holder.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            return this.Key.Equals(obj);
        }

        public override int GetHashCode() {
            return this.Key.GetHashCode();
        }
    }
}
