/*
 * Appends objects to a file as DPAPI-protected records, the format EncryptedBinaryReader reads
 * back. Each object is serialized with GenericMethods.ObjectToBytes, protected at local-machine
 * scope with EncryptedBinaryReader.Key as entropy, and written with no length prefix. The
 * constructor creates the target directory if it is missing and starts writing at the end of the
 * file, so earlier records are kept.
 */
using System.IO;
using System.Security.Cryptography;

namespace RENBEMEX.OMS.Common
{
    public class EncryptedBinaryWriter : IFileWriter
    {
        private FileStream m_FileStream;
        private BinaryWriter m_Writer;

        private bool IsDisposed;

        private long m_Position;

        private string m_FileName = string.Empty;

        public EncryptedBinaryWriter(string fileName)
        {
            m_FileName = fileName;

            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(m_FileName))))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_FileName)));
            }

            m_FileStream = new FileStream(m_FileName, FileMode.OpenOrCreate, FileAccess.Write);
            m_Writer = new BinaryWriter(m_FileStream);

            // OpenOrCreate starts at position 0, so this seek is what makes new records follow
            // existing ones rather than overwrite them.
            m_Writer.BaseStream.Seek(0, SeekOrigin.End);
        }

        #region IFileWriter Members

        public void Write(object obj)
        {
            try
            {
                byte[] encryptedData = GenericMethods.ObjectToBytes(obj);
                encryptedData = ProtectedData.Protect(encryptedData, EncryptedBinaryReader.Key, DataProtectionScope.LocalMachine);

                // BinaryWriter.Write(byte[]) writes the raw bytes with no length, which is why the
                // reader must work out the record size itself.
                m_Writer.Write(encryptedData);
                // Each record is flushed to the file as soon as it is written.
                m_Writer.Flush();
                m_Position = m_Writer.BaseStream.Position;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region IDisposable Members

        public void Close()
        {
            try
            {
                if (m_Writer != null)
                {
                    m_Writer.Close();
                    m_FileStream.Close();
                    m_Writer = null;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Close();
                IsDisposed = true;
            }
        }

        #endregion
    }
}
