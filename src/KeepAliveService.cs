/*
 * Watches named items on a dedicated thread that it gets from ThreadFactory and starts as soon as
 * the service is constructed. Add and Remove change a Hashtable of KeepAliveItem entries keyed by
 * KeepAliveItemKey. The loop walks that same table once a second, so all three lock on it. On each
 * pass, an item is signalled through OnDead only while its State is Alive and it reports Expired.
 */
using System ;
using System.Threading ;
using System.Collections ;


namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Background checker started on construction. Once a second it signals every Alive item whose
	/// interval has expired.
	/// </summary>
	public class KeepAliveService
	{
		private Thread m_Thread ;

		private IDictionary m_KeepAliveItems = new Hashtable() ;
		private AutoResetEvent m_StopIteration = new AutoResetEvent(false) ; 
		private DateTime m_KeepAliveCounter = DateTime.Now ;

		public KeepAliveService()
		{
			Start() ;
		}

		public void Start()
		{
			m_Thread = ThreadFactory.Instance.GetNewThread(new ThreadStart(StartInternal), 
				"Keep Alive Thread") ;
			m_Thread.Start() ;
		}

		public void Free()
		{
		   lock(m_KeepAliveItems)
		   {
			  m_KeepAliveItems.Clear() ;
		   }
		   ThreadFactory.Instance.FreeThread(m_Thread) ;
		}

		private void StartInternal()
		{
		    while(true)
			{
				// recheck every second
				Thread.Sleep(1000) ;
				m_KeepAliveCounter = DateTime.Now ;
				lock(m_KeepAliveItems)
				{
					foreach(DictionaryEntry entry in m_KeepAliveItems)
					{
					   KeepAliveItem ka = (KeepAliveItem) entry.Value ; 
					   if(ka.State == KeepAliveState.Alive && ka.Expired)
					   {
						  ka.OnDead() ;
					   }
					}
				}
			}
		}

		public KeepAliveItem Add(string name, int interval)
		{
			KeepAliveItem ka = new KeepAliveItem(new KeepAliveItemKey(name), interval) ;
					   
			lock(m_KeepAliveItems)
			{
			    // Hashtable.Add throws ArgumentException when an equal key is already present, so
			    // a name can be added again only after it is removed.
			    m_KeepAliveItems.Add(ka.Key, ka) ;
			}

			return ka ;
		}

		public void Remove(string name)
		{
			// A fresh key is built from the name, so the stored entry is found only if the two
			// keys compare equal; a name that is not present is ignored.
			KeepAliveItemKey key = new KeepAliveItemKey(name) ;
			lock(m_KeepAliveItems)
			{
				if(m_KeepAliveItems.Contains(key))
				   m_KeepAliveItems.Remove(key) ;
			}
		}
	}
}
