/*
 * Appends fixed-size binary records to a file. The constructor creates the folder if needed, opens
 * the file for writing and moves to its end. Each Write marshals one object to bytes, writes them
 * and flushes. Close and Dispose release the writer and the stream.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace RENBEMEX.OMS.Common
{
    public sealed class BinaryFileWriter : IFileWriter, IDisposable
    {
        private string m_FileName = String.Empty;
        private FileStream m_FileStream;
        private BinaryWriter m_Writer;
        private long m_Position;
        private bool IsDisposed;


        public BinaryFileWriter(string fileName)
        {
            m_FileName = fileName;
            
            // The folder comes from the full path, so a bare file name is written in the current
            // folder.
            if(!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(m_FileName)))){
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_FileName)));
            }
            m_FileStream = new FileStream(m_FileName, FileMode.OpenOrCreate, FileAccess.Write);
            m_Writer = new BinaryWriter(m_FileStream);
            // Seeking to the end makes each open append; OpenOrCreate alone starts at offset zero
            // and would write over existing records.
            m_Writer.BaseStream.Seek(0, SeekOrigin.End);
        }

        #region Data Conversion Methods

        /// <summary>
        /// A record is Marshal.SizeOf bytes of the object's type, so records of one type share one
        /// length and a reader can step through them in fixed blocks.
        /// </summary>
        private byte[] ObjectToBytes(object o)
        {
            int size = Marshal.SizeOf(o);
            byte[] byteArray = new byte[size];
            IntPtr ptr = Marshal.AllocCoTaskMem(size);
            Marshal.StructureToPtr(o, ptr, false);
            Marshal.Copy(ptr, byteArray, 0, size);
            Marshal.FreeCoTaskMem(ptr);
            return byteArray;
        }
        #endregion


        void IFileWriter.Write(object obj)
        {
			try
			{
				byte[] byteArray = ObjectToBytes(obj);

                m_Writer.Write(byteArray);
                // Flushing puts each record in the file before Write returns.
                m_Writer.Flush();
                m_Position = m_Writer.BaseStream.Position;

                byteArray = null;
			}
			catch(Exception ex)
			{
				throw ex;
			}
        }

        void IFileWriter.Close()
        {
			try
			{
                // A second Close finds m_Writer null and does nothing.
                if (m_Writer != null)
                {
                    m_Writer.Close();
                    m_FileStream.Close();
                    m_Writer = null;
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
                ((IFileWriter)this).Close();
                
                IsDisposed = true;
            }
        }
    }
}
