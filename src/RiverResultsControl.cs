/*
 * Shows the entries of a RiverResultsListPfs in a grid bound through a BindingSource, and keeps
 * that list and the other editor views in step through named sync points. Actions here (add,
 * delete, choosing a file, toggling Show, moving the current row) update the Pfs list and its
 * CurrentObjectID, then call RunSynced so other views react. Sync events raised elsewhere either
 * move the current row or rebind through SetData. Handlers drop events whose sender is this
 * control, which keeps a broadcast from coming back and being handled again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui.Properties;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.SetupEditorEx.Data;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public partial class RiverResultsControl : TabularControlBase
    {
        /// <summary>
        /// Pattern for new entry IDs; {0} takes a running number, so the first candidates are
        /// "FR1", "FR2" and so on.
        /// </summary>
        private const string IDPrefix = "FR{0}";

        /// <summary>
        /// Initializes a new instance of the <see cref="RiverResultsControl"/> class.
        /// </summary>
        public RiverResultsControl()
        {
            this.InitializeComponent();
            AutoFocus = true;
        }

        /// <summary>
        /// Get or sets this control's Pfs.
        /// </summary>
        [Browsable(false)]
        [Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RiverResultsListPfs Pfs
        {
            // The stored pfs is read with an as-cast, so this gives null when the control holds
            // some other pfs type.
            get { return this.GetPfs() as RiverResultsListPfs; }
            set { this.SetPfs(value); }
        }

        protected override Int32 GetHelpTopicID()
        {
            return base.GetHelpTopicID();
        }

        protected override void InitSyncRules(LANNOLOR.SetupEditorEx.Gui.SyncPump syncer)
        {
            // A "General" event only moves the current row, while a "HideAndShow" event rebinds
            // the whole grid.
            syncer.SyncPoints["RiverResultsListPfs.General"].Synced += OnSyncedCurrentChanged;
            syncer.SyncPoints["RiverResultsListPfs.HideAndShow"].Synced += OnSynced;
        }

        private void OnSyncedCurrentChanged(object sender, SyncContext context)
        {
            // Without the sender check, setting Position would fire CurrentChanged, which raises
            // "General" again from this control.
            if (sender == this || this.IsActive == false) return;

            if (context.Param is RiverResultsPfs)
            {
                int position = Pfs.IndexOf(((RiverResultsPfs)context.Param).ObjectID);

                this.bindingSourceRiverResults.Position = position;
            }
        }

        private void OnSynced(object sender, SyncContext context)
        {
            if (sender == this || this.IsActive == false) return;

            this.SetData();
        }

        private void OnSelectionChangeSynced(object sender, SyncContext context)
        {
            if (sender == this && !ReferenceEquals(context.Param, this.Pfs) && !ReferenceEquals(context.Param, this.Controller.Root)) return;
            this.bindingSourceRiverResults.ResetBindings(false);
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();
            //binding to the RiverResultsPfs
            int position = this.bindingSourceRiverResults.Position;
            // A new BindingCollection wraps the list on every call, so the position saved just
            // before is put back afterwards.
            this.bindingSourceRiverResults.DataSource = new BindingCollection<RiverResultsPfs>(this.Pfs);
            // Rebinding may move the grid to its first row; the row that was current stays current.
            this.bindingSourceRiverResults.Position = position;
        }

        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            RiverResultsPfs pfs = new RiverResultsPfs(this.Controller.Root);
            // Takes the lowest number whose ID no existing entry uses; with FR1 and FR3 present,
            // the new entry gets FR2.
            for (int i = 1; i < Int32.MaxValue; i++)
            {
                var id = string.Format(IDPrefix, i);
                if (!this.Pfs.Exists((r) => r.ID == id))
                {
                    pfs.ID = id;
                    break;
                }
            }
            this.Pfs.Add(pfs);

            this.SetData();

            // Broadcasts the new entry, looked up again by ObjectID, only after SetData has
            // rebound the grid so it already shows the row.
            this.Controller.Syncer.RunSynced("RiverResultsListPfs.Current", this, this.Pfs[pfs.ObjectID]);
        }

        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            // only selected RiverResultsPfs can be deleted.
            RiverResultsPfs selected = this.bindingSourceRiverResults.Current as RiverResultsPfs;

            // With no current row there is nothing to delete and no sync is sent.
            if (selected == null) return;

            // delete all shows mapobjects
            this.Controller.Syncer.RunSynced("RiverResultsListPfs.Delete", this, this.Pfs[this.Pfs.CurrentObjectID]);
            // The "Delete" broadcast just before this looks the entry up by CurrentObjectID, so it
            // has to run while the entry is still in the list.
            this.Pfs.Remove(selected);

            // rebind data
            this.bindingSourceRiverResults.Position = this.Pfs.IndexOf(this.Pfs.CurrentObjectID);
            this.SetData();

            // Announces whichever entry CurrentObjectID names after the removal and rebind.
            this.SyncDataChanges();
        }

        private void SyncDataChanges()
        {
            this.Controller.Syncer.RunSynced("RiverResultsListPfs.Current", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }

        private void gvRiverResults_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Handles only the block of rows just added, from RowIndex through RowIndex + RowCount
            // - 1.
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                // The Select column has no bound property, so each new row's button caption is set
                // here.
                DataGridViewButtonCell buttonCell = this.gvRiverResults.Rows[i].Cells[this.Select.Index] as DataGridViewButtonCell;
                if (buttonCell != null)
                    buttonCell.Value = "...";

                DataGridViewCheckBoxCell checkBoxCell = this.gvRiverResults.Rows[i].Cells[this.showDataGridViewCheckBoxColumn.Index] as DataGridViewCheckBoxCell;
                DataGridViewTextBoxCell textCell = this.gvRiverResults.Rows[i].Cells[this.fileNameDataGridViewTextBoxColumn.Index] as DataGridViewTextBoxCell;
                if (textCell != null && checkBoxCell != null)
                {
                    // Show stays locked until a file is chosen; for example, an entry just added
                    // with the add button has no FileName, so its check box is read-only.
                    checkBoxCell.ReadOnly = string.IsNullOrEmpty((string)textCell.Value);
                }
            }
        }

        private void gvRiverResults_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the column header arrive with RowIndex -1.
            if (e.RowIndex < 0) return;

            if (e.ColumnIndex == this.Select.Index)
            {
                RiverResultsPfs pfs = this.bindingSourceRiverResults.Current as RiverResultsPfs;

                using OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = Properties.Resources.Results_River_res1d_res11_Filter;
                // The dialog opens on the current file only when that file still exists on disk.
                if (pfs != null && !string.IsNullOrEmpty(pfs.FileName) && System.IO.File.Exists(pfs.FileName))
                {
                    dlg.FileName = pfs.FileName;
                }
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    pfs.FileName = dlg.FileName;
                    // The read-only columns are only refreshed by the SetData rebind that follows
                    // the GetFileInfo call.
                    pfs.GetFileInfo();
                    this.SetData();
                    this.SyncDataChanges();
                    return;
                }
            }
            else if (e.ColumnIndex == this.showDataGridViewCheckBoxColumn.Index)
            {
                // Rebinds so the grid reflects the Show value, then tells other views to hide or
                // show that entry.
                this.SetData();
                this.Controller.Syncer.RunSynced("RiverResultsListPfs.HideAndShow", this, this.Pfs[this.Pfs.CurrentObjectID]);
            }
        }

        /// <summary>
        /// add this to commit when the value is changed.
        /// </summary>
        private void gvRiverResults_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits on each dirty change, so a check box toggle reaches the bound Show property
            // at once rather than when the cell loses focus.
            this.gvRiverResults.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void bindingSourceRiverResults_CurrentChanged(object sender, EventArgs e)
        {
            RiverResultsPfs pfs = this.bindingSourceRiverResults.Current as RiverResultsPfs;
            if (pfs == null) return;
            // Delete and SyncDataChanges read CurrentObjectID, so it is kept equal to the grid's
            // current row here.
            this.Pfs.CurrentObjectID = pfs.ObjectID;
            this.Controller.Syncer.RunSynced("RiverResultsListPfs.General", this, this.Pfs[pfs.ObjectID]);
        }

        private void gvRiverResults_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == startTimeDataGridViewTextBoxColumn.Index || e.ColumnIndex == endTimeDataGridViewTextBoxColumn.Index)
            {
                RiverResultsPfs pfs = this.gvRiverResults.Rows[e.RowIndex].DataBoundItem as RiverResultsPfs;
                // Only StartTime is tested, even for the end column: an entry whose StartTime is
                // DateTime.MinValue shows both time cells empty instead of the year-1 date.
                if (pfs.StartTime == DateTime.MinValue)
                {
                    e.Value = string.Empty;
                    e.FormattingApplied = true;
                }
            }
        }
    }
}
