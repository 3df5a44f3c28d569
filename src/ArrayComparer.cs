/*
 * Computes a two-way difference between two arrays. Items of the current array that are absent
 * from the new one become Remove entries first, and items of the new array that are absent from
 * the current one then become Add entries, each wrapped in an ArrayDiffItem.
 */
using System;
using System.Collections;


namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Compares two arrays and reports removed and added items.
	/// </summary>
	public class ArrayComparer
	{
		public ArrayDiffItem[] CompareArray(System.Array currentarray,System.Array newarray)
		{
			ArrayList result = new ArrayList();

			// Each item is searched for across the whole other array, and duplicates are reported
			// one by one: two copies of x missing from newarray yield two Remove entries.
			foreach(Object item in currentarray)
			{
				if(!ItemExists(item,newarray))
				{
					ArrayDiffItem diItem = new ArrayDiffItem(DiffType.Remove,item);
					result.Add(diItem);
				}
			}

			// check new Added Items
			foreach(Object item in newarray)
			{
				if(!ItemExists(item,currentarray))
				{
					ArrayDiffItem diItem = new ArrayDiffItem(DiffType.Add,item);
					result.Add(diItem);
				}
			}

			return (ArrayDiffItem[])result.ToArray(typeof(ArrayDiffItem));
		}


		private bool ItemExists(Object o,System.Array array)
		{
			// if null
			if(array == null)
				return false;


			foreach(Object item in array)
			{
				// Elements are compared with Equals; a null element matches only null.
				if(Object.Equals(item, o))
					return true;
			}
			return false;
		}
	}
	public class ArrayDiffItem
	{
		
		private DiffType m_Type;
		private Object m_Item;

		public DiffType Type
		{
			get
			{
				return m_Type;
			}
			set
			{
				m_Type = value;
			}
		}

		public object Item
		{
			get
			{
				return m_Item;
			}
			set
			{
				m_Item = value;
			}
		}


		public ArrayDiffItem(DiffType type,Object o)
		{
			m_Type = type;
			m_Item = o;
		}

		public override string ToString()
		{
			return m_Type.ToString() + " " + m_Item.ToString();
		}
	}
}
