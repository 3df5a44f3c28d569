using System;
using System.Data;
namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Holds the datacolumn info , so that the items can be sorted by position
	/// </summary>
	public class ColumnInfoHolder : IComparable 
	{
		private DataColumn m_Column;
		/// <summary>
		/// -1 means no position has been assigned.
		/// </summary>
		private int m_Position=-1;

		
		/// <summary>
		/// Constructor which has 2 parameters Datacolumn and the posiotion
		/// </summary>
		public ColumnInfoHolder(DataColumn col,int pos)
		{
			m_Column = col;
			m_Position = pos;

		}

		/// <summary>
		/// The columninfoholder column
		/// </summary>
		public DataColumn Column
		{
			get
			{
				return m_Column;
			}
		}

		#region IComparable Members
		/// <summary>
		/// Method which uses the position item
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null || !(obj is ColumnInfoHolder))
			{
				throw new InvalidCastException("object is not a ColumnInfoHolder !");
			}

			ColumnInfoHolder y = (ColumnInfoHolder)obj;
			
			if (this.m_Position == y.m_Position) 
			{
				return 0;
			}
			if (this.Position < y.Position)
			{
				return -1;
			}
			return 1;
		}

		#endregion

		/// <summary>
		/// The posiotion property
		/// </summary>
		public int Position
		{
			get
			{
				return m_Position;
			}
			set
			{
				m_Position=value;
			}
		}
		
	}
}
