/*
 * Shows a list of Cartesian flood-plain result entries in a property grid, with one expandable
 * group per entry and eight child rows under it, and writes edits to the item and show rows back
 * into the entry. SetDataCore rebuilds the whole grid from the Pfs list. GridValueChanged and
 * SelectedItemChanged update the entries and announce the change through the controller's syncer,
 * and the handlers registered in InitSyncRules rebuild the grid when another view announces a
 * change. Each row carries a number in Tag1 that says which field it shows and its owning entry in
 * Tag2, so the numbers assigned in SetDataCore must match the cases in GridValueChanged.
 */
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	/// <summary>
	/// Summary description for CartesianGridPropertityControl.
	/// </summary>
	public class CartesianGridPropertyControl : PropertyControlBase
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Row names come from the column header resources of CartesianGridControl. They also
		/// identify rows: GridValueChanged finds the type row by comparing its name with sType, so
		/// that row must be added under this same name.
		/// </summary>
		private string sID = Util.GetResourceString(typeof(CartesianGridControl), "iDDataGridViewTextBoxColumn.HeaderText");
		private string sFileName = Util.GetResourceString(typeof(CartesianGridControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
		private string sStartTime = Util.GetResourceString(typeof(CartesianGridControl), "startTimeDataGridViewTextBoxColumn.HeaderText");
		private string sEndTime = Util.GetResourceString(typeof(CartesianGridControl), "endTimeDataGridViewTextBoxColumn.HeaderText");
        private string sItem = Util.GetResourceString(typeof(CartesianGridControl), "itemDataGridViewTextBoxColumn.HeaderText");
		private string sType = Util.GetResourceString(typeof(CartesianGridControl), "typeDataGridViewTextBoxColumn.HeaderText");
		private string sProjection = Util.GetResourceString(typeof(CartesianGridControl), "projectionDataGridViewTextBoxColumn.HeaderText");
		private string sShow = Util.GetResourceString(typeof(CartesianGridControl), "showDataGridViewCheckBoxColumn.HeaderText");

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public CartesianGridPropertyControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Get or set the Pfs
		/// </summary>
		[Bindable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CartesianGridListPfs Pfs
		{
			get
			{
				// The "as" cast returns null when the stored object is not a CartesianGridListPfs,
				// and SetDataCore checks for this.
				return GetPfs() as CartesianGridListPfs;
			}
			set
			{
				SetPfs(value);
			}
		}

		#endregion

		#region Override methods

		/// <summary>
		/// The Init syncer rules.
		/// </summary>
		/// <param name="syncer"></param>
		protected override void InitSyncRules(SyncPump syncer)
		{
            // Both Current and General go to OnCurrentSynced, which also expands the group of the
            // announced entry. HideAndShow only rebuilds the grid.
            syncer.SyncPoints["CartesianGridListPfs.Current"].Synced += this.OnCurrentSynced;
            syncer.SyncPoints["CartesianGridListPfs.General"].Synced += this.OnCurrentSynced;
            syncer.SyncPoints["CartesianGridListPfs.HideAndShow"].Synced += this.OnSynced;
		}
		private void OnSynced(object sender, SyncContext context)
		{
			// Events this control raised itself are skipped, because the change already came from
			// its own grid.
			if (sender == this)
				return;

			SetData();


		}
        private void OnCurrentSynced(object sender, SyncContext context)
		{
			if (sender == this)
				return;

			SetData();

            // If the sync parameter is not a results entry, for example when it is null, the grid
            // is rebuilt but no group is expanded.
            CartesianFloodPlainResultsPfs current = context.Param as CartesianFloodPlainResultsPfs;
            if (null == current)
                return;

            this.ExpandGroup(current.ID);
		}

		/// <summary>
		/// The Set data.
		/// </summary>
		protected override void SetDataCore()
		{
			base.SetDataCore();

			// The exact type is compared, so a subclass of CartesianGridListPfs is ignored just
			// like null.
			if (null == this.Pfs || typeof(CartesianGridListPfs) != this.Pfs.GetType())
				return;

            // Every group row gets this same workspace title as its category.
            string title = this.Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);

            // Existing rows are cleared first, so each call rebuilds the grid from scratch and
            // does not add a second copy of the rows.
            this.lannolorSePropertyGrid.Item.Clear();
            foreach (CartesianFloodPlainResultsPfs cartesianFloodPlainResultsPfs in this.Pfs)
            {
                // The group row is keyed by the entry ID. Tag1 1 marks a group row, and
                // GridValueChanged has no case for it.
                LannolorSeProperty curGroupProperty = this.lannolorSePropertyGrid.Item.Add(cartesianFloodPlainResultsPfs.ID, string.Empty, true, title, cartesianFloodPlainResultsPfs.ID, true);
                curGroupProperty.IsBrowsable = true;
                curGroupProperty.Tag1 = 1;
                curGroupProperty.Tag2 = cartesianFloodPlainResultsPfs;

                LannolorSeProperty property = curGroupProperty.Children.Add(sID, cartesianFloodPlainResultsPfs.ID, true, cartesianFloodPlainResultsPfs.ID, cartesianFloodPlainResultsPfs.ID, true);
                property.Parent = curGroupProperty;
                property.Tag1 = 2;
                property.Tag2 = cartesianFloodPlainResultsPfs;

                property = curGroupProperty.Children.Add(sFileName, cartesianFloodPlainResultsPfs.FileName, true, cartesianFloodPlainResultsPfs.ID, cartesianFloodPlainResultsPfs.FileName, true);
                property.Parent = curGroupProperty;
                property.Tag1 = 3;
                property.Tag2 = cartesianFloodPlainResultsPfs;

                // DateTime.MinValue counts as unset and is shown as an empty cell. Any other value
                // uses the "G" format, which gives the culture's short date followed by its long
                // time.
                string sTime = (cartesianFloodPlainResultsPfs.StartTime == DateTime.MinValue) ? string.Empty : cartesianFloodPlainResultsPfs.StartTime.ToString("G");
                property = curGroupProperty.Children.Add(sStartTime, sTime, true, cartesianFloodPlainResultsPfs.ID, sTime, true);
                property.Parent = curGroupProperty;
                property.Tag1 = 4;
                property.Tag2 = cartesianFloodPlainResultsPfs;
                sTime = (cartesianFloodPlainResultsPfs.EndTime == DateTime.MinValue) ? string.Empty : cartesianFloodPlainResultsPfs.EndTime.ToString("G");
                property = curGroupProperty.Children.Add(sEndTime, sTime, true, cartesianFloodPlainResultsPfs.ID, sTime, true);
                property.Parent = curGroupProperty;
                property.Tag1 = 5;
                property.Tag2 = cartesianFloodPlainResultsPfs;

                // readOnly is passed in the same argument position where the other rows pass true.
                // As a result, only the Item and Show rows can be edited, and only when the entry
                // has a file name.
                bool readOnly = string.IsNullOrEmpty(cartesianFloodPlainResultsPfs.FileName);
                property = curGroupProperty.Children.Add(sItem, cartesianFloodPlainResultsPfs.Item, readOnly, cartesianFloodPlainResultsPfs.ID, cartesianFloodPlainResultsPfs.Item.ToString(), true);
                property.Parent = curGroupProperty;
                property.Tag1 = 6;
                property.Tag2 = cartesianFloodPlainResultsPfs;
                // The drop-down offers the entry's ItemList. GridValueChanged checks the chosen
                // value against this list again before accepting it.
                property.Choices = new LannolorSeChoices(cartesianFloodPlainResultsPfs.ItemList.ToArray());

                property = curGroupProperty.Children.Add(sType, cartesianFloodPlainResultsPfs.Type, true, cartesianFloodPlainResultsPfs.ID, cartesianFloodPlainResultsPfs.Type, true);
                property.Parent = curGroupProperty;
                property.Tag1 = 7;
                property.Tag2 = cartesianFloodPlainResultsPfs;

                property = curGroupProperty.Children.Add(sProjection, cartesianFloodPlainResultsPfs.Projection, true, cartesianFloodPlainResultsPfs.ID, cartesianFloodPlainResultsPfs.Projection, true);
                property.Parent = curGroupProperty;
                property.Tag1 = 8;
                property.Tag2 = cartesianFloodPlainResultsPfs;

                property = curGroupProperty.Children.Add(sShow, cartesianFloodPlainResultsPfs.Show, readOnly, cartesianFloodPlainResultsPfs.ID, cartesianFloodPlainResultsPfs.Show.ToString(), true);
                property.Parent = curGroupProperty;
                property.Tag1 = 9;
                property.Tag2 = cartesianFloodPlainResultsPfs;
            }
            this.lannolorSePropertyGrid.Refresh();
		}

		/// <summary>
		/// The GridValueChanged occurs when the values in LannolorPropertyGrid are changed
		/// </summary>
		/// <param name="property"></param>
		protected override void GridValueChanged(LannolorSeProperty property)
		{
			base.GridValueChanged(property);

            // Both group rows and child rows carry the owning entry in Tag2, so the edited row
            // leads straight back to its entry.
            CartesianFloodPlainResultsPfs cartesianFloodPlainResultsPfs = property.Tag2 as CartesianFloodPlainResultsPfs;
            switch ((int)property.Tag1)
            {
                // A Show edit is stored on the entry. The entry, looked up in Pfs by its ObjectID,
                // is then announced on HideAndShow so that other views can hide or show it.
                case 9:
                    cartesianFloodPlainResultsPfs.Show = (bool)property.Value;
                    
                    this.Controller.Syncer.RunSynced("CartesianGridListPfs.HideAndShow", this,
                        this.Pfs[cartesianFloodPlainResultsPfs.ObjectID]);
                    break;
                case 6:
                    // The item is accepted only if it is positive and present in ItemList. For
                    // example, with ItemList {1, 2} a value of 3 leaves the entry unchanged.
                    int item = (int)property.Value;
                    if (item > 0 && cartesianFloodPlainResultsPfs.ItemList.Contains(item))
                    {
                        cartesianFloodPlainResultsPfs.Item = item;
                        // The type is looked up in ItemTypeList, keyed by the new item. The Type
                        // row in the same group is then updated in place, so the grid shows the
                        // new type without a rebuild.
                        cartesianFloodPlainResultsPfs.Type = cartesianFloodPlainResultsPfs.ItemTypeList[cartesianFloodPlainResultsPfs.Item];

                        property.Parent.Children.Find(pro => pro.Name == this.sType).Value = cartesianFloodPlainResultsPfs.Type;
                    }
                    // Current is announced even when the item was rejected. Because the sender is
                    // this control, its own handler skips the rebuild.
                    this.Controller.Syncer.RunSynced("CartesianGridListPfs.Current", this,
                        this.Pfs[cartesianFloodPlainResultsPfs.ObjectID]);
                    break;
            }
		}

		/// <summary>
		/// The SelectedItemChanged
		/// </summary>
		/// <param name="property"></param>
		protected override void SelectedItemChanged(LannolorSeProperty property)
		{
            // Selecting any row in a group, whether the group row or a child, selects that group's
            // entry.
            if (property.Tag2 is CartesianFloodPlainResultsPfs)
            {
                CartesianFloodPlainResultsPfs cartesianFloodPlainResultsPfs = property.Tag2 as CartesianFloodPlainResultsPfs;

                // CurrentObjectID is updated and General is announced only when the selection
                // moves to a different entry, so further clicks inside the same group send
                // nothing.
                if (this.Pfs.CurrentObjectID != cartesianFloodPlainResultsPfs.ObjectID)
                {

                    this.Pfs.CurrentObjectID = cartesianFloodPlainResultsPfs.ObjectID;
                    this.Controller.Syncer.RunSynced("CartesianGridListPfs.General", this, this.Pfs[this.Pfs.CurrentObjectID]);
                }
            }
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose call, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			// 
			// CartesianGridPropertyControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
