/*
 * Lists cross-section entries in a grid bound through a binding source, with add and delete
 * buttons, a file picker button column and a show checkbox. Moving the current row sets
 * CurrentObjectID on the list and runs the General sync; a General sync from another sender moves
 * the row instead. Edits rebuild the binding through SetData, then run the Current, Delete or
 * HideAndShow sync points so other views follow. Handlers for syncs from other senders act only
 * while IsActive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui.Properties;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	public class CrossSectionControl : TabularControlBase
	{
		private IContainer components;
		private DataGridView gvCrossSection;
		private BindingNavigator navCrossSection;
		private ToolStripButton bindingNavigatorAddNewItem;
		private ToolStripButton bindingNavigatorDeleteItem;
		private BindingSource bsCrossSection;
		private DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
		private DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
		private DataGridViewCheckBoxColumn showDataGridViewCheckBoxColumn;
		private DataGridViewButtonColumn Select;

		/// <summary>
		/// Constructor
		/// </summary>
		public CrossSectionControl()
		{
			InitializeComponent();
			AutoFocus = true;
		}

		/// <summary>
		/// The model configuration.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		public CrossSectionListPfs Pfs
		{
			get { return GetPfs() as CrossSectionListPfs; }
			set { SetPfs(value); }
		}

		/// <summary>
		/// Gets the help topic ID.
		/// </summary>
		/// <returns>
		/// The help topic ID.
		/// </returns>
		protected override Int32 GetHelpTopicID()
		{
			return base.GetHelpTopicID();
		}

		/// <summary>
		/// Initializes the synchronization rules for this property control.
		/// </summary>
		/// <param name="syncer">The synchronization pump.</param>
		protected override void InitSyncRules(SyncPump syncer)
		{
			syncer.SyncPoints["CrossSectionListPfs.HideAndShow"].Synced += OnSynced;
			syncer.SyncPoints["CrossSectionListPfs.General"].Synced += OnSyncedCurrentChanged;
		}

		private void OnSyncedCurrentChanged(object sender, SyncContext context)
		{
			// Setting Position fires bsCrossSection_CurrentChanged, which runs General again with
			// this control as sender, and that echo is dropped by the sender test.
			if (sender == this || !IsActive)
				return;
			CrossSectionsPfs pfs = context.Param as CrossSectionsPfs;
			if (pfs != null)
			{
				var index = Pfs.IndexOf(pfs.ObjectID);
				bsCrossSection.Position = index;
			}
		}


		private void OnSynced(object sender, SyncContext context)
		{
			if (sender == this || !IsActive)
				return;
			SetData();
		}

		private void OnSelectionChangeSynced(object sender, SyncContext context)
		{
			if (sender == this && context.Param != Pfs &&
				context.Param != Controller.Root)
				return;

			//List has changed so just reset bindings
			bsCrossSection.ResetBindings(false);
		}

		private void SyncDataChanges()
		{
			// The entry sent is the one at CurrentObjectID, so the edited row must already be
			// current when this runs.
			Controller.Syncer.RunSynced("CrossSectionListPfs.Current", this, Pfs[Pfs.CurrentObjectID]);
		}

		/// <summary>
		/// Core SetData implementation.
        /// </summary>
        protected override void SetDataCore()
		{
			base.SetDataCore();
			int position = bsCrossSection.Position;
			// A fresh BindingCollection wraps the list on each call, so rows added or removed in
			// the list appear only after SetData.
			bsCrossSection.DataSource = new BindingCollection<CrossSectionsPfs>(Pfs);
			// Rebinding may move the grid to its first row; the row that was current stays current.
			bsCrossSection.Position = position;
		}

		/// <summary>
		/// Add new cross section button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
		{
            var newPfs = new CrossSectionsPfs(Controller.Root);

            const string idPrefix = "CT{0}";
           
            // The loop picks the first free ID of the form CT1, CT2 and so on; with CT1 and CT3
            // present it stops at i = 2 and assigns CT2.
            for (int i = 1; i < int.MaxValue; i++)
            {
                var id = string.Format(idPrefix, i);
                if (!Pfs.Exists(r => r.ID == id))
                {
                    newPfs.ID = id;                    
                    break;
                }
            }

			Pfs.Add(newPfs);
			SetData();
			// The new entry is sent by its own ObjectID, not by CurrentObjectID, since the row
			// move made by SetData may not have reached it.
			Controller.Syncer.RunSynced("CrossSectionListPfs.Current", this, Pfs[newPfs.ObjectID]);
		}

		/// <summary>
		/// Delete cross section button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
		{
			//Remove this cross section object from the list
			var pfs = bsCrossSection.Current as CrossSectionsPfs;
			// An empty grid has no current row, so nothing is synced or removed.
			if (pfs == null)
				return;

			// Delete runs before Remove, so listeners still find the entry in the list;
			// CurrentObjectID matches the grid row because bsCrossSection_CurrentChanged keeps
			// them in step.
			Controller.Syncer.RunSynced("CrossSectionListPfs.Delete", this, Pfs[Pfs.CurrentObjectID]);

			Pfs.Remove(pfs);

			// The binding moves to the row the list made current before it is rebuilt, which
			// updates CurrentObjectID before the current sync runs.
			bsCrossSection.Position = Pfs.IndexOf(Pfs.CurrentObjectID);
			SetData();
		    SyncDataChanges();
        }

		private void gvCrossSection_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
            // Clicks on the header row report index -1 and are ignored.
            if (e.RowIndex < 0)
				return;
			if (e.ColumnIndex == this.Select.Index)
			{
				var pfs = bsCrossSection.Current as CrossSectionsPfs;
				using var dlg = new OpenFileDialog();
				dlg.Filter = Resources.Topo_Cross_Section_xns11_Filter;
				// The dialog starts at the stored file only when that path exists on disk.
				if (pfs != null && !string.IsNullOrEmpty(pfs.FileName) && System.IO.File.Exists(pfs.FileName))
				{
					dlg.FileName = pfs.FileName;
				}
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					// The rebuild shows the new file name and also reruns
					// gvCrossSection_RowsAdded, which unlocks the Show checkbox now that a file is
					// set.
					pfs.FileName = dlg.FileName;
					SetData();
				    SyncDataChanges();
				}
			}
            else if (e.ColumnIndex == showDataGridViewCheckBoxColumn.Index)
            {
                // The checkbox value reaches the entry through the binding, committed by
                // gvCrossSection_CurrentCellDirtyStateChanged, so this only rebuilds and announces
                // the visibility change.
                SetData();
                Controller.Syncer.RunSynced("CrossSectionListPfs.HideAndShow", this, Pfs[Pfs.CurrentObjectID]);
            }
		}

		private void gvCrossSection_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			// Each added row gets "..." as its button text, and its Show checkbox is read-only
			// while the FileName cell is empty or null.
			for (int i = e.RowIndex; i < (e.RowIndex + e.RowCount); i++)
			{
				if (gvCrossSection.Rows[i].Cells[this.Select.Index] is DataGridViewButtonCell cell)
					cell.Value = @"...";

				if (gvCrossSection.Rows[i].Cells[showDataGridViewCheckBoxColumn.Index] is DataGridViewCheckBoxCell checkCell && gvCrossSection.Rows[i].Cells[fileNameDataGridViewTextBoxColumn.Index] is DataGridViewTextBoxCell fileNameCell)
				{
                    checkCell.ReadOnly = string.IsNullOrEmpty((string)fileNameCell.Value);
				}
			}
		}

		private void gvCrossSection_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Committing on every dirty change pushes a checkbox toggle into the bound entry at
			// once, instead of when the cell loses focus.
			gvCrossSection.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		/// <summary>
		/// Handle the CurrentChanged event for the binding source. Run syncing to various places depending
		/// on the current object being selected
		/// </summary>
		private void bsCrossSection_CurrentChanged(object sender, EventArgs e)
		{
            var pfs = bsCrossSection.Current as CrossSectionsPfs;

            if (pfs == null) 
                return;

		    // CurrentObjectID follows the grid row here, and SyncDataChanges and the delete
		    // handler both rely on it.
		    Pfs.CurrentObjectID = pfs.ObjectID;

            Controller.Syncer.RunSynced("CrossSectionListPfs.General", this, Pfs[Pfs.CurrentObjectID]);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CrossSectionControl));
			navCrossSection = new BindingNavigator(components);
			bsCrossSection = new BindingSource(components);
			bindingNavigatorAddNewItem = new ToolStripButton();
			bindingNavigatorDeleteItem = new ToolStripButton();
			gvCrossSection = new DataGridView();
			iDDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			fileNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			showDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
			Select = new DataGridViewButtonColumn();
			((ISupportInitialize)navCrossSection).BeginInit();
			navCrossSection.SuspendLayout();
			((ISupportInitialize)bsCrossSection).BeginInit();
			((ISupportInitialize)gvCrossSection).BeginInit();
			this.SuspendLayout();
			// 
			// navCrossSection
			// 
			navCrossSection.AddNewItem = null;
			navCrossSection.BindingSource = bsCrossSection;
			navCrossSection.CountItem = null;
			navCrossSection.DeleteItem = null;
			navCrossSection.Items.AddRange(new ToolStripItem[] { bindingNavigatorAddNewItem, bindingNavigatorDeleteItem });
			resources.ApplyResources(navCrossSection, "navCrossSection");
			navCrossSection.MoveFirstItem = null;
			navCrossSection.MoveLastItem = null;
			navCrossSection.MoveNextItem = null;
			navCrossSection.MovePreviousItem = null;
			navCrossSection.Name = "navCrossSection";
			navCrossSection.PositionItem = null;
			// 
			// bsCrossSection
			// 
			bsCrossSection.DataSource = typeof(CrossSectionsPfs);
			bsCrossSection.CurrentChanged += new EventHandler(bsCrossSection_CurrentChanged);
			// 
			// bindingNavigatorAddNewItem
			// 
			bindingNavigatorAddNewItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(bindingNavigatorAddNewItem, "bindingNavigatorAddNewItem");
			bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
			bindingNavigatorAddNewItem.Click += new EventHandler(bindingNavigatorAddNewItem_Click);
			// 
			// bindingNavigatorDeleteItem
			// 
			bindingNavigatorDeleteItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(bindingNavigatorDeleteItem, "bindingNavigatorDeleteItem");
			bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
			bindingNavigatorDeleteItem.Click += new EventHandler(bindingNavigatorDeleteItem_Click);
			// 
			// gvCrossSection
			// 
			gvCrossSection.AutoGenerateColumns = false;
			gvCrossSection.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			gvCrossSection.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			gvCrossSection.Columns.AddRange(new DataGridViewColumn[] { iDDataGridViewTextBoxColumn, fileNameDataGridViewTextBoxColumn, showDataGridViewCheckBoxColumn, Select });
			gvCrossSection.DataSource = bsCrossSection;
			resources.ApplyResources(gvCrossSection, "gvCrossSection");
			gvCrossSection.Name = "gvCrossSection";
			gvCrossSection.CellContentClick += new DataGridViewCellEventHandler(gvCrossSection_CellContentClick);
			gvCrossSection.CurrentCellDirtyStateChanged += new EventHandler(gvCrossSection_CurrentCellDirtyStateChanged);
			gvCrossSection.RowsAdded += new DataGridViewRowsAddedEventHandler(gvCrossSection_RowsAdded);
			// 
			// iDDataGridViewTextBoxColumn
			// 
			iDDataGridViewTextBoxColumn.DataPropertyName = "ID";
			iDDataGridViewTextBoxColumn.FillWeight = 50F;
			resources.ApplyResources(iDDataGridViewTextBoxColumn, "iDDataGridViewTextBoxColumn");
			iDDataGridViewTextBoxColumn.Name = "iDDataGridViewTextBoxColumn";
			iDDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// fileNameDataGridViewTextBoxColumn
			// 
			fileNameDataGridViewTextBoxColumn.DataPropertyName = "FileName";
			fileNameDataGridViewTextBoxColumn.FillWeight = 350F;
			resources.ApplyResources(fileNameDataGridViewTextBoxColumn, "fileNameDataGridViewTextBoxColumn");
			fileNameDataGridViewTextBoxColumn.Name = "fileNameDataGridViewTextBoxColumn";
			fileNameDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// showDataGridViewCheckBoxColumn
			// 
			showDataGridViewCheckBoxColumn.DataPropertyName = "Show";
			showDataGridViewCheckBoxColumn.FillWeight = 50F;
			resources.ApplyResources(showDataGridViewCheckBoxColumn, "showDataGridViewCheckBoxColumn");
			showDataGridViewCheckBoxColumn.Name = "showDataGridViewCheckBoxColumn";
			// 
			// Select
			// 
			Select.FillWeight = 50F;
			resources.ApplyResources(Select, "Select");
			Select.Name = "Select";
			// 
			// CrossSectionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(gvCrossSection);
			this.Controls.Add(navCrossSection);
			this.Name = "CrossSectionControl";
			((ISupportInitialize)navCrossSection).EndInit();
			navCrossSection.ResumeLayout(false);
			navCrossSection.PerformLayout();
			((ISupportInitialize)bsCrossSection).EndInit();
			((ISupportInitialize)gvCrossSection).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
