using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;


namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Reads a file of back-to-back fixed-size records of a single marshalled type.
    /// FileMode.OpenOrCreate together with FileAccess.Read throws when the file does not exist.
    /// </summary>
    public sealed class BinaryFileReader : IFileReader, IDisposable
    {
        private Type m_DataType;
        private int m_TypeObjectSize;

        private string m_FileName = String.Empty;
        private FileStream m_FileStream;
        private BinaryReader m_Reader;
        private bool IsDisposed;


        public BinaryFileReader(string fileName, Type type)
        {
            m_FileName = fileName;
            
            m_DataType = type;
            m_TypeObjectSize = Marshal.SizeOf(type);
            
            m_FileStream = new FileStream(m_FileName, FileMode.OpenOrCreate, FileAccess.Read);
            m_Reader = new BinaryReader(m_FileStream);
        }


        #region Data Conversion Methods
        /// <summary>
        /// byteArray is always exactly m_TypeObjectSize long here, which matches the marshalled
        /// size.
        /// </summary>
        private object BytesToObject(byte[] byteArray, Type type)
        {
            object obj = Activator.CreateInstance(type, true);
            int size = Marshal.SizeOf(obj);
            IntPtr ptr = Marshal.AllocCoTaskMem(size);
            Marshal.Copy(byteArray, 0, ptr, byteArray.Length);
            obj = Marshal.PtrToStructure(ptr, type);
            Marshal.FreeCoTaskMem(ptr);
            return obj;
        }
        #endregion


        /// <summary>
        /// Rereads the whole file from the start on every call. The result array has the record
        /// type as its element type for a class; a struct record comes back boxed in an object[].
        /// </summary>
        object[] IFileReader.Read()
        {
			try
			{
				ArrayList itemList = new ArrayList();

				int totalByteCount = 0;

                m_Reader.BaseStream.Position = 0;

				while (true)
				{
					byte[] byteArray = new byte[m_TypeObjectSize];

					// A short read at the end of the file is a partial record, and it ends the read.
					int bytesRead = m_Reader.Read(byteArray, 0, m_TypeObjectSize);
                    
					if (bytesRead < m_TypeObjectSize) break;

					totalByteCount += bytesRead;

					object o;
					o = BytesToObject(byteArray, m_DataType);
					itemList.Add(o);
				}
                object[] list;
                list = m_DataType.IsValueType ? new object[itemList.Count] : (object[])Array.CreateInstance(m_DataType, itemList.Count);
				itemList.CopyTo(list);
				return list;
			}
			catch(Exception ex)
			{
				throw ex;
			}
        }

        void IFileReader.Close()
        {
			try
			{
			    // Clearing both fields lets repeated Close calls do nothing.
			    if (m_Reader != null)
			    {
			        m_Reader.Close();
			        m_Reader = null;

					m_FileStream.Close();
					m_FileStream = null;
			    }
			}
			catch(Exception ex)
			{
				throw ex;
			}
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                ((IFileReader)this).Close();
                
                IsDisposed = true;
            }
        }
    }
}
