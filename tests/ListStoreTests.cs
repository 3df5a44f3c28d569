using System;
using System.Collections.Generic;
using System.Linq;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	public class ListStoreTests
	{
		public static IEnumerable<object[]> Lists()
		{
			yield return new object[] { StoreFactory.CreateListStore("l", false, typeof(string)) };
			yield return new object[] { StoreFactory.CreateListStore("l", true, 4, typeof(string)) };
			yield return new object[] { StoreFactory.CreateListLockStore("l", typeof(string)) };
		}

		[Theory]
		[MemberData(nameof(Lists))]
		public void ListKeepsItemsByIndexAndFromAPosition(IStoreList list)
		{
			Assert.Equal(0, list.Add("a"));
			list.Add("c");
			list.Add("d");
			list.Insert(1, "b");
			list[3] = "e";

			Assert.Equal("b", list.Get(1));
			Assert.Equal(new[] { "a", "b", "c", "e" }, Assert.IsType<string[]>(list.GetItemList()));
			Assert.Equal(new[] { "c", "e" }, list.GetItemList(2));
			Assert.Empty(list.GetItemList(4));
			Assert.Throws<IndexOutOfRangeException>(() => list.GetItemList(5));
			Assert.Equal(2, list.IndexOf("c"));
			Assert.Equal(2, list.BinarySearch("c"));

			list.Remove("a");
			list.RemoveAt(0);
			Assert.False(list.Contains("b"));
			Assert.Equal(new[] { "c", "e" }, list.GetItemList());
			list.Clear();
			Assert.Equal(0, list.Count());
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void BinarySortedListKeepsOrder(bool synchronized)
		{
			ISortedList list = StoreFactory.CreateBinarySortedList("s", synchronized, typeof(string));
			foreach (string value in new[] { "e", "a", "i", "e", "c", "g" })
				list.Add(value);

			Assert.Equal(new[] { "a", "c", "e", "e", "g", "i" }, Assert.IsType<string[]>(list.GetItemList()));
			Assert.Equal("i", list[5]);
			Assert.Equal(2, list.IndexOf("e"));
			list.Remove("e");
			list.RemoveAt(0);
			Assert.Equal(new[] { "c", "e", "g", "i" }, list.GetItemList());
		}

		[Fact]
		public void SortedItemStoreOrdersItemsByTheirComparer()
		{
			SortedItemStore store = new SortedItemStore("orders", false, typeof(ItemHolder));
			store.Add("late", DateTime.Today.AddHours(15));
			store.Add("early", DateTime.Today.AddHours(9));
			store.Add("noon", DateTime.Today.AddHours(12));

			Assert.Equal(new[] { "early", "noon", "late" }, store.GetItemList().Cast<ItemHolder>().Select(h => h.Item));
			Assert.Equal("late", ((ItemHolder)store[2]).Item);
			Assert.Null(store[3]);
			Assert.Throws<InvalidCastException>(() => ((ItemHolder)store[0]).CompareTo("not a holder"));
		}

		[Fact]
		public void SortedGenericKeyListInsertsByKeyAndGivesRanges()
		{
			SortedGenericKeyList<int> list = new SortedGenericKeyList<int>(Comparer<int>.Default);
			foreach (int key in new[] { 5, 2, 8 })
				list.AddByIndexedKey(key);
			Assert.Equal(2, list.AddByIndexedKey(5));
			Assert.Equal(0, list.AddByIndexedKey(1));
			Assert.Equal(5, list.AddByIndexedKey(9));

			Assert.Equal(new[] { 1, 2, 5, 5, 8, 9 }, Enumerable.Range(0, list.Count()).Select(i => (int)list[i]));
			Assert.Equal(new[] { 8, 9 }, list.GetItemListBasedOnKey(6));
			Assert.Null(list.GetItemListBasedOnKey(10));
			Assert.Equal(new[] { 1, 2 }, list.GetTopRange(2));
			Assert.Equal(new[] { 8, 9 }, list.GetBottomRange(2));
			Assert.Equal(6, list.GetBottomRange(10).Length);
			Assert.Null(list[6]);
			Assert.True(list.Remove(5));
			Assert.Equal(5, list.Count());
		}

		class Instrument
		{
			public string Symbol;
			public double Price;

			public override bool Equals(object obj)
			{
				return Symbol.Equals(obj as string) || ReferenceEquals(this, obj);
			}

			public override int GetHashCode()
			{
				return Symbol.GetHashCode();
			}
		}

		[Fact]
		public void GenericArrayListFindsReplacesAndRemovesById()
		{
			GenericArrayList<Instrument> list = new GenericArrayList<Instrument>();
			Instrument renb = new Instrument { Symbol = "RENB", Price = 1 };
			list.Add(renb);
			list.Add(new Instrument { Symbol = "OMS", Price = 2 });

			Assert.Same(renb, list.GetItem("RENB"));
			Assert.Null(list.GetItem("NONE"));
			Assert.True(list.Exists("OMS"));
			Instrument replacement = new Instrument { Symbol = "RENB", Price = 3 };
			list.SetItem(replacement, "RENB");
			Assert.Same(replacement, list[0]);
			Assert.Null(list[2]);
			list.RemoveItem(replacement);
			Assert.Equal(1, list.Count);
			Assert.False(list.Exists("RENB"));
		}
	}
}
