using System;
using System.Xml.Serialization;
using System.Data;
using System.Collections;
using System.Reflection;

namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// The DataTableManupilator class an be used for doing Basic operations like
	/// add rows to tables, remove rows, add columns, Fetch rows , Initialize colms and Fill DataRows
	/// </summary>
	public class DataTableManupilator
	{
        /// <summary>
        /// Key under which each generated column keeps the dotted member path used by FillDataRow.
        /// </summary>
        private static string PROPERTY_PATH = "PropertyPath";

		/// <summary>
		/// Summary description for DataTableManupilator.
		/// </summary>
		public DataTableManupilator(){}
		

		/// <summary>
		/// Add Row to the DataTable
		/// </summary>
		public static void  AddRow(DataRow dataRow,DataTable datatable)
		{
			lock(datatable)
			{
				datatable.Rows.Add(dataRow);
			}
		}

		/// <summary>
		/// Adding rows to datatable
		/// </summary>
		/// <param name="dataRows">Array of DataRows</param>
		public static void AddRows(DataRow[] dataRows,DataTable datatable)
		{

			// The lock is taken once per row, so other threads can add rows in between and the
			// batch is not added as one step.
			foreach(DataRow row in dataRows)
			{
				lock(datatable)
				{
					datatable.Rows.Add(row);
				}
			}
		}

		/// <summary>
		/// Add column to the datatable
		/// </summary>
		public static void AddColumn(string column,DataTable datatable)
		{
			lock(datatable)
			{
				datatable.Columns.Add(column);
			}
		}
		/// <summary>
		/// Add column to the datatable
		/// </summary>
		public static void AddColumn(DataColumn column,DataTable datatable)
		{
			lock(datatable)
			{
				datatable.Columns.Add(column);
			}
		}
		/// <summary>
		/// Add columns to datatable
		/// </summary>
		public static void AddColumns(string[] columns,DataTable datatable)
		{
			lock(datatable)
			{

				foreach(string column in columns)
				{
					datatable.Columns.Add(column);
				}
			} 
		}
		/// <summary>
		/// Add columns to datatable
		/// </summary>
		public static void AddColumns(DataColumn[] columns,DataTable datatable)
		{
			lock(datatable)
			{

				foreach(DataColumn column in columns)
				{
					datatable.Columns.Add(column);
				}
			} 
		}

		/// <summary>
		/// Remove  Row from the datatable
		/// </summary>
		public static void RemoveRow(DataRow dataRow,DataTable datatable)
		{
			lock(datatable)
			{
				datatable.Rows.Remove(dataRow);
			}
		}


		/// <summary>
		/// Fetch the rows from DataRow, based on the name-value pair will return the data row
		/// If not found returns null
		/// </summary>
		public static  DataRow  FetchDataRow(DataTable datatable, NameValuePair filter)
		{
			NameValuePair[] filters = new NameValuePair[] {filter};
			
			return FetchDataRow(datatable,filters);

		}

		/// <summary>
		/// Fetch the rows from the Datarow, based on filters passed using the Name Value pairs.
		/// Returns null if not found
		/// </summary>
		public static DataRow FetchDataRow(DataTable datatable,NameValuePair[] filters)
		{

			lock(datatable)
			{
				foreach(DataRow OrdRow in datatable.Rows)
				{
					// One MultiBoolean per row collects the outcome of every filter for that row.
					MultiBoolean b = new MultiBoolean(filters.Length);

					foreach(NameValuePair nvp in filters)
					{
						// The stored value is compared with Equals, so the types must match: an
						// int 5 is not equal to a long 5. A missing column name throws.
						if(OrdRow[nvp.Name].Equals(nvp.Value))
						{
							b.Set(true);
						}
						else
						{
							b.Set(false);
						}
					}

					if(b.IsAllTrue)
					{
						return OrdRow;
					}
				}

			}
			return null;
		}

		/// <summary>
		/// Takes arguments as Datatable and the object type and initializes the properties in the object as Datacolumn in the datatable. 
		/// The items in the collection will be sorted based on the position property
		/// </summary>
		/// <param name="datatable"></param>
		/// <param name="o"></param>
		public static void InitializeDataColumns(System.Data.DataTable datatable,Type o)
		{
			// collection used to hold the columninfoholders
			ArrayList Columns = new ArrayList();

			// Call a recursive method which adds the properties to the collection
			GetMembersToDisplay(o,Columns,new ArrayList());

			// Sorts by Position through ColumnInfoHolder.CompareTo. Equal positions may come out
			// in any order, because ArrayList.Sort is not stable.
			Columns.Sort();
			 
			//now add the columninfo holders to the datacolumn.
			foreach(ColumnInfoHolder col in Columns)
			{
				AddColumn(col.Column,datatable);
			}

		}


		/// <summary>
		/// Walks the public properties of type o. stringArr holds the property path down to the
		/// current level and is used as a stack: each name is pushed before its property is handled
		/// and popped afterwards, which gives paths such as "Order.Price".
		/// </summary>
		public static void GetMembersToDisplay(Type o,ArrayList list,ArrayList stringArr)
		{

			// Get the properties of the object	
			PropertyInfo[] pInfos = o.GetProperties();
			
			// Get the max column count
			int index = list.Count;
			
			foreach(PropertyInfo pInfo in pInfos)
			{
			stringArr.Add(pInfo.Name);
			
			
			// Gets all the custom attributes for each property by type of PropertyUsageAttribute 
			object[] attribs = pInfo.GetCustomAttributes(typeof(PropertyUsageAttribute),false) ;
			
			// If the attribute is not null 
			if((attribs.Length != 0) &&( attribs != null))
			{

				//Gets the reference to the custom attribte
				PropertyUsageAttribute attrib = (PropertyUsageAttribute) attribs[0];

				Type propType = pInfo.PropertyType;

				// Nested properties are expanded into the columns of their own type, with this
				// property's name kept on the path.
				if(attrib.IsNested)
				{

					GetMembersToDisplay(propType,list,stringArr);
					index = list.Count;
				}
				else if(!attrib.IgnoreStatus)
				{
									
					string text = attrib.FetchTextToDisplay(pInfo);
					int position = attrib.Position;

					DataColumn col = new DataColumn();

                    if (attrib.Hidden)
                    {
                        col.ColumnMapping = MappingType.Hidden;
                    }
                    
                    col.Caption = text;
					// The display text becomes the column name, so two properties with the same
					// text make AddColumn throw later.
					col.ColumnName = text;
					col.DataType = pInfo.PropertyType;
					
					string [] arr = new string[stringArr.Count];
					stringArr.CopyTo(arr);

					string fieldPath = String.Join(".",arr);

					col.ExtendedProperties.Add(PROPERTY_PATH,fieldPath);

					ColumnInfoHolder colInfoHolder = new ColumnInfoHolder(col,index);

					// An explicit attribute position replaces the discovery order. It can collide
					// with an automatic index, and then the order is not defined.
					if(position != -1)
					{
						colInfoHolder.Position = position;
					}

					list.Add(colInfoHolder);

					index++;
				}

				}
				else
				{
						DataColumn col = new DataColumn();
						
						
						col.Caption = pInfo.Name;
						col.ColumnName = pInfo.Name;
						col.DataType = pInfo.PropertyType;

						string [] arr = new string[stringArr.Count];
						stringArr.CopyTo(arr);
						string fieldPath = String.Join(".",arr);
						
						
						
						col.ExtendedProperties.Add(PROPERTY_PATH,fieldPath);

						ColumnInfoHolder colInfoHolder = new ColumnInfoHolder(col,index);
						
						list.Add(colInfoHolder);

					   index++;

			}

			// Removes the last occurrence so that an ancestor with the same name deeper in the
			// path stays in place.
			stringArr.RemoveAt(stringArr.LastIndexOf(pInfo.Name));

			}

		}
		

		/// <summary>
		/// Fills only the columns that carry a property path. A null value leaves the current cell
		/// unchanged. The type argument is not used.
		/// </summary>
		public static void FillDataRow(object o, DataRow dataRow,Type type)
		{
            if (o == null || dataRow == null)
                return;
			//iterate the datacolumns
			lock(dataRow.Table)
			{
				foreach(DataColumn dCol in dataRow.Table.Columns)
				{
					// fetch the reflection info
					object objInfo = dCol.ExtendedProperties[PROPERTY_PATH];

					if(objInfo != null)
					{

						object value = GetValue(objInfo.ToString(),o);
						if(value != null)
						{
							dataRow[dCol.ColumnName] = value;
						}
					}
				}
            }
		}

		/// <summary>
		/// Follows a dotted path of public properties or fields from infoVal, for example
		/// "Order.Price" reads infoVal.Order.Price. A null part along the path gives null. An unknown
		/// name is skipped and leaves the current value unchanged.
		/// </summary>
		public static object GetValue(string FieldInfo,object infoVal)
		{
			Type type = null;
			MemberInfo[] memInfo = null;
			PropertyInfo propInfo = null;
			FieldInfo fieldInfo = null;
			string[] arr = FieldInfo.Split('.');

			for(int i=0;i<arr.Length;i ++)
			{
				if(infoVal == null)
					return null;
				type = infoVal.GetType();
				memInfo = type.GetMember(arr[i].ToString());

				for(int j=0;j<memInfo.Length;j++)
				{
					if(memInfo[j].Name == arr[i].ToString())
					{
						if(memInfo[j].MemberType == MemberTypes.Property)
						{
							propInfo = type.GetProperty(arr[i].ToString());
							infoVal = propInfo.GetValue(infoVal,null);
						}
						else if(memInfo[j].MemberType == MemberTypes.Field)
						{
							fieldInfo = type.GetField(arr[i].ToString());
							infoVal = fieldInfo.GetValue(infoVal);
						}
					}
				}
			}
			

			return infoVal;
			
		}
	}
}
