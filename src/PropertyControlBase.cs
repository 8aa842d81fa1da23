/*
 * Wraps a property grid in a property view. Value edits and selection changes in the grid are
 * filtered and handed to the virtual GridValueChanged and SelectedItemChanged hooks for
 * subclasses. Both grid handlers honour the isInternal flag inherited from PropertyViewBase, so
 * grid events raised while the view is already updating are ignored. Help lookup starts at the
 * selected property's settings object and climbs its parents to find a topic.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	public class PropertyControlBase : PropertyViewBase
	{
		private IContainer components;
		protected LannolorSePropertyGrid lannolorSePropertyGrid;

		/// <summary>
		/// Takes Tag2 of the selected property as its settings object when it is one, else Tag1. It
		/// then climbs Parent while the object is hidden and has no topic (a negative id). A
		/// visible object returns its own id even if that id is negative, and running out of
		/// parents falls back to the view's Pfs.
		/// </summary>
		protected override int GetHelpTopicID()
		{
			GridItem item = lannolorSePropertyGrid.SelectedGridItem;
			LannolorSePropertyDescriptor descriptor = (LannolorSePropertyDescriptor)item.PropertyDescriptor;
			if (descriptor == null)
				return Pfs.HelpTopicId;

			LannolorSePfsBase pfs = descriptor.CustomProperty.Tag2 is LannolorSePfsBase ? descriptor.CustomProperty.Tag2 as LannolorSePfsBase : descriptor.CustomProperty.Tag1 as LannolorSePfsBase;
			while (pfs != null && !pfs.GetVisible(PfsModuleIdent.None))
			{
				if (pfs.HelpTopicId >= 0)
					break;
				pfs = pfs.Parent;
			}
			if (pfs == null)
				return Pfs.HelpTopicId;

			return pfs.HelpTopicId;
		}

		public PropertyControlBase()
		{
			InitializeComponent();
			// Binds the grid to its own Item collection, which ClearPropertyView empties.
			lannolorSePropertyGrid.SelectedObject = lannolorSePropertyGrid.Item;
		}

		#region members
		protected override void SetPfs(LannolorSePfsBase val)
		{
			if (val == null)
				return;

			base.SetPfs(val);
		}

		override protected void ClearPropertyView()
		{
			lannolorSePropertyGrid.Item.Clear();
		}

		protected override void RefreshPropertyView()
		{
			lannolorSePropertyGrid.Refresh();
		}

		private void lannolorSePropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (!IsActive || isInternal)
				return;

			// The flag is restored in the finally block, so it stays correct when the hook throws
			// or the handler returns early.
			bool oldIsInternal = isInternal;
			isInternal = true;

			try
			{
				LannolorSePropertyDescriptor descriptor = e.ChangedItem.PropertyDescriptor as LannolorSePropertyDescriptor;
				if (descriptor == null)
					return;

				LannolorSeProperty property = descriptor.CustomProperty;

				// A change whose new value is null is not passed on.
				if (property.Value == null) return;

				GridValueChanged(property);
			}
			finally
			{
				isInternal = oldIsInternal;
			}
		}

		virtual protected void GridValueChanged(LannolorSeProperty property) { }

		private void lannolorSePropertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			if (!IsActive || isInternal)
				return;

			bool oldIsInternal = isInternal;
			isInternal = true;

			try
			{
				// Selecting a category row or any other item without this descriptor type is
				// ignored.
				LannolorSePropertyDescriptor descriptor = e.NewSelection.PropertyDescriptor as LannolorSePropertyDescriptor;
				if (descriptor == null)
					return;

				LannolorSeProperty property = descriptor.CustomProperty;
				if (property.Value == null)
					return;

				SelectedItemChanged(property);
			}
			finally
			{
				isInternal = oldIsInternal;
			}
		}

		virtual protected void SelectedItemChanged(LannolorSeProperty property) { }

		override protected void OnSyncedCurrentChangedCore(object sender, SyncContext context) { }

		/// <summary>
		/// Climbs to the grid's root, whose children are the categories because the grid sorts by
		/// category. Every second-level property labelled groupName is expanded and selected, and
		/// every other second-level item is collapsed.
		/// </summary>
		protected void ExpandGroup(string groupName)
		{
			GridItem selectedItem = lannolorSePropertyGrid.SelectedGridItem;
			while (selectedItem != null && selectedItem.Parent != null)
				selectedItem = selectedItem.Parent;

			if (selectedItem != null)
			{
				foreach (GridItem item in selectedItem.GridItems)
				{
					foreach (GridItem subItem in item.GridItems)
					{
						if (subItem.GridItemType == GridItemType.Property && subItem.Label == groupName)
						{
							subItem.Expanded = true;
							subItem.Select();
						}
						else
						{
							subItem.Expanded = false;
						}
					}
				}
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout with values taken from the resource file. The two grid events are wired
		/// at the end.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PropertyControlBase));
			this.lannolorSePropertyGrid = new LannolorSePropertyGrid();
			this.SuspendLayout();
			// 
			// lannolorSePropertyGrid
			// 
			this.lannolorSePropertyGrid.DocCommentDescription.AccessibleName = resources.GetString("lannolorSePropertyGrid.DocCommentDescription.AccessibleName");
			this.lannolorSePropertyGrid.DocCommentDescription.AutoEllipsis = true;
			this.lannolorSePropertyGrid.DocCommentDescription.Cursor = Cursors.Default;
			this.lannolorSePropertyGrid.DocCommentDescription.Location = (Point)resources.GetObject("lannolorSePropertyGrid.DocCommentDescription.Location");
			this.lannolorSePropertyGrid.DocCommentDescription.Name = "";
			this.lannolorSePropertyGrid.DocCommentDescription.Size = (Size)resources.GetObject("lannolorSePropertyGrid.DocCommentDescription.Size");
			this.lannolorSePropertyGrid.DocCommentDescription.TabIndex = (int)resources.GetObject("lannolorSePropertyGrid.DocCommentDescription.TabIndex");
			this.lannolorSePropertyGrid.DocCommentImage = null;
			this.lannolorSePropertyGrid.DocCommentTitle.Cursor = Cursors.Default;
			this.lannolorSePropertyGrid.DocCommentTitle.Font = (Font)resources.GetObject("lannolorSePropertyGrid.DocCommentTitle.Font");
			this.lannolorSePropertyGrid.DocCommentTitle.Location = (Point)resources.GetObject("lannolorSePropertyGrid.DocCommentTitle.Location");
			this.lannolorSePropertyGrid.DocCommentTitle.Name = "";
			this.lannolorSePropertyGrid.DocCommentTitle.Size = (Size)resources.GetObject("lannolorSePropertyGrid.DocCommentTitle.Size");
			this.lannolorSePropertyGrid.DocCommentTitle.TabIndex = (int)resources.GetObject("lannolorSePropertyGrid.DocCommentTitle.TabIndex");
			this.lannolorSePropertyGrid.DocCommentTitle.UseMnemonic = false;
			resources.ApplyResources(this.lannolorSePropertyGrid, "lannolorSePropertyGrid");
			this.lannolorSePropertyGrid.LineColor = SystemColors.ControlLight;
			this.lannolorSePropertyGrid.Name = "lannolorSePropertyGrid";
			this.lannolorSePropertyGrid.PropertySort = PropertySort.Categorized;
			this.lannolorSePropertyGrid.SelectedObject = resources.GetObject("lannolorSePropertyGrid.SelectedObject");
			this.lannolorSePropertyGrid.ShowCustomProperties = true;
			this.lannolorSePropertyGrid.ToolbarVisible = false;
			// 
			// 
			// 
			this.lannolorSePropertyGrid.ToolStrip.AccessibleName = resources.GetString("lannolorSePropertyGrid.ToolStrip.AccessibleName");
			this.lannolorSePropertyGrid.ToolStrip.AccessibleRole = AccessibleRole.ToolBar;
			this.lannolorSePropertyGrid.ToolStrip.AllowMerge = false;
			this.lannolorSePropertyGrid.ToolStrip.AutoSize = (bool)resources.GetObject("lannolorSePropertyGrid.ToolStrip.AutoSize");
			this.lannolorSePropertyGrid.ToolStrip.CanOverflow = false;
			this.lannolorSePropertyGrid.ToolStrip.Dock = (DockStyle)resources.GetObject("lannolorSePropertyGrid.ToolStrip.Dock");
			this.lannolorSePropertyGrid.ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.lannolorSePropertyGrid.ToolStrip.Location = (Point)resources.GetObject("lannolorSePropertyGrid.ToolStrip.Location");
			this.lannolorSePropertyGrid.ToolStrip.Name = "";
			this.lannolorSePropertyGrid.ToolStrip.Padding = (Padding)resources.GetObject("lannolorSePropertyGrid.ToolStrip.Padding");
			this.lannolorSePropertyGrid.ToolStrip.Size = (Size)resources.GetObject("lannolorSePropertyGrid.ToolStrip.Size");
			this.lannolorSePropertyGrid.ToolStrip.TabIndex = (int)resources.GetObject("lannolorSePropertyGrid.ToolStrip.TabIndex");
			this.lannolorSePropertyGrid.ToolStrip.TabStop = true;
			this.lannolorSePropertyGrid.ToolStrip.Text = resources.GetString("lannolorSePropertyGrid.ToolStrip.Text");
			this.lannolorSePropertyGrid.ToolStrip.Visible = (bool)resources.GetObject("lannolorSePropertyGrid.ToolStrip.Visible");
			this.lannolorSePropertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.lannolorSePropertyGrid_PropertyValueChanged);
			this.lannolorSePropertyGrid.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(this.lannolorSePropertyGrid_SelectedGridItemChanged);
			// 
			// PropertyControlBase
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.lannolorSePropertyGrid);
			this.Name = "PropertyControlBase";
			this.ResumeLayout(false);
		}
	}
}
