using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.SetupEditorEx.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// Tabular control of the flexible mesh result files (.dfsu): one row per file, with its item.
    /// </summary>
    public partial class FlexibleMeshControl : TabularControlBase
    {
        private const String IDPrefix = "MR{0}";

        public FlexibleMeshControl()
        {
            InitializeComponent();
            AutoFocus = true;
            // The cell enters edit mode on focus, so the item combo opens without an extra click.
            this.gvFlexibleMesh.EditMode = DataGridViewEditMode.EditOnEnter;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public FlexibleMeshListPfs Pfs
        {
            get { return this.GetPfs() as FlexibleMeshListPfs; }
            set { this.SetPfs(value); }
        }

        protected override void InitSyncRules(SyncPump syncer)
        {
            syncer.SyncPoints["FlexibleMeshListPfs.HideAndShow"].Synced += new SyncedDelegate(this.OnSynced);
            syncer.SyncPoints["FlexibleMeshListPfs.General"].Synced += new SyncedDelegate(this.OnSyncedCurrentChanged);
        }

        private void OnSyncedCurrentChanged(object sender, SyncContext context)
        {
            // Own notifications and those arriving while inactive are ignored.
            if (sender == this || !IsActive)
                return;
            FlexibleMeshResultsPfs pfs = context.Param as FlexibleMeshResultsPfs;
            if (pfs != null)
                bsForFlexibleMesh.Position = this.Pfs.IndexOf(pfs.ObjectID);
        }

        private void OnSynced(object sender, SyncContext context)
        {
            if (sender == this || !IsActive)
                return;
            this.SetData();
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();
            int position = this.bsForFlexibleMesh.Position;
            this.bsForFlexibleMesh.DataSource = new BindingCollection<FlexibleMeshResultsPfs>(this.Pfs);
            // Rebinding may move the grid to its first row; the row that was current stays current.
            this.bsForFlexibleMesh.Position = position;
        }

        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            FlexibleMeshResultsPfs newPfs = new FlexibleMeshResultsPfs(this.Controller.Root);
            // The lowest unused number is taken, so gaps left by deletions are reused.
            for (Int32 i = 1; i < Int32.MaxValue; i++)
            {
                String id = String.Format(IDPrefix, i);
                if (!this.Pfs.Exists(r => r.ID == id))
                {
                    newPfs.ID = id;
                    break;
                }
            }
            this.Pfs.Add(newPfs);
            this.SetData();
            Controller.Syncer.RunSynced("FlexibleMeshListPfs.Current", this, this.Pfs[newPfs.ObjectID]);
        }

        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            FlexibleMeshResultsPfs pfs = this.bsForFlexibleMesh.Current as FlexibleMeshResultsPfs;
            if (pfs == null)
                return;
            // Sent before Remove so listeners can still find the entry.
            Controller.Syncer.RunSynced("FlexibleMeshListPfs.Delete", this, this.Pfs[this.Pfs.CurrentObjectID]);
            this.Pfs.Remove(pfs);
            bsForFlexibleMesh.Position = this.Pfs.IndexOf(this.Pfs.CurrentObjectID);
            SetData();
            SyncDataChanges();
        }

        private void SyncDataChanges()
        {
            Controller.Syncer.RunSynced("FlexibleMeshListPfs.Current", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }

        private void gvFlexibleMesh_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                DataGridViewRow row = gvFlexibleMesh.Rows[i];
                row.Cells[Select.Index].Value = "...";
                FlexibleMeshResultsPfs pfs = row.DataBoundItem as FlexibleMeshResultsPfs;
                // Each row has its own item list, taken from its file.
                DataGridViewComboBoxCell itemCell = row.Cells[this.itemDataGridViewTextBoxColumn.Index] as DataGridViewComboBoxCell;
                if (pfs != null && itemCell != null)
                {
                    itemCell.DataSource = pfs.ItemList;
                    itemCell.Value = pfs.Item;
                }
                // Show cannot be ticked until a file has been chosen.
                row.Cells[this.showDataGridViewCheckBoxColumn.Index].ReadOnly = pfs == null || String.IsNullOrEmpty(pfs.FileName);
            }
        }

        private void gvFlexibleMesh_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            FlexibleMeshResultsPfs pfs = this.bsForFlexibleMesh.Current as FlexibleMeshResultsPfs;
            if (pfs == null)
                return;
            if (e.ColumnIndex == Select.Index)
            {
                using OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = Properties.Resources.Results_Flexible_Mesh_dfsu_Filter;
                if (!String.IsNullOrEmpty(pfs.FileName) && File.Exists(pfs.FileName))
                    dlg.FileName = pfs.FileName;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                // Reads items, times and projection (keeping the item if the file has it); a bad file is reported.
                string message = string.Empty;
                pfs.FileName = dlg.FileName;
                if (!pfs.GetFileInfo(ref message))
                    MessageBox.Show(this, message, Properties.Resources.Flood_Workbench, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetData();
                SyncDataChanges();
            }
            else if (e.ColumnIndex == this.showDataGridViewCheckBoxColumn.Index)
            {
                SetData();
                this.Controller.Syncer.RunSynced("FlexibleMeshListPfs.HideAndShow", this, this.Pfs[this.Pfs.CurrentObjectID]);
            }
        }

        private void gvFlexibleMesh_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox cb = e.Control as ComboBox;
            if (cb != null && gvFlexibleMesh.CurrentCell.ColumnIndex == this.itemDataGridViewTextBoxColumn.Index)
            {
                // The grid reuses its editing combo; one handler only.
                cb.SelectedIndexChanged -= new EventHandler(cb_SelectedIndexChanged);
                cb.SelectedIndexChanged += new EventHandler(cb_SelectedIndexChanged);
            }
        }

        private void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            FlexibleMeshResultsPfs pfs = this.bsForFlexibleMesh.Current as FlexibleMeshResultsPfs;
            if (cb == null || cb.SelectedItem == null || pfs == null)
                return;
            pfs.Item = (int)cb.SelectedItem; // the grid commits the pick only after this event
            if (pfs.ItemTypeList.ContainsKey(pfs.Item))
                pfs.Type = pfs.ItemTypeList[pfs.Item];
            SyncDataChanges();
        }

        private void gvFlexibleMesh_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // An item not (yet) in the row's list, e.g. before a file is chosen, is not an error.
            e.ThrowException = false;
        }

        private void gvFlexibleMesh_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits check box and combo edits at once, so the handlers see the new value.
            this.gvFlexibleMesh.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void bsForFlexibleMesh_CurrentChanged(object sender, EventArgs e)
        {
            FlexibleMeshResultsPfs pfs = this.bsForFlexibleMesh.Current as FlexibleMeshResultsPfs;
            if (pfs == null)
                return;
            this.Pfs.CurrentObjectID = pfs.ObjectID;
            Controller.Syncer.RunSynced("FlexibleMeshListPfs.General", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }

        private void gvFlexibleMesh_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || (e.ColumnIndex != this.startTimeDataGridViewTextBoxColumn.Index
                && e.ColumnIndex != this.endTimeDataGridViewTextBoxColumn.Index))
                return;
            // DateTime.MinValue means no file has been read: the time cells stay blank.
            FlexibleMeshResultsPfs pfs = this.gvFlexibleMesh.Rows[e.RowIndex].DataBoundItem as FlexibleMeshResultsPfs;
            if (pfs != null && pfs.StartTime == DateTime.MinValue)
            {
                e.Value = String.Empty;
                e.FormattingApplied = true;
            }
        }
    }
}
