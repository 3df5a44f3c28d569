/*
 * Tracks a fixed number of boolean conditions, and IsAllTrue reports whether every one is set. A
 * condition can be set by index, by a name first registered with SetItemName, or in order with
 * Set(bool), which fills slot 0, then 1, and so on.
 */
using System.Collections.Specialized;
namespace RENBEMEX.OMS.Common
{
    public class MultiBoolean
    {
        private int m_CurrentIndex = 0;
        private ListDictionary m_Names = new ListDictionary();
        private bool[] m_Conditions;
        private int count = 0;
        public MultiBoolean(int count)
        {
            m_Conditions = new bool[count];
        }
        public void Set(int index, bool value)
        {
            m_Conditions[index] = value;
        }
        public void Set(string name, bool value)
        {
            // A name that was never registered gives null here, and unboxing null throws
            // NullReferenceException.
            int index = (int)m_Names[name];
            m_Conditions[index] = value;
        }
        public bool Get(int index)
        {
            return m_Conditions[index];
        }
        /// <summary>
        /// Names get consecutive indexes from 0, separate from the Set(bool) cursor. Registering
        /// the same name twice points it at the new index, and an index of count or more makes the
        /// later Set throw IndexOutOfRangeException.
        /// </summary>
        public int SetItemName(string name)
        {
            int index = count;
            m_Names[name] = index;
            count++;
            return index;
        }
        /// <summary>
        /// The cursor only moves forward, so calling this more than Count times throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void Set(bool value)
        {
            m_Conditions[m_CurrentIndex] = value;
            m_CurrentIndex++;
        }
        /// <summary>
        /// With a count of 0 there is nothing to check, and the result is true.
        /// </summary>
        public bool IsAllTrue
        {
            get
            {
                foreach (bool condition in m_Conditions)
                {
                    if (!condition)
                        return false;
                }
                return true;
            }
        }
        public int Count
        {
            get
            {
                return m_Conditions.Length;
            }
        }
    }
}
