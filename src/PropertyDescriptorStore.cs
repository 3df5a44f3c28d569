/*
 * Caches, for each type, its properties filtered by PropertyUsageAttribute(false) and sorted by
 * the attribute's Position, so the TypeDescriptor lookup and sort run only once per type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RENBEMEX.OMS.Common
{
    public static class PropertyDescriptorStore
    {
        public static PropertyDescriptorCollection GetPropertyDescriptor(System.Type type)
        {
            PropertyDescriptorCollection propertyDescriptorCollection = null;
            if (!m_PropertyDescriptorStore.TryGetValue(type, out propertyDescriptorCollection))
            {
                // The sort uses PropertyDescriptorComparer, so every property returned by the
                // filter must carry a PropertyUsageAttribute.
                propertyDescriptorCollection = TypeDescriptor.GetProperties(type, new Attribute[] { new PropertyUsageAttribute(false) }).Sort(new PropertyDescriptorComparer());
                m_PropertyDescriptorStore.Add(type, propertyDescriptorCollection);
            }
            // On a cache hit and on a fresh insert alike, the result is read back from the
            // dictionary.
            return m_PropertyDescriptorStore[type];
        }

        private static IDictionary<System.Type, PropertyDescriptorCollection> m_PropertyDescriptorStore = new Dictionary<System.Type, PropertyDescriptorCollection>();
    }
}
