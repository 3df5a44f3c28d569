using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace RENBEMEX.OMS.Common.Tests
{
	/// <summary>Test helpers: a fresh temporary folder, and reading a file that a writer still holds open.</summary>
	static class TestFiles
	{
		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "renbemex-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static string ReadShared(string path)
		{
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
				return new StreamReader(stream).ReadToEnd();
		}

		/// <summary>Waits up to timeoutMs for the condition, checking every 50 ms.</summary>
		public static bool WaitFor(Func<bool> condition, int timeoutMs)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
			while (!condition())
			{
				if (DateTime.Now > end)
					return false;
				Thread.Sleep(50);
			}
			return true;
		}
	}

	/// <summary>A record of sequential layout, as a class.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public class TradeRecord
	{
		public int Id;
		public double Price;
		public long Quantity;

		public override string ToString()
		{
			return Id + "/" + Price + "/" + Quantity;
		}
	}

	/// <summary>A record of sequential layout, as a struct.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct QuoteRecord
	{
		public int Id;
		public double Price;
	}
}
