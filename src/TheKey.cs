/*
 * Wraps a key of any type in a descriptor whose equality and hash code are those of the wrapped
 * key, so the descriptor can stand in for the key in hashed collections. Implicit conversions turn
 * a T into a descriptor and a descriptor into its key's string.
 */
using System;

namespace RENBEMEX.OMS.Common
{
    [Serializable()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1, Size=1)] 
    public abstract class TheKey
    {
        /// <summary>
        /// UniqueDescriptor&lt;T&gt; implements this by returning the key's hash code, boxed.
        /// </summary>
        public abstract object GetUniqueID();
    }

    [Serializable()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)] 
    public class UniqueDescriptor<T> : TheKey
    {
        private T m_Key;

        public T Key
        {
            get
            {
                return m_Key;
            }
        }

        public UniqueDescriptor(T key)
        {
            // Rejects a null key; for a value type T this check never fires.
            if (key == null)
            {
                throw new Exception("Invalid Arguments");
            }

            m_Key = key;
        }

        public override int GetHashCode()
        {
            return m_Key.GetHashCode();
        }


        /// <summary>
        /// Equality compares the wrapped key against a raw T or against another UniqueDescriptor's key.
        /// </summary>
        public override bool Equals(object obj)
        {
            // After unwrapping, obj must be a T; any other type, including a descriptor of another
            // T, returns false.
            if (obj is UniqueDescriptor<T>)
            {
                obj = ((UniqueDescriptor<T>)obj).m_Key;
            }

            if (obj == null || !(obj is T))
            {
                return false;
            }

            return m_Key.Equals(obj);
        }

        public override object GetUniqueID()
        {
            return GetHashCode();
        }

        public override string ToString()
        {
            return m_Key.ToString();
        }

        /// <summary>
        /// A null T throws through the constructor.
        /// </summary>
        public static implicit operator UniqueDescriptor<T>(T key)
        {
            return new UniqueDescriptor<T>(key);
        }

        /// <summary>
        /// A null descriptor converts to an empty string rather than throwing.
        /// </summary>
        public static implicit operator string(UniqueDescriptor<T> uniqueDescriptor)
        {
            if (uniqueDescriptor == null)
            {
                return String.Empty;
            }

            return uniqueDescriptor.ToString();
        }

        public static UniqueDescriptor<T> New(T key)
        {
            return new UniqueDescriptor<T>(key);
        }
    }    
}
