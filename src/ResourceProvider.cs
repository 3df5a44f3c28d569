/*
 * Holds a single shared table of icon bitmaps keyed by file name. InitialiseIconStore loads each
 * file in a folder, except one named Thumbs.db, as a Bitmap and adds it to the table; it throws if
 * the folder does not exist.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System;

namespace RENBEMEX.OMS.Common
{
	public class ResourceProvider
	{

		public static ResourceProvider Instance = new ResourceProvider();

		public Hashtable IconStore
		{
			get
			{
				return m_IconStore;
			}
			set
			{
				m_IconStore = value;
			}
		}
        public Hashtable m_IconStore = new Hashtable();

		private ResourceProvider()
		{
		}
		public void InitialiseIconStore(string iconFolderPath)
		{
			if(!Directory.Exists(iconFolderPath)) throw new Exception("Icon folder does not exist");

			string [] iconFiles = Directory.GetFiles(iconFolderPath);

			for(int i = 0; i < iconFiles.Length; i++)
			{
				FileInfo file = new FileInfo(iconFiles[i]);
				String fileName = file.Name;
                if (fileName != "Thumbs.db")
                {
                    // A file that is not an image makes Image.FromFile throw, which stops the load
                    // partway, and each loaded image keeps its file locked until the bitmap is
                    // disposed.
                    Bitmap bitmap = (Bitmap)Image.FromFile(iconFiles[i]);
                    // Hashtable.Add throws on a file name that is already present, so loading the
                    // same folder twice fails at the first repeated name.
                    m_IconStore.Add(fileName, bitmap);
                }
			}
		}

	}
}
