using System;
using System.Runtime;

namespace RENBEMEX.OMS.Common
{ 
	/// <summary>
	/// Dummy Event that could be used while declaring events in your business objects.
	/// </summary>
	public delegate void DummyEventHandler(object sender, EventArgs e);
}
