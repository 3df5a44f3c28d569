/*
 * Holds name, value and attribute strings in a class that can be serialized or marshalled as a
 * packed sequential layout of three fixed inline strings.
 */
using System;
using System.Runtime.InteropServices;
namespace RENBEMEX.OMS.PSC.RemoteAppFramework
{
	[Serializable()]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public class PerformanceUnit
	{
		#region Members
		/// <summary>
		/// ByValTStr with SizeConst 25 marshals each string into a fixed inline buffer, and Pack=1
		/// removes padding between fields.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=25)]
		private String		m_Name;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=25)]
		private String		m_Value;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=25)]
		private String		m_Attribute = "";
		#endregion

		#region Properties

		public String Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				// ToUpper is applied to the incoming value, so "cpu" is stored as "CPU".
				m_Name = value.ToUpper();
			}
		}

		public String Value
		{
			get
			{
				return m_Value;

			}
			set
			{
				m_Value = value;
			}
		}
		public String Attribute
		{
			get
			{
				return m_Attribute;

			}
			set
			{
				m_Attribute = value;
			}
		}
		#endregion

		#region constructor

		public PerformanceUnit( string name, string value)
			: this (name, value,"")
		{
		}

	
		public PerformanceUnit( string name, string value, string attribute)
		{
			Name = name;
			Value = value;
			Attribute = attribute;
		}

		#endregion

	}
}
