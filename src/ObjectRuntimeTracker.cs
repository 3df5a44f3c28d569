/*
 * Shows a live object graph in a Windows Forms tree, using reflection. Inspect adds the root
 * object and runs the form's message loop. PopulateObject adds one child node per property and
 * field, plus a node for each base type, and each node's Tag holds the member's value. Selecting a
 * node expands it lazily from that Tag and shows the Tag in the property grid. Node paths can be
 * searched, copied, and saved by name in the current user's registry under a key per executable.
 * The selection is saved on close and restored on load.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Microsoft.VisualBasic;


namespace RENBEMEX.OMS.Common
{
	public class ObjectRuntimeTracker : System.Windows.Forms.Form, IObjectInspector
	{
		/// <summary>
		/// Registry value name reserved for the selection saved on close; PopulatePaths navigates
		/// to it instead of listing it among the saved paths.
		/// </summary>
		private const string LAST_SAVED_NAME = "~LastSavedPath" ;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Button buttonGetObject;
		private System.Windows.Forms.TextBox textBoxSearchString;
		private System.Windows.Forms.ListBox listBoxSearchResults;
		private System.Windows.Forms.TreeView treeView1;		
		/// <summary>
		/// Side panel holding the search results list; it starts hidden, FindNode shows it, and the
		/// button and splitter double-click toggle it.
		/// </summary>
		private System.Windows.Forms.Panel panel4_panel2;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel panel4_panel1;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel4_panel2_panel1;
		private System.Windows.Forms.Label lblSearchResults;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.CheckBox checkBoxFullPath;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox comboBoxSavedPaths;
		private System.Windows.Forms.StatusBar statusBar1;
		private Panel panel2;
		private Panel panel6;
		private PropertyGrid propertyGrid1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ObjectRuntimeTracker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// Throws NullReferenceException for a null object because its ToString is read first.
        /// Application.Run blocks the caller until the form closes, and the root must exist before
        /// Load fires so that the saved path can be restored.
        /// </summary>
        public void Inspect(object o)
        {
			//To start with it does't have any child nodes
			TreeNode n = new TreeNode(o.ToString());
			treeView1.Nodes.Add(n);

			n.Tag = o;

			this.PopulateObject(o,n);
			
			//show the form here..
			System.Windows.Forms.Application.Run(this);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ObjectRuntimeTracker));
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel4_panel1 = new System.Windows.Forms.Panel();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel4_panel2 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.listBoxSearchResults = new System.Windows.Forms.ListBox();
			this.panel4_panel2_panel1 = new System.Windows.Forms.Panel();
			this.lblSearchResults = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxSavedPaths = new System.Windows.Forms.ComboBox();
			this.checkBoxFullPath = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.textBoxSearchString = new System.Windows.Forms.TextBox();
			this.buttonGetObject = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel4_panel1.SuspendLayout();
			this.panel4_panel2.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel4_panel2_panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel6.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.panel4,
																				 this.panel3});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(672, 304);
			this.panel1.TabIndex = 5;
			// 
			// panel4
			// 
			this.panel4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.panel4_panel1,
																				 this.splitter2,
																				 this.panel4_panel2});
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 80);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(672, 224);
			this.panel4.TabIndex = 2;
			// 
			// panel4_panel1
			// 
			this.panel4_panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.treeView1});
			this.panel4_panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4_panel1.Location = new System.Drawing.Point(187, 0);
			this.panel4_panel1.Name = "panel4_panel1";
			this.panel4_panel1.Size = new System.Drawing.Size(485, 224);
			this.panel4_panel1.TabIndex = 6;
			// 
			// treeView1
			// 
			this.treeView1.ContextMenu = this.contextMenu1;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.HideSelection = false;
			this.treeView1.ImageIndex = -1;
			this.treeView1.Name = "treeView1";
			this.treeView1.SelectedImageIndex = -1;
			this.treeView1.Size = new System.Drawing.Size(485, 224);
			this.treeView1.TabIndex = 3;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem3,
																						 this.menuItem2,
																						 this.menuItem1});
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "Save Path";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "Copy Path";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(184, 0);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(3, 224);
			this.splitter2.TabIndex = 5;
			this.splitter2.TabStop = false;
			this.splitter2.DoubleClick += new System.EventHandler(this.splitter2_DoubleClick);
			// 
			// panel4_panel2
			// 
			this.panel4_panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.panel5,
																						this.panel4_panel2_panel1});
			this.panel4_panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel4_panel2.Name = "panel4_panel2";
			this.panel4_panel2.Size = new System.Drawing.Size(184, 224);
			this.panel4_panel2.TabIndex = 4;
			this.panel4_panel2.Visible = false;
			// 
			// panel5
			// 
			this.panel5.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.listBoxSearchResults});
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point(0, 24);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(184, 200);
			this.panel5.TabIndex = 3;
			// 
			// listBoxSearchResults
			// 
			this.listBoxSearchResults.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBoxSearchResults.Name = "listBoxSearchResults";
			this.listBoxSearchResults.Size = new System.Drawing.Size(184, 199);
			this.listBoxSearchResults.TabIndex = 1;
			this.listBoxSearchResults.DoubleClick += new System.EventHandler(this.listBoxSearchResults_DoubleClick);
			// 
			// panel4_panel2_panel1
			// 
			this.panel4_panel2_panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																							   this.lblSearchResults});
			this.panel4_panel2_panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4_panel2_panel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel4_panel2_panel1.Name = "panel4_panel2_panel1";
			this.panel4_panel2_panel1.Size = new System.Drawing.Size(184, 24);
			this.panel4_panel2_panel1.TabIndex = 2;
			// 
			// lblSearchResults
			// 
			this.lblSearchResults.AutoSize = true;
			this.lblSearchResults.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSearchResults.Location = new System.Drawing.Point(3, 4);
			this.lblSearchResults.Name = "lblSearchResults";
			this.lblSearchResults.Size = new System.Drawing.Size(88, 14);
			this.lblSearchResults.TabIndex = 0;
			this.lblSearchResults.Text = "Search Results";
			// 
			// panel3
			// 
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.groupBox1,
																				 this.label1,
																				 this.comboBoxSavedPaths,
																				 this.checkBoxFullPath,
																				 this.button1,
																				 this.textBoxSearchString,
																				 this.buttonGetObject});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(672, 80);
			this.panel3.TabIndex = 1;
			this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(344, 1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(3, 71);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(73, 14);
			this.label1.TabIndex = 6;
			this.label1.Text = "Saved Paths :";
			// 
			// comboBoxSavedPaths
			// 
			this.comboBoxSavedPaths.Location = new System.Drawing.Point(16, 28);
			this.comboBoxSavedPaths.Name = "comboBoxSavedPaths";
			this.comboBoxSavedPaths.Size = new System.Drawing.Size(312, 21);
			this.comboBoxSavedPaths.TabIndex = 5;
			this.comboBoxSavedPaths.SelectedIndexChanged += new System.EventHandler(this.comboBoxSavedPaths_SelectionChangeCommitted);
			// 
			// checkBoxFullPath
			// 
			this.checkBoxFullPath.Location = new System.Drawing.Point(588, 14);
			this.checkBoxFullPath.Name = "checkBoxFullPath";
			this.checkBoxFullPath.Size = new System.Drawing.Size(72, 24);
			this.checkBoxFullPath.TabIndex = 4;
			this.checkBoxFullPath.Text = "Full Path";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(452, 41);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(120, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "Show/Hide Results";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// textBoxSearchString
			// 
			this.textBoxSearchString.Location = new System.Drawing.Point(372, 14);
			this.textBoxSearchString.Name = "textBoxSearchString";
			this.textBoxSearchString.Size = new System.Drawing.Size(208, 21);
			this.textBoxSearchString.TabIndex = 2;
			this.textBoxSearchString.Text = "";
			this.textBoxSearchString.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSearchString_KeyDown);
			// 
			// buttonGetObject
			// 
			this.buttonGetObject.Location = new System.Drawing.Point(372, 41);
			this.buttonGetObject.Name = "buttonGetObject";
			this.buttonGetObject.TabIndex = 1;
			this.buttonGetObject.Text = "Find";
			this.buttonGetObject.Click += new System.EventHandler(this.buttonGetObject_Click);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 304);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(672, 8);
			this.splitter1.TabIndex = 6;
			this.splitter1.TabStop = false;
			// 
			// statusBar1
			// 
			this.statusBar1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.statusBar1.Location = new System.Drawing.Point(0, 486);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(672, 24);
			this.statusBar1.TabIndex = 7;
			this.statusBar1.Text = "StoreContainer \\ StoreIDictList";
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.panel6});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 312);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(672, 174);
			this.panel2.TabIndex = 9;
			// 
			// panel6
			// 
			this.panel6.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.propertyGrid1});
			this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(672, 174);
			this.panel6.TabIndex = 0;
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CommandsVisibleIfAvailable = true;
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.LargeButtons = false;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(672, 174);
			this.propertyGrid1.TabIndex = 6;
			this.propertyGrid1.Text = "propertyGrid1";
			this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// ObjectRuntimeTracker
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(672, 510);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel2,
																		  this.statusBar1,
																		  this.splitter1,
																		  this.panel1});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ObjectRuntimeTracker";
			this.Text = "Object Runtime Tracker";
			this.Load += new System.EventHandler(this.ObjectRuntimeTracker_Load);
			this.Closed += new System.EventHandler(this.ObjectRuntimeTracker_Closed);
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4_panel1.ResumeLayout(false);
			this.panel4_panel2.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel4_panel2_panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region "Recursing objects"
		/// <summary>
		/// Starts from the runtime type, so members of the actual subclass are listed, not those of
		/// the declared type.
		/// </summary>
		public void PopulateObject(object o , TreeNode parent)
		{
			this.PopulateObject(o,parent,o.GetType());			
		}

		/// <summary>
		/// Primitives get no children. Each base type other than object gets a brown node that is
		/// filled from the same object, viewed as that base type, recursing up the chain. Without
		/// DeclaredOnly, inherited public and protected instance members are listed at this level
		/// too, so they can appear again under the base-type node.
		/// </summary>
		public void PopulateObject(object o , TreeNode parent , System.Type t)
		{
			//literally for all, switch
			//doing to objects by application depending 
			//on the interface may be better..

			//check for primitive here
			if(t.IsPrimitive)
				return;
	
			//No need to go into this if we are dealing with 
			if(t.BaseType != null && t.BaseType != typeof(object))
			{
				TreeNode n = parent.Nodes.Add("[BaseType]" + t.BaseType.Name);
				n.ForeColor = Color.Brown;
				this.PopulateObject(o,n,t.BaseType);
			}

			BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ;

			//for properties
			System.Reflection.PropertyInfo[] properties = t.GetProperties(flags);
			foreach(System.Reflection.PropertyInfo p in properties)
			{
				this.PopulateTree(o , parent , p);
			}

			//for fields
			System.Reflection.FieldInfo[] fields = t.GetFields(flags);
			
			foreach(System.Reflection.FieldInfo f in fields)
			{
				this.PopulateTree(o , parent , f);
			}
		}

		/// <summary>
		/// Static members ignore the instance argument; any MemberInfo that is neither a property
		/// nor a field yields null.
		/// </summary>
		private object GetValue(object o , System.Reflection.MemberInfo info)
		{
			if(info is System.Reflection.PropertyInfo)
			{
				System.Reflection.PropertyInfo p = (System.Reflection.PropertyInfo)info;
				return p.GetValue(o,null);
			}
			else if(info is System.Reflection.FieldInfo)
			{
				System.Reflection.FieldInfo f = (System.Reflection.FieldInfo)info;
				return f.GetValue(o);
			}
			return null;
		}

		/// <summary>
		/// With a member, the text is name, declared type and current value, e.g. a field int Count
		/// holding 3 gives "Count : Int32 : 3". A null value or a throwing getter leaves the value
		/// part empty.
		/// </summary>
		private string GetDisplayText(object o , System.Reflection.MemberInfo info)
		{
			//just return the string off the object
			if(info == null)
				return this.GetObjectType(o).Name + " : " + o.ToString();

			//otherwise examine the info...
			string val = "";
			try
			{
				object fieldObject = this.GetValue(o,info) ;
				if(fieldObject != null)
					val = fieldObject.ToString();
			}
			catch
			{
               
			}
			return info.Name + " : " + this.GetObjectType(info).Name + " : " + val;
		}

		/// <summary>
		/// Uses the declared type, not the value, and matches the interface name case-sensitively.
		/// Because string implements IEnumerable, string members also get an Elements node that
		/// lists one "Char : x" child per character.
		/// </summary>
		private bool IsCollection(object o , System.Reflection.MemberInfo info)
		{
			if(info is System.Reflection.PropertyInfo)
			{
				System.Reflection.PropertyInfo p = (System.Reflection.PropertyInfo)info;
				bool array = p.PropertyType.IsArray;
				bool IEnum = (p.PropertyType.GetInterface("IEnumerable" , false) != null);
				return array ? array : IEnum;
			}
			else if(info is System.Reflection.FieldInfo)
			{
				System.Reflection.FieldInfo f = (System.Reflection.FieldInfo)info;
				bool array = f.FieldType.IsArray;
				bool IEnum = (f.FieldType.GetInterface("IEnumerable" , false) != null);
				return array? array : IEnum;
			}
			return false;
		}
		//and what are those types using this method we can get the type of a FieldInfo or a PropertyInfo
		private System.Type GetObjectType(System.Reflection.MemberInfo  info)
		{
			if(info is System.Reflection.PropertyInfo)
			{
				System.Reflection.PropertyInfo p = (System.Reflection.PropertyInfo)info;
				return p.PropertyType;
			}
			else if(info is System.Reflection.FieldInfo)
			{
				System.Reflection.FieldInfo f = (System.Reflection.FieldInfo)info;
				return f.FieldType;
			}
			return null;
		}

		private System.Type GetObjectType(object o)
		{
			return o.GetType();
		}

		private void SetSpecialProperties(TreeNode node , System.Reflection.MemberInfo info)
		{
			//we can set this to anything at all ..
			if(info is System.Reflection.PropertyInfo)
			{
				node.ForeColor = Color.Black;
			}
			else if(info is System.Reflection.FieldInfo)
			{
				node.ForeColor = Color.Olive;
			}
		}

		/// <summary>
		/// Tag is read before the node is added, so a member whose getter throws, such as an
		/// indexed property read with no arguments, gets no node at all. GetValue is called again
		/// below, so a property getter can run several times for one node.
		/// </summary>
		private void PopulateTree(object o , TreeNode propnode , System.Reflection.MemberInfo info)
		{
			try
			{
				TreeNode node = new TreeNode();
				this.SetSpecialProperties(node,info);
				//we use those tags to establish 
				//containment
				node.Tag = this.GetValue(o,info);
				//it does the job for the time being..
				node.Text = this.GetDisplayText(o,info);
				propnode.Nodes.Add(node);			

				// A node that receives an Elements child is no longer empty, so selecting it later
				// never lists its own properties and fields.
				if (this.IsCollection(o,info))
				{
					TreeNode arraynode = node.Nodes.Add("Elements");
					arraynode.BackColor = Color.BlueViolet;
					arraynode.ForeColor = Color.White;
					// Arrays implement IEnumerable and take this branch too. A null value falls to
					// the other branch, where the loop throws and the catch leaves the Elements
					// node empty.
					if (this.GetValue(o,info) is System.Collections.IEnumerable)
					{
						this.PopulateIEnumerable(o,info,arraynode);
					}
					else
					{
						//for a bad name
						object O = this.GetValue(o, info);
						this.PopulateArray(o , info , arraynode);
					}
				}

			}
			catch(Exception )
			{
			}
		}

		//currently the user defined objects which are iEnumerable are ignored
		//all core objects have come through
		public void PopulateIEnumerable(object o , System.Reflection.MemberInfo info , TreeNode arraynode)
		{
			// Each element becomes a child whose Tag is the element itself, so selecting it
			// expands it lazily. Hashtable and other dictionaries yield DictionaryEntry items,
			// which are shown by key only.
			System.Collections.IEnumerable collection = (System.Collections.IEnumerable)this.GetValue(o,info);
			System.Collections.IEnumerator enumerator = collection.GetEnumerator();
		
			//strings or string based objects throw exception in display
			string txt = "";
			foreach(object o2 in  collection)
			{
				txt = "";
				if(o2 != null)
				{
					if(o2 is System.Collections.DictionaryEntry)
					{
						System.Collections.DictionaryEntry d = (System.Collections.DictionaryEntry)o2;
                        txt = "Key:" + d.Key.ToString();
					}
					else
					{
						txt = this.GetDisplayText(o2,null);
					}
				}
				else
				{
					txt = "<null>";
				}

				TreeNode element = arraynode.Nodes.Add(txt);
				element.Tag = o2;
			}
		}

		//note that iEnumerators can be iterated on the tree view 
		//while Arrays are not capable of that operation ..
		public void PopulateArray(object o , System.Reflection.MemberInfo info , TreeNode arraynode)
		{
			System.Array array = (System.Array)this.GetValue(o,info);
			//the array is filled with items here and then this is quiet pointless can be merged with above
			string txt = "";
			foreach(object o2 in array)
			{
				//same problem
				txt = "";
				if(o2 is System.Collections.DictionaryEntry)
				{
					System.Collections.DictionaryEntry d = (System.Collections.DictionaryEntry)o2;
					txt = "Key:" + d.Key.ToString() ;
				}
				else
				{
					txt = this.GetDisplayText(o2,null);
				}

				TreeNode element = arraynode.Nodes.Add(txt);
				element.Tag = o2;
			}
		}

		public void PopulateArray(object o , TreeNode node)
		{

		}
		#endregion

		#region "Event Handlers"

		/// <summary>
		/// Expansion happens only for a node with no children and a non-null Tag. Elements nodes
		/// and members holding null therefore never expand, and a node whose object adds nothing is
		/// re-examined on every selection.
		/// </summary>
		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if(e.Node.Nodes.Count == 0 && e.Node.Tag != null)
			{
				this.PopulateObject(e.Node.Tag , e.Node);		
			}

			this.propertyGrid1.SelectedObject = e.Node.Tag;

			//status case
			this.statusBar1.Text = GetFullPath(e.Node);
		}
		#endregion

		#region "Helper Methods"
		/// <summary>
		/// The loop stops before the root, and each text is shortened. For example, root &gt;
		/// "m_Items : Hashtable : System.Collections.Hashtable" &gt; "Elements" gives
		/// "m_Items\Elements\". This status text is not the FullPath used for copying and saving.
		/// </summary>
		private string GetFullPath(TreeNode node)
		{
			ArrayList al = new ArrayList();
			for(TreeNode n = node ; n.Parent != null ; n = n.Parent)
			{
				al.Add(n);
			}
			
			al.Reverse();

			//there is a change for efficiency here , but well..the changes should only be 1% or so ..
			//to do this we really need to move to third party controls - that's another reason why ...
			StringBuilder path = new StringBuilder() ;
			foreach (object o in al)
			{
				TreeNode n = (o as TreeNode);
				path.Append(ExtractRelevantString(n.Text));
				path.Append(@"\");
			}

			return path.ToString();
		}

		/// <summary>
		/// Texts of 15 characters or fewer are kept whole even with a colon, so "Key:5" stays as it
		/// is; longer texts keep only what precedes the first colon.
		/// </summary>
		private string ExtractRelevantString(string s)
		{
			if(s.Length > 15)
			{
				//or the first entry in the collection will be issued
				int colon = s.IndexOf(":");
				if(colon != -1)
				{
					return s.Substring(0,colon).Trim();
				}
			}
			return s.Trim();
		}

		#endregion

		#region "Find"

		private TreeNode GetSelectedNode()
		{
			return this.treeView1.SelectedNode;
		}
		private TreeNode GetSearchSelectedItem()
		{
			return this.listBoxSearchResults.SelectedItem as TreeNode;
		}

		private void buttonGetObject_Click(object sender, System.EventArgs e)
		{
			FindNode();
		}

		//Assuming that the tree nodes have no '\' characters in their names .....
		private TreeNode FindNode(string searchstring , TreeNode basenode)
		{
			if(searchstring.Length == 0)
				return null;

			foreach(TreeNode node in basenode.Nodes)
			{
				if(node.Text == searchstring)
					return node;
			}
			return null;
		}

		//Assuming that the tree nodes have no '\' characters in their names .....
		private void FindNodeFull(string searchstring)
		{
			//for the search we are going to assume that the tree structure would not change 
			//as the user would continue looking for the stuff he is doing...
			string path = searchstring;
			//Find the base path here.....
			string[] paths = path.Split(System.Convert.ToChar("\\"));			
			//The first path is always the base search
			TreeNode basenode = this.treeView1.Nodes[0],outnode;

			foreach(string s in paths )
			{
				//find the next path...
				//there are delays here.....should be continuous search thread in the background..
				outnode = this.FindNode(s , basenode);
				if(outnode != null)
				{
					basenode = outnode;
					this.treeView1.SelectedNode = outnode;
				}
			}
		}

		/// <summary>
		/// Full-path mode selects the target directly and leaves the results panel as it is.
		/// Otherwise the direct children of the selected node, or the top-level nodes when none is
		/// selected, whose text contains the search string are listed and the panel is shown. Empty
		/// input only clears the results.
		/// </summary>
		private void FindNode()
		{
			//maybe there should be an xml structure to date on the client
			//in that case events look on a client based node

			this.listBoxSearchResults.Items.Clear();
			TreeNode currentnode = this.GetSelectedNode();
			string searchstring = this.textBoxSearchString.Text;
			if(searchstring.Length == 0)
				return;
			
			// Only a full-path search uses backslash segments; the plain search below matches the
			// whole string.
			string[] s = searchstring.Split(System.Convert.ToChar("\\"));
			if(this.checkBoxFullPath.Checked)
			{
				this.FindNodeFull(searchstring);
				return;
			}
			foreach(TreeNode node in currentnode != null ? currentnode.Nodes : this.treeView1.Nodes)
			{
				// This is a case-sensitive substring test against the node text. The list items
				// are the TreeNode objects themselves, which the double-click handler reads back.
				if(node.Text.IndexOf(searchstring , 0) != -1)
					listBoxSearchResults.Items.Add(node);
			}
			this.panel4_panel2.Visible = true;
		}
		#endregion

		#region "Event Handlers"
		private void listBoxSearchResults_DoubleClick(object sender, System.EventArgs e)
		{
			TreeNode node = this.GetSearchSelectedItem();
			if(node == null)
				return;
			// EnsureVisible expands the node's ancestors and scrolls to it before selecting it,
			// which fires AfterSelect.
			node.EnsureVisible();
			this.treeView1.SelectedNode = node;
		}

		private void textBoxSearchString_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyData includes modifier keys, so Enter pressed with Shift or Ctrl does not start a
			// search.
			if(e.KeyData == Keys.Return )
			{
				this.FindNode();
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			this.ShowHideSearchResults();
		}

		public void ShowHideSearchResults()
		{
			this.panel4_panel2.Visible = !panel4_panel2.Visible;
		}

		private void splitter2_DoubleClick(object sender, System.EventArgs e)
		{
			this.ShowHideSearchResults();
		}

		#endregion

		#region "Popup Context Menu"
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			TreeNode node = this.GetSelectedNode();
			// FullPath joins the untrimmed texts of every node from the root, which is the form
			// FindNodeFull expects. Passing true keeps the text on the clipboard after the
			// application exits.
			Clipboard.SetDataObject(node.FullPath.ToString() , true);
		}
		#endregion

		private void panel3_Paint(object sender, PaintEventArgs e)
		{

		}
		#region MRU list handling
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			TreeNode node = this.GetSelectedNode();
			this.SavePath(node.FullPath.ToString());
		}

		//Under the registry
		private void SavePath(string s)
		{
			SavePath(s,"");
		}

		/// <summary>
		/// CreateSubKey opens the key or creates it. An empty name prompts the user for one, and a
		/// name that already exists is overwritten. PopulatePaths then reloads the list and,
		/// because of the last-saved entry, may move the selection.
		/// </summary>
		private void SavePath(string s,string name)
		{
			// under the registry
			string key = "SOFTWARE\\RENBEMEX\\OMS\\ObjectRunTimeTrackerMRU\\" + this.GetProcessName();
			RegistryKey root = Registry.CurrentUser.CreateSubKey(key);
			if(name.Length == 0)
				name = Interaction.InputBox("Please specify any Name" , "Path Name" , "" , 0,0);
			root.SetValue(name,s);
			root.Close();
			this.PopulatePaths();
		}

		//last saved
		private void SaveLastPath()
		{
			// Nothing is saved when no node is selected.
			if(this.treeView1.SelectedNode != null)
				this.SavePath(this.treeView1.SelectedNode.FullPath.ToString() , LAST_SAVED_NAME);
		}

		/// <summary>
		/// Returns the main module's file name, so saved paths are kept separately for each
		/// executable name.
		/// </summary>
		private string GetProcessName()
		{
			return System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
		}

		//for the MRU list
		private void PopulatePaths()
		{
			this.comboBoxSavedPaths.Items.Clear();
			string key = "SOFTWARE\\RENBEMEX\\OMS\\ObjectRunTimeTrackerMRU\\" + this.GetProcessName();
			// Values are read in the order the registry returns their names. Each entry except the
			// last-saved one becomes a NameValuePair in the combo box.
			RegistryKey root = Registry.CurrentUser.CreateSubKey(key);
			string[] ss = root.GetValueNames();
			foreach(string s in ss)
			{
				string path = root.GetValue(s).ToString();
				if(s == LAST_SAVED_NAME)
				{
					FindNodeFull(path);
					continue;
				}

				NameValuePair p = new NameValuePair(s,path);			
				comboBoxSavedPaths.Items.Add(p);
			}
			root.Close();
		}
		#endregion

		private void comboBoxSavedPaths_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
            NameValuePair p = (NameValuePair)(this.comboBoxSavedPaths.SelectedItem);
			// Navigates to the path stored under the chosen name, using the same segment walk as
			// the last-saved path.
			this.FindNodeFull(p.Value.ToString() );
		}

		private void ObjectRuntimeTracker_Load(object sender, System.EventArgs e)
		{
			// Runs after Inspect has added the root, so restoring the last-saved path can walk the
			// tree.
			this.PopulatePaths();			
		}

		private void ObjectRuntimeTracker_Closed(object sender, System.EventArgs e)
		{
            // Saves before the window is released, while the tree's selection can still be read.
            this.SaveLastPath();
		}
	}
}
