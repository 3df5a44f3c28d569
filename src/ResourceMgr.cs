/*
 * Hands out one ResourceMgr per calling assembly, cached in a static dictionary keyed by Assembly;
 * GetString reads a string from the wrapped ResourceManager.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;

namespace RENBEMEX.OMS.Common
{
	public class ResourceMgr
	{
		private ResourceManager m_ResourceManager;
		public ResourceMgr(ResourceManager manager)
		{
			m_ResourceManager=manager;			
		}
		private static IDictionary m_ListOfAssemblies =new ListDictionary();
		public static ResourceMgr GetResourceManager(string name)
		{
			// Assemblies that have already been processed 
			Assembly asm = System.Reflection.Assembly.GetCallingAssembly();

			// Does this assembly already exist in the list ...
			ResourceMgr o;
			// The name is used only on an assembly's first call; later calls from that assembly
			// get the cached instance, whatever name they pass.
			if (!m_ListOfAssemblies.Contains(asm))
			{
				ResourceManager mgr = new System.Resources.ResourceManager (name, asm);
				o = new ResourceMgr(mgr);
				m_ListOfAssemblies[asm ]= o;
			}
			else
			{
				o = (ResourceMgr)m_ListOfAssemblies[asm];
			}
			return o;
		}
		public string GetString (string name)
		{
			// ResourceManager.GetString returns null when the name is not found.
			return this.m_ResourceManager.GetString(name);
		}
	}
}
