/*
 * Runs one set of add, get, replace, list, remove and clear checks over every store kind that
 * StoreFactory builds, each made for StoredOrder items. It then pins behaviour that only some
 * kinds have: the quick store dropping stale entries, the factory refusing a synchronized array
 * store, the array store's checks on what it is given, and the fixed stores' counting, replacement
 * and capacity limit. StoredOrder supplies the key match, identity and ordering that the stores
 * call on their items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	/// <summary>A stored order: IArrayItem so the array store can find it by its id.</summary>
	public class StoredOrder : IArrayItem, ItemKeyComparer, IComparable
	{
		public string Id;
		public int Quantity;

		public StoredOrder(string id, int quantity)
		{
			Id = id;
			Quantity = quantity;
		}

		/// <summary>
		/// Returns 0 only when the key equals Id as an object, else 1, so it answers match or no
		/// match and never orders; a key that is not a string never matches.
		/// </summary>
		public int KeyEquals(object key)
		{
			return Id.Equals(key) ? 0 : 1;
		}

		/// <summary>
		/// Identity is the Id alone, ignoring Quantity, so a probe such as ("A", 0) finds or
		/// replaces a stored ("A", 5) in the fixed store test.
		/// </summary>
		public bool Equals(ItemKeyComparer comparer)
		{
			StoredOrder other = comparer as StoredOrder;
			return other != null && other.Id == Id;
		}

		/// <summary>
		/// Orders by Quantity only; the cast throws for an object that is not a StoredOrder.
		/// </summary>
		public int CompareTo(object obj)
		{
			return Quantity.CompareTo(((StoredOrder)obj).Quantity);
		}

		public override string ToString()
		{
			return Id + ":" + Quantity;
		}
	}

	public class KeyedStoreTests
	{
		/// <summary>
		/// Each row pairs a label, used only in assertion messages, with a fresh store of one kind,
		/// all typed to StoredOrder so listings come back as StoredOrder[].
		/// </summary>
		public static IEnumerable<object[]> Stores()
		{
			Type type = typeof(StoredOrder);
			yield return new object[] { "dict", StoreFactory.CreateDictStore("s", false, type) };
			yield return new object[] { "dict sync", StoreFactory.CreateDictStore("s", true, type) };
			yield return new object[] { "hash", StoreFactory.CreateHashStore("s", false, 4, type) };
			yield return new object[] { "hash sync", StoreFactory.CreateHashStore("s", true, 4, type) };
			yield return new object[] { "hash lock", StoreFactory.CreateHashLockStore("s", type) };
			yield return new object[] { "hybrid", StoreFactory.CreateHybridDictStore("s", false, type) };
			yield return new object[] { "hybrid sync", StoreFactory.CreateHybridDictStore("s", true, type) };
			yield return new object[] { "array", StoreFactory.CreateArrayDictStore("s", false, 4, type) };
			yield return new object[] { "quick", StoreFactory.CreateQuickHashSyncStore("s", type, 1) };
		}

		[Theory]
		[MemberData(nameof(Stores))]
		public void StoreKeepsReplacesListsTypedAndRemoves(string kind, IStoreDict store)
		{
			StoredOrder a = new StoredOrder("A", 1), b = new StoredOrder("B", 2), c = new StoredOrder("C", 3), a2 = new StoredOrder("A", 10);
			store.Add("A", a);
			store.Add("B", b);
			store.Add("C", c);
			Assert.Same(b, store.Get("B"));
			Assert.Same(c, store["C"]);

			// Assigning through the indexer to an existing key replaces the item, so the count
			// stays at 3.
			store["A"] = a2;
			Assert.Same(a2, store.Get("A"));
			Assert.Equal(3, store.Count());
			StoredOrder[] listed = Assert.IsType<StoredOrder[]>(store.GetItemList());
			// The listing is sorted before comparing, so no store has to keep insertion order.
			Assert.True(new[] { "A:10", "B:2", "C:3" }.SequenceEqual(listed.Select(o => o.ToString()).OrderBy(s => s)), kind);
			Assert.Equal(3, store.ItemList.Length);

			store.Remove("B");
			Assert.False(store.Contains("B"));
			Assert.True(store.Contains("A"));
			// Get on a missing key returns null rather than throwing.
			Assert.Null(store.Get("B"));
			Assert.Equal(2, store.Count());
			store.Clear();
			Assert.Equal(0, store.Count());
			Assert.Empty(store.GetItemList());
		}

		[Fact]
		public void QuickStoreForgetsWhatIsReplacedRemovedOrCleared()
		{
			// The store key and the item's Id differ here; the checks require that a replaced,
			// removed or cleared entry is never returned again.
			IStoreDict store = StoreFactory.CreateQuickHashSyncStore("q", typeof(StoredOrder), 4);
			StoredOrder a = new StoredOrder("A", 1), a2 = new StoredOrder("A", 2);
			store.Add("A1", a);
			Assert.Same(a, store.Get("A1"));
			store["A1"] = a2;
			Assert.Same(a2, store.Get("A1"));
			store.Remove("A1");
			Assert.Null(store.Get("A1"));
			store.Add("A1", a);
			Assert.Same(a, store.Get("A1"));
			store.Clear();
			Assert.Null(store.Get("A1"));
		}

		[Fact]
		public void SynchronizedArrayStoreIsRefused()
		{
			Assert.Null(StoreFactory.CreateArrayDictStore("s", true, 4));
			Assert.Null(StoreFactory.CreateArrayDictStore("s", true, 4, typeof(StoredOrder)));
		}

		[Fact]
		public void ArrayStoreTakesOnlyArrayItems()
		{
			IStoreDict store = StoreFactory.CreateArrayDictStore("s", false, 4);
			// A plain string fails the cast to the array item type, and null fails with a null
			// reference.
			Assert.Throws<InvalidCastException>(() => store.Add("A", "plain"));
			Assert.Throws<NullReferenceException>(() => store.Add("A", null));
		}

		[Fact]
		public void FixedArrayStoreCountsItsItemsNotItsSlots()
		{
			FixedArrayDictStore store = new FixedArrayDictStore("f", 4, typeof(StoredOrder));
			store.Add("A", new StoredOrder("A", 1));

			Assert.Equal(1, store.Count());
			// Name reports the number of stored items, not the slot count of 4.
			Assert.Equal("1 items", store.Name);
		}

		[Fact]
		public void FixedStoreReplacesEqualItemsAndRefusesWhenFull()
		{
			// Capacity 2: adding an equal item replaces rather than grows, a third distinct item
			// throws while full, and removing one frees room for it.
			FixedDictStore store = new FixedDictStore("f", typeof(StoredOrder), 2);
			store.add(new StoredOrder("A", 1));
			store.add(new StoredOrder("B", 2));
			store.add(new StoredOrder("A", 5));
			Assert.Equal(5, ((StoredOrder)store.Get(new StoredOrder("A", 0))).Quantity);
			Assert.Throws<Exception>(() => store.add(new StoredOrder("C", 3)));
			store.Remove(new StoredOrder("B", 0));
			Assert.Null(store.Get(new StoredOrder("B", 0)));
			store.add(new StoredOrder("C", 3));
			Assert.Equal(3, ((StoredOrder)store.Get(new StoredOrder("C", 0))).Quantity);
		}
	}
}
