using System;
using System.Reflection;
using System.Collections;

namespace RENBEMEX.OMS.Common
{
    public class ObjectMembersInfoProvider
    {
        public ArrayList FetchMembers(object o, string name)
        {
            // Locks the provider instance, so calls through the shared static object run one at a
            // time.
            lock (this)
            {
                ArrayList nameValuePairs = new ArrayList();

                // The name argument is not used; top-level values are labelled with their type
                // name.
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

            // Every value type, including enums and structs, is printed through ToString rather
            // than walked field by field.
            if (type == typeof(string) || type.IsPrimitive || type.IsValueType || type == typeof(System.Byte[]))
            {
                if (name == null)
                {
                    name = type.Name;
                }

                list.Add(new NameValuePair(name, o.ToString()));
                return;
            }

            // Collections are flattened, and their elements lose any member name, taking their
            // type name instead.
            bool isCollection = o is System.Collections.IEnumerable;

            if (isCollection)
            {
                System.Collections.IEnumerable enumObj = o as System.Collections.IEnumerable;

                foreach (object subobj in enumObj)
                {
                    AddNameValuePairs(list, subobj, null);
                }

                return;
            }

            // Only public instance members are walked; indexed properties are skipped below, and a
            // property getter that throws stops the walk.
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
                    if (fieldPropertyIndices.Length == 0)
                    {
                        AddNameValuePairs(list, propertyInfo.GetValue(o, null), propertyInfo.Name);
                    }
                }
            }
        }

        public void DeepCopy(object from, object to)
        {
        }

        public static ObjectMembersInfoProvider ObjectMembersInfoProviderObj = new ObjectMembersInfoProvider();
    }
}
