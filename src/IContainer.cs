/*
 * Declares a generic keyed container whose values are read, tested, added and updated through
 * UniqueDescriptor keys.
 */
namespace RENBEMEX.OMS.Common
{
	public interface IContainer<K,V>
	{
		V  Get( UniqueDescriptor<K> uDesc);
		V [] Get ();	
		bool Contains( UniqueDescriptor<K> uDesc);
		bool Add( UniqueDescriptor<K> key, V value);
		bool Update( UniqueDescriptor<K> key, V value);
		void AddUpdate( UniqueDescriptor<K> key, V value);
	}
}
