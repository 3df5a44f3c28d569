// Stand-in for System.Messaging (MSMQ) on a machine without it. A queue is a folder under a root (the
// setting MSMQ_STANDIN_ROOT, by default "msmq" under the temp folder); ".\private$\name",
// "machine\private$\name" and "FormatName:DIRECT=TCP:addr\private$\name" all name the same queue on this
// machine. Each message is one file whose name sorts highest priority first and first-in first-out within
// a priority; a reader claims a message by renaming its file, so two readers never get the same message.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.Messaging
{
	public enum MessagePriority
	{
		Lowest = 0, VeryLow = 1, Low = 2, Normal = 3, AboveNormal = 4, High = 5, VeryHigh = 6, Highest = 7
	}

	public enum MessageQueueAccessRights
	{
		WriteMessage = 4, GenericWrite = 131108, GenericRead = 131115
	}

	public enum AccessControlEntryType
	{
		Allow = 1
	}

	public interface IMessageFormatter
	{
	}

	public class BinaryMessageFormatter : IMessageFormatter
	{
	}

	public class MessageQueueException : ExternalException
	{
		internal const int QueueNotFound = unchecked((int)0xC00E0003);
		internal const int QueueExists = unchecked((int)0xC00E0005);
		internal const int IllegalQueuePathName = unchecked((int)0xC00E0014);

		internal MessageQueueException(string message, int errorCode) : base(message, errorCode)
		{
		}
	}

	public class Message
	{
		public Message()
		{
			Priority = MessagePriority.Normal;
			Label = string.Empty;
		}

		public MessagePriority Priority { get; set; }
		public bool Recoverable { get; set; }
		/// <summary>
		/// AttachSenderId is never written by WriteTo, so it is lost in transit, unlike MSMQ, which
		/// attaches the sender identifier when it is true.
		/// </summary>
		public bool AttachSenderId { get; set; }
		public Stream BodyStream { get; set; }
		public string Label { get; set; }
		public int AppSpecific { get; set; }

		internal void WriteTo(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((int)Priority);
			writer.Write(Recoverable);
			writer.Write(Label ?? string.Empty);
			writer.Write(AppSpecific);
			byte[] body = new byte[0];
			if (BodyStream != null)
			{
				MemoryStream copy = new MemoryStream();
				if (BodyStream.CanSeek)
					BodyStream.Position = 0;
				BodyStream.CopyTo(copy);
				body = copy.ToArray();
			}
			writer.Write(body.Length);
			writer.Write(body);
			writer.Flush();
		}

		internal static Message ReadFrom(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			Message message = new Message();
			message.Priority = (MessagePriority)reader.ReadInt32();
			message.Recoverable = reader.ReadBoolean();
			message.Label = reader.ReadString();
			message.AppSpecific = reader.ReadInt32();
			message.BodyStream = new MemoryStream(reader.ReadBytes(reader.ReadInt32()));
			return message;
		}
	}

	public class MessageQueue : IDisposable
	{
		private const string MessageExtension = ".msg";
		private static long s_Sequence;
		private string m_Path;
		private string m_Folder;

		[DllImport("libc", SetLastError = true)]
		private static extern int rename(string oldPath, string newPath);

		public MessageQueue()
		{
		}

		public MessageQueue(string path)
		{
			Path = path;
		}

		public static bool EnableConnectionCache { get; set; }

		/// <summary>
		/// Formatter is stored but never used: a message carries only its BodyStream bytes, whereas
		/// System.Messaging uses the formatter to write and read Body.
		/// </summary>
		public IMessageFormatter Formatter { get; set; }

		/// <summary>
		/// DenySharedReceive has no effect in this stub, unlike MSMQ, where true gives this queue
		/// object exclusive receive access.
		/// </summary>
		public bool DenySharedReceive { get; set; }

		public string Path
		{
			get { return m_Path; }
			set
			{
				m_Folder = FolderOf(value);
				m_Path = value;
			}
		}

		public bool CanRead
		{
			get { return m_Folder != null && Directory.Exists(m_Folder); }
		}

		/// <summary>
		/// CanWrite just repeats CanRead here, whereas MSMQ checks send access apart from receive
		/// access.
		/// </summary>
		public bool CanWrite
		{
			get { return CanRead; }
		}

		private static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("MSMQ_STANDIN_ROOT");
				return string.IsNullOrEmpty(root) ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "msmq") : root;
			}
		}

		/// <summary>The folder of a queue path: private$ queues under "private", others under "public"; names are case-insensitive.</summary>
		private static string FolderOf(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			string name = path;
			if (name.StartsWith("FormatName:", StringComparison.OrdinalIgnoreCase))
			{
				int protocolEnd = name.IndexOf(':', name.IndexOf('=') + 1);
				int machineEnd = protocolEnd < 0 ? -1 : name.IndexOf('\\', protocolEnd);
				if (machineEnd < 0)
					throw new ArgumentException("Invalid queue path name: " + path);
				name = "." + name.Substring(machineEnd);
			}
			string[] parts = name.Split('\\');
			if (parts.Length == 3 && string.Equals(parts[1], "private$", StringComparison.OrdinalIgnoreCase) && parts[2].Length > 0)
				return System.IO.Path.Combine(Root, "private", parts[2].ToLowerInvariant());
			if (parts.Length == 2 && parts[1].Length > 0)
				return System.IO.Path.Combine(Root, "public", parts[1].ToLowerInvariant());
			throw new ArgumentException("Invalid queue path name: " + path);
		}

		public static bool Exists(string path)
		{
			return Directory.Exists(FolderOf(path));
		}

		public static MessageQueue Create(string path)
		{
			string folder = FolderOf(path);
			if (Directory.Exists(folder))
				throw new MessageQueueException("A queue with the same path name already exists.", MessageQueueException.QueueExists);
			Directory.CreateDirectory(folder);
			return new MessageQueue(path);
		}

		public static void Delete(string path)
		{
			string folder = FolderOf(path);
			if (!Directory.Exists(folder))
				throw new MessageQueueException("The queue does not exist or you do not have sufficient permissions to perform the operation.", MessageQueueException.QueueNotFound);
			Directory.Delete(folder, true);
		}

		/// <summary>Every queue on this machine grants everyone full control, so permissions are only checked for a queue.</summary>
		public void SetPermissions(string user, MessageQueueAccessRights rights, AccessControlEntryType entryType)
		{
			CheckQueue();
		}

		private void CheckQueue()
		{
			if (m_Folder == null)
				throw new MessageQueueException("The queue path has not been set.", MessageQueueException.IllegalQueuePathName);
			if (!Directory.Exists(m_Folder))
				throw new MessageQueueException("The queue does not exist or you do not have sufficient permissions to perform the operation.", MessageQueueException.QueueNotFound);
		}

		public void Send(object obj)
		{
			// Only a Message can be sent here, and any other object fails this cast, while
			// System.Messaging wraps any object as a message body through the Formatter.
			Message message = (Message)obj;
			CheckQueue();
			string name = (9 - (int)message.Priority) + "-" + DateTime.UtcNow.Ticks.ToString("D19") + "-"
				+ Interlocked.Increment(ref s_Sequence).ToString("D12") + "-" + Guid.NewGuid().ToString("N");
			string temporary = System.IO.Path.Combine(m_Folder, name + ".tmp");
			using (FileStream stream = new FileStream(temporary, FileMode.CreateNew, FileAccess.Write))
				message.WriteTo(stream);
			File.Move(temporary, System.IO.Path.Combine(m_Folder, name + MessageExtension));
		}

		private string[] MessageFiles()
		{
			CheckQueue();
			string[] files = Directory.GetFiles(m_Folder, "*" + MessageExtension);
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		private static Message ReadFile(string file)
		{
			using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
				return Message.ReadFrom(stream);
		}

		public Message[] GetAllMessages()
		{
			List<Message> messages = new List<Message>();
			foreach (string file in MessageFiles())
			{
				try
				{
					messages.Add(ReadFile(file));
				}
				catch (FileNotFoundException)
				{
					// received by another reader meanwhile
				}
			}
			return messages.ToArray();
		}

		/// <summary>The next message without taking it; waits while the queue is empty.</summary>
		public Message Peek()
		{
			while (true)
			{
				foreach (string file in MessageFiles())
				{
					try
					{
						return ReadFile(file);
					}
					catch (FileNotFoundException)
					{
					}
				}
				Thread.Sleep(20);
			}
		}

		/// <summary>Takes the next message; waits while the queue is empty.</summary>
		public Message Receive()
		{
			while (true)
			{
				foreach (string file in MessageFiles())
				{
					string claimed = file + "." + Guid.NewGuid().ToString("N") + ".claimed";
					// rename(2) itself: Mono's File.Move lets two callers both move the same file
					if (rename(file, claimed) != 0)
						continue;
					Message message = ReadFile(claimed);
					File.Delete(claimed);
					return message;
				}
				Thread.Sleep(20);
			}
		}

		public void Purge()
		{
			foreach (string file in MessageFiles())
			{
				try
				{
					File.Delete(file);
				}
				catch (IOException)
				{
				}
			}
		}

		public void Close()
		{
		}

		public void Dispose()
		{
			Close();
		}
	}
}
