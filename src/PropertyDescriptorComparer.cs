/*
 * Sorts PropertyDescriptor objects in ascending order of the Position in the
 * PropertyUsageAttribute each one carries, and serves as the comparer for sorting a
 * PropertyDescriptorCollection.
 */
using System.Collections;
using System.ComponentModel;
namespace RENBEMEX.OMS.Common
{
    public class PropertyDescriptorComparer : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            PropertyDescriptor pdX = x as PropertyDescriptor;
            PropertyDescriptor pdY = y as PropertyDescriptor;

            PropertyUsageAttribute puX = null;
            PropertyUsageAttribute puY = null;

            // If a descriptor carries more than one PropertyUsageAttribute, the last one found is
            // used.
            for(int i = 0; i < pdX.Attributes.Count; i++)
            {
                if (pdX.Attributes[i] is PropertyUsageAttribute)
                {
                    puX = pdX.Attributes[i] as PropertyUsageAttribute;
                }
            }
            for (int i = 0; i < pdY.Attributes.Count; i++)
            {
                if (pdY.Attributes[i] is PropertyUsageAttribute)
                {
                    puY = pdY.Attributes[i] as PropertyUsageAttribute;
                }
            }

            // Both descriptors must carry the attribute; if either one lacks it, this line throws
            // NullReferenceException.
            return puX.Position.CompareTo(puY.Position);
        }

        #endregion
    }
}
