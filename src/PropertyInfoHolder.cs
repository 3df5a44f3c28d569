using System;
using System.Reflection;

namespace RENBEMEX.OMS.Common
{

	/// <summary>
	/// PropertyInfoHolder consists of the property information and the custom attribute information to
	/// Fill the rows while it is intially bounded to datatables
	/// </summary>
	public class PropertyInfoHolder
	{

		private PropertyUsageAttribute m_CustomAtrributeInfo;
		private PropertyInfo m_PropertyInformation;

		/// <summary>
		/// Takes arguments as PropertyInfo and CustomAttribute Object
		/// </summary>
		public PropertyInfoHolder(PropertyUsageAttribute customAtrributeInfo,PropertyInfo propertyInformation)
		{
			this.m_CustomAtrributeInfo = customAtrributeInfo;
			m_PropertyInformation = propertyInformation;
		}


		/// <summary>
		/// The custom attribute which will be used in the dataTable for filling the row
		/// </summary>
		public PropertyUsageAttribute CustomAtrributeInfo
		{
			get
			{
				return m_CustomAtrributeInfo;
			}
		}

		/// <summary>
		/// The propertyinfo, which will be used while filling the columns with values.
		/// </summary>
		public PropertyInfo PropertyInformation
		{
			get
			{
				return m_PropertyInformation;
			}
		}
	}
}
