/*
 * Reads back a file of protected records in the format EncryptedBinaryWriter appends. Each record
 * is an object serialized by GenericMethods.ObjectToBytes and protected with DPAPI at
 * local-machine scope, using the shared Key as entropy. Records have no length prefix, so the
 * constructor protects one default instance of the type to learn the record size. Read then cuts
 * the file into chunks of that size and unprotects and deserializes each one. This depends on
 * every stored record protecting to the same length as that default instance.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RENBEMEX.OMS.Common
{
    public class EncryptedBinaryReader : IFileReader
    {
        private Type m_DataType;

        // The size of the package object which we need to read,
        // the binary software has serialized the data.
        // Before Writing the data to file, we encrypt the data,
        // So we need to encrypt one instance of the type to get
        // the byte length
        private int m_TypeObjectSize;

        private FileStream m_FileStream;
        private BinaryReader m_Reader;

        private bool IsDisposed;

        private string m_FileName = string.Empty;

        /// <summary>
        /// The writer passes these same bytes as entropy, so both classes must use this one field
        /// for records to unprotect.
        /// </summary>
        public static byte[] Key = Encoding.ASCII.GetBytes("ENTROPY_PLACEHOLDER");

        public EncryptedBinaryReader(string fileName, Type type)
        {
            m_FileName = fileName;
            m_DataType = type;
            m_TypeObjectSize = GetEncryptedObjectsSize(type);

            // The file is opened for reading only; an empty file makes Read return an empty array.
            m_FileStream = new FileStream(m_FileName, FileMode.OpenOrCreate, FileAccess.Read);
            m_Reader = new BinaryReader(m_FileStream);
        }

        private int GetEncryptedObjectsSize(Type type)
        {
            try
            {
                // The type needs a public parameterless constructor or must be a value type,
                // because Activator.CreateInstance throws otherwise and the error is rethrown from
                // the constructor.
                object obj = Activator.CreateInstance(type);
                byte[] encryptedData = GenericMethods.ObjectToBytes(obj);
                encryptedData = ProtectedData.Protect(encryptedData, EncryptedBinaryReader.Key, DataProtectionScope.LocalMachine);
                return encryptedData.Length;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region IFileReader Members

        public object[] Read()
        {
            try
            {
                ArrayList list = new ArrayList();
                int startPosition = 0;

                // Read rewinds first, so every call returns the whole file from the beginning.
                m_Reader.BaseStream.Position = 0;

                while (true)
                {
                    byte[] bData= new byte[m_TypeObjectSize];
                    // A count of 0 means the end of the file was reached.
                    int dataRead = m_Reader.Read(bData, 0, m_TypeObjectSize);

                    if (dataRead == 0)
                        break;

                    startPosition = startPosition + dataRead;
                    bData = ProtectedData.Unprotect(bData, EncryptedBinaryReader.Key, DataProtectionScope.LocalMachine);

                    object obj = GenericMethods.BytesToObject(bData, m_DataType);

                    list.Add(obj);
                }

                // A typed array of a value type cannot be cast to object[], so boxed values go
                // into a plain object[]. For reference types, array covariance lets the typed
                // array be returned, so callers can cast the result to the element's array type.
                object[] packageData = m_DataType.IsValueType ? new object[list.Count] : (object[])Array.CreateInstance(m_DataType, list.Count);
                list.CopyTo(packageData);
                return packageData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Close releases the reader and then the stream; setting m_Reader to null makes a second
        /// call do nothing.
        /// </summary>
        public void Close()
        {
            try
            {
                if (m_Reader != null)
                {
                    m_Reader.Close();
                    m_Reader = null;
                    m_FileStream.Close();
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
