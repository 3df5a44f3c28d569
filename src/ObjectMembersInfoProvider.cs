/*
 * Flattens an object graph into NameValuePair entries by reflection. FetchMembers takes the
 * instance lock, clears the m_Walking path stack and starts the recursive AddNameValuePairs from
 * the root with no name. Strings, value types and byte arrays become leaf pairs. Collections
 * recurse into each element, and other objects recurse into their public instance fields and their
 * properties that take no index. m_Walking is shared by every walk on an instance, including the
 * static shared instance, so calls must not overlap.
 */
using System;
using System.Reflection;
using System.Collections;

namespace RENBEMEX.OMS.Common
{
    public class ObjectMembersInfoProvider
    {
        public ArrayList FetchMembers(object o, string name)
        {
            // The lock serializes walks because they all reuse m_Walking.
            lock (this)
            {
                ArrayList nameValuePairs = new ArrayList();
                m_Walking.Clear();

                AddNameValuePairs(nameValuePairs, o, null);

                return nameValuePairs;
            }
        }

        private void AddNameValuePairs(ArrayList list, object o, string name)
        {
            if (o == null || o.GetType() == typeof(System.DBNull))
            {
                return;
            }

            Type type = o.GetType();

            // The byte[] test comes before the IEnumerable test, so a byte array yields one pair
            // holding its ToString text instead of one pair per byte.
            if (type == typeof(string) || type.IsPrimitive || type.IsValueType || type == typeof(System.Byte[]))
            {
                if (name == null)
                {
                    // Unnamed leaves, such as the root or collection elements, take their type
                    // name: an int element 5 yields ("Int32", "5").
                    name = type.Name;
                }

                list.Add(new NameValuePair(name, o.ToString()));
                return;
            }

            // An object already being walked further up, such as a child's parent, is not walked
            // again.
            foreach (object walking in m_Walking)
            {
                if (Object.ReferenceEquals(walking, o))
                    return;
            }
            m_Walking.Add(o);

            bool isCollection = o is System.Collections.IEnumerable;

            if (isCollection)
            {
                System.Collections.IEnumerable enumObj = o as System.Collections.IEnumerable;

                foreach (object subobj in enumObj)
                {
                    AddNameValuePairs(list, subobj, null);
                }

                // This collection is popped before returning, so the stack holds only the current
                // path. The same object reached again through a sibling is walked again; only a
                // cycle back to an ancestor is cut.
                m_Walking.RemoveAt(m_Walking.Count - 1);
                return;
            }

            // GetMembers returns members in no guaranteed order, so the order of the output pairs
            // is not fixed.
            MemberInfo[] fieldPropertyCollection = type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);

            foreach (MemberInfo fieldProperty in fieldPropertyCollection)
            {
                if (fieldProperty.MemberType == MemberTypes.Field)
                {
                    FieldInfo fieldInfo = (FieldInfo)fieldProperty;
                    AddNameValuePairs(list, fieldInfo.GetValue(o), fieldInfo.Name);
                }
                else if (fieldProperty.MemberType == MemberTypes.Property)
                {
                    PropertyInfo propertyInfo = (PropertyInfo)fieldProperty;
                    ParameterInfo[] fieldPropertyIndices = propertyInfo.GetIndexParameters();
                    // Indexers need arguments to read, so they are skipped.
                    if (fieldPropertyIndices.Length == 0)
                    {
                        // Each property getter runs here, and any exception it throws passes out
                        // through FetchMembers.
                        AddNameValuePairs(list, propertyInfo.GetValue(o, null), propertyInfo.Name);
                    }
                }
            }
            m_Walking.RemoveAt(m_Walking.Count - 1);
        }

        public void DeepCopy(object from, object to)
        {
        }

        public static ObjectMembersInfoProvider ObjectMembersInfoProviderObj = new ObjectMembersInfoProvider();

        /// <summary>
        /// The objects on the path from the top-level value to the one being walked.
        /// </summary>
        private ArrayList m_Walking = new ArrayList();
    }
}
