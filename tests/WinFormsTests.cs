/*
 * Drives the object inspector window, the member lister, a message box, the icon store and the
 * resource string manager. Window tests run their work on a fresh STA thread through OnUiThread,
 * do their checks inside the form's Shown event and then close the form so the thread can end;
 * Find locates controls by type. The Inspected classes supply fields, an array, a nested object, a
 * plain object and a parent-child cycle for the inspector to walk.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using RENBEMEX.OMS.Common;
using Xunit;

namespace RENBEMEX.OMS.Common.Tests
{
	public class InspectedOrder
	{
		public string Symbol = "RENB";
		public int Quantity = 120;
		public int[] Fills = { 40, 80 };
		public InspectedLeg Leg = new InspectedLeg();
	}

	public class InspectedLeg
	{
		public double Price = 12.5;
	}

	/// <summary>
	/// Parent and child refer to each other, and Lock is an object with no fields of its own.
	/// </summary>
	public class InspectedParent
	{
		public object Lock = new object();
		public InspectedChild Child;

		public InspectedParent()
		{
			Child = new InspectedChild { Parent = this };
		}
	}

	public class InspectedChild
	{
		public string Name = "child";
		public InspectedParent Parent;
	}

	/// <summary>WinForms runs under Xvfb (tests/run sets DISPLAY); each test drives its windows from one thread of its own.</summary>
	public class WinFormsTests
	{
		/// <summary>
		/// Runs work on an STA thread, as WinForms needs; an exception there is captured and
		/// rethrown here wrapped, and a thread still running after 60 seconds fails the test.
		/// </summary>
		static void OnUiThread(ThreadStart work)
		{
			Exception failure = null;
			Thread thread = new Thread(() =>
			{
				try { work(); }
				catch (Exception e) { failure = e; }
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000), "the window was not closed");
			if (failure != null)
				throw new Exception("on the UI thread: " + failure.Message, failure);
		}

		/// <summary>
		/// Depth-first: each child is tested before its own descendants, in Controls order, and the
		/// first match wins.
		/// </summary>
		static T Find<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				T found = child as T ?? Find<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void InspectorShowsTheObjectAndSavesAPathByName()
		{
			InspectedOrder order = new InspectedOrder();
			string pathName = "J24 path " + Guid.NewGuid().ToString("N");
			// The inspector saves named paths under this per-executable registry key; the test
			// deletes its value afterwards.
			string keyName = @"SOFTWARE\RENBEMEX\OMS\ObjectRunTimeTrackerMRU\" + System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
			string[] rootChildren = null, savedNames = null;
			object gridObject = null;
			string status = null, iconSize = null;
			OnUiThread(() =>
			{
				ObjectRuntimeTracker tracker = new ObjectRuntimeTracker();
				iconSize = tracker.Icon.Width + "x" + tracker.Icon.Height;
				tracker.Shown += (s, e) =>
				{
					TreeView tree = Find<TreeView>(tracker);
					TreeNode root = tree.Nodes[0];
					rootChildren = root.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
					TreeNode leg = root.Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Leg : "));
					tree.SelectedNode = leg;
					gridObject = Find<PropertyGrid>(tracker).SelectedObject;
					status = Find<StatusBar>(tracker).Text;
					// SavePath is private, so it is called by reflection with the selected node's
					// full path and a new name; the combo box then lists that name.
					typeof(ObjectRuntimeTracker).GetMethod("SavePath", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string), typeof(string) }, null)
						.Invoke(tracker, new object[] { leg.FullPath, pathName });
					savedNames = Find<ComboBox>(tracker).Items.Cast<NameValuePair>().Select(p => p.Name).ToArray();
					tracker.Close();
				};
				tracker.Inspect(order);
			});

			Assert.Equal("16x16", iconSize);
			Assert.Contains("Symbol : String : RENB", rootChildren);
			Assert.Contains("Quantity : Int32 : 120", rootChildren);
			Assert.Same(order.Leg, gridObject);
			// The status bar shows the selected node's path with a trailing backslash.
			Assert.Equal(@"Leg\", status);
			Assert.Contains(pathName, savedNames);
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, true))
			{
				// The saved value is the root node's text, a backslash and the leg node's text.
				Assert.Equal(order.ToString() + @"\" + "Leg : InspectedLeg : " + order.Leg, key.GetValue(pathName));
				key.DeleteValue(pathName);
			}
		}

		[Fact]
		public void InspectorFindsSelectsAPlainObjectAndClosesWithNothingSelected()
		{
			string[] found = null;
			object gridObject = null;
			InspectedParent parent = new InspectedParent();
			OnUiThread(() =>
			{
				ObjectRuntimeTracker tracker = new ObjectRuntimeTracker();
				tracker.Shown += (s, e) =>
				{
					TreeView tree = Find<TreeView>(tracker);
					tree.SelectedNode = null;
					tracker.Controls.Find("textBoxSearchString", true)[0].Text = "Inspected";
					((Button)tracker.Controls.Find("buttonGetObject", true)[0]).PerformClick();
					// Searching for "Inspected" lists only the root node, and the window must
					// still close cleanly once the selection is cleared again.
					found = Find<ListBox>(tracker).Items.Cast<TreeNode>().Select(n => n.Text).ToArray();
					tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Lock : "));
					gridObject = Find<PropertyGrid>(tracker).SelectedObject;
					tree.SelectedNode = null;
					tracker.Close();
				};
				tracker.Inspect(parent);
			});

			Assert.Equal(new[] { parent.ToString() }, found);
			Assert.Same(parent.Lock, gridObject);
		}

		[Fact]
		public void MembersOfANestedObjectAndACollectionAreListed()
		{
			ArrayList pairs = ObjectMembersInfoProvider.ObjectMembersInfoProviderObj.FetchMembers(new InspectedOrder(), "order");

			string[] listed = pairs.Cast<NameValuePair>().Select(p => p.Name + "=" + p.Value).ToArray();
			// Simple fields are listed by name, array elements by element type name and the nested
			// leg's fields inline; the names of the array and nested fields themselves do not
			// appear.
			Assert.Equal(new[] { "Symbol=RENB", "Quantity=120", "Int32=40", "Int32=80", "Price=12.5" }, listed);
			// a child's reference back to its parent is not walked again
			pairs = ObjectMembersInfoProvider.ObjectMembersInfoProviderObj.FetchMembers(new InspectedParent(), "parent");
			// Nothing is listed for Lock or for the back reference, leaving only the child's Name.
			Assert.Equal(new[] { "Name=child" }, pairs.Cast<NameValuePair>().Select(p => p.Name + "=" + p.Value));
		}

		[Fact]
		public void MessageBoxIsShownUntilClosed()
		{
			string caption = null;
			DialogResult result = DialogResult.None;
			OnUiThread(() =>
			{
				// The message box blocks this thread, so a timer closes the first open form after
				// 200 ms and records its caption.
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
				timer.Tick += (s, e) =>
				{
					foreach (Form form in Application.OpenForms)
					{
						timer.Stop();
						caption = form.Text;
						form.Close();
						return;
					}
				};
				timer.Start();
				result = GenericMethods.GetMessageBox("Order 17 rejected", "Orders", MessageBoxButtons.OK);
			});
			Assert.Equal("Orders", caption);
			Assert.NotEqual(DialogResult.None, result);
		}

		[Fact]
		public void IconStoreLoadsAFolderAndRefusesAMissingOne()
		{
			string folder = TestFiles.NewFolder();
			// Files are keyed by name; a file that is not an image is skipped, and a missing
			// folder throws with this message.
			using (Bitmap bitmap = new Bitmap(8, 4))
				bitmap.Save(Path.Combine(folder, "buy.png"), ImageFormat.Png);
			File.WriteAllText(Path.Combine(folder, "Thumbs.db"), "not an image");

			ResourceProvider.Instance.InitialiseIconStore(folder);

			Bitmap icon = (Bitmap)ResourceProvider.Instance.IconStore["buy.png"];
			Assert.Equal(new Size(8, 4), icon.Size);
			Assert.False(ResourceProvider.Instance.IconStore.ContainsKey("Thumbs.db"));
			Exception missing = Assert.Throws<Exception>(() => ResourceProvider.Instance.InitialiseIconStore(Path.Combine(folder, "none")));
			Assert.Equal("Icon folder does not exist", missing.Message);
		}

		[Fact]
		public void StringsComeFromTheCallingAssemblysResources()
		{
			// The base name is looked up in the calling assembly's resources; an unknown key gives
			// null.
			ResourceMgr manager = ResourceMgr.GetResourceManager("RENBEMEX.OMS.Common.Tests.TestStrings");

			Assert.Equal("Order rejected", manager.GetString("OrderRejected"));
			Assert.Null(manager.GetString("NoSuchString"));
		}
	}
}
