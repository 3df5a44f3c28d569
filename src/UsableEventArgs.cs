/*
 * Event arguments that carry any single object in the public Args field.
 */
using System;

namespace RENBEMEX.OMS.Common
{
	[Serializable]
	public class UsableEventArgs : System.EventArgs
	{
		public object Args;
		public UsableEventArgs(object obj) 
		{
			Args = obj;
		}
	}

}
