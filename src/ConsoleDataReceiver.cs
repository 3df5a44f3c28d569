/*
 * A singleton that takes over Console output: its constructor points Console at itself, and each
 * overridden write becomes a ConsoleDataArgs item on a one-queue, one-thread AutoQueue.
 * QueueDequeued, registered on that queue, passes each item to RaiseEvent, which sends it to
 * DataOut subscribers.
 */
using System;
using System.IO;

using RENBEMEX.OMS.Common;

namespace RENBEMEX.OMS.Common
{
	public class ConsoleDataReceiver : StringWriter
	{ 
		public event EventHandler DataOut;

		private AutoQueue m_queue = new AutoQueue("ConsoleOutput",AutoQueue.QueueUseCount.One,AutoQueue.ThreadUseCount.One);

		private ConsoleDataReceiver()
		{
			m_queue.RegisterEvent=new DataFlowEvent(QueueDequeued);
			m_queue.StartThread();
            // This runs once, when Instance is first used, so the overridden writes below only
            // take effect after something touches Instance.
            Console.SetOut(this);
         
		}
		static public readonly ConsoleDataReceiver Instance = new ConsoleDataReceiver();

		public override void WriteLine(string s) 
		{ 
            OnDataOut(s, true);
		}
		public override void Write(string s) 
		{ 
			OnDataOut(s,false); 
		}
		public override void Write(char c) 
		{ 
			OnDataOut(c.ToString(),false); 
		}
		public override void WriteLine() 
		{ 
			OnDataOut("",true); 
		}
		public void OnDataOut(string s,bool newline)
		{ 
			m_queue.Add(new  ConsoleDataArgs(s,newline),PRIORITY.NORMAL);
		}

		public void RaiseEvent(ConsoleDataArgs args) 
		{ 
			// The handler is copied to a local so that a subscriber leaving between the null check
			// and the call cannot cause a null invocation.
			EventHandler dataOut = DataOut;
			if (dataOut!= null) 
			{ 
				dataOut(this,args); 
			} 
		}

		public bool QueueDequeued(object autoqueue,PRIORITY priority, object obj)
		{
			this.RaiseEvent((ConsoleDataArgs)obj);
			return true;
		}
	}
}
