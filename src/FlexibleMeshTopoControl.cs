/*
 * Edits a FlexibleMeshTopoListPfs in a grid, one row per FlexibleMeshPfs entry. Each edit goes
 * straight into Pfs. The grid is then rebound through SetData, and the change is broadcast on the
 * controller's Syncer under named sync points. Incoming HideAndShow and General broadcasts from
 * other senders either rebind the grid or move its current row. Broadcasts sent by this control
 * itself, and any that arrive while it is inactive, are ignored. The grid's current row and
 * Pfs.CurrentObjectID are kept in step in both directions.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui.Properties;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// Tabular control of the terrain mesh files (.mesh): one row per file.
    /// </summary>
    public partial class FlexibleMeshTopoControl : TabularControlBase
    {
        /// <summary>
        /// The number replaces {0}, so 3 gives "MT3".
        /// </summary>
        private const string IDPrefix = "MT{0}";

        public FlexibleMeshTopoControl()
        {
            this.InitializeComponent();
            this.AutoFocus = true;
            // One click on the Show check box toggles it.
            this.gvFlexibleMeshTopo.EditMode = DataGridViewEditMode.EditOnEnter;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public FlexibleMeshTopoListPfs Pfs
        {
            // The as cast gives null if the base holds a value of another type.
            get { return this.GetPfs() as FlexibleMeshTopoListPfs; }
            set { this.SetPfs(value); }
        }

        protected override void InitSyncRules(SyncPump syncer)
        {
            syncer.SyncPoints["FlexibleMeshTopoListPfs.HideAndShow"].Synced += new SyncedDelegate(OnSynced);
            syncer.SyncPoints["FlexibleMeshTopoListPfs.General"].Synced += new SyncedDelegate(OnSyncedCurrentChanged);
        }

        private void OnSyncedCurrentChanged(object sender, SyncContext context)
        {
            // Skipping its own broadcasts matters here. bsFlexibleMeshTopo_CurrentChanged sends
            // General, and without this check the position would be set again from the control's
            // own change.
            if (sender == this || !this.IsActive)
                return;
            FlexibleMeshPfs p = context.Param as FlexibleMeshPfs;
            if (p != null)
                this.bsFlexibleMeshTopo.Position = this.Pfs.IndexOf(p.ObjectID);
        }

        void OnSynced(object sender, SyncContext context)
        {
            if (sender == this || !this.IsActive)
                return;
            this.SetData();
        }

        void SyncDataChanges()
        {
            // Broadcasts the entry named by Pfs.CurrentObjectID as Current.
            this.Controller.Syncer.RunSynced("FlexibleMeshTopoListPfs.Current", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();
            int position = this.bsFlexibleMeshTopo.Position;
            // Each call wraps Pfs in a new BindingCollection, so rows reflect the list as it is
            // now.
            this.bsFlexibleMeshTopo.DataSource = new BindingCollection<FlexibleMeshPfs>(this.Pfs);
            // Rebinding may move the grid to its first row; the row that was current stays current.
            this.bsFlexibleMeshTopo.Position = position;
        }

        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            FlexibleMeshPfs p = new FlexibleMeshPfs(this.Controller.Root);
            // The lowest unused number is taken, so gaps left by deletions are reused.
            for (int i = 1; i < int.MaxValue; i++)
            {
                // For example, if MT1 and MT3 exist, MT2 is taken.
                string id = string.Format(IDPrefix, i);
                if (!this.Pfs.Exists(r => r.ID == id))
                {
                    p.ID = id;
                    break;
                }
            }
            this.Pfs.Add(p);
            this.SetData();
            // The new entry is broadcast by its ObjectID, not by the grid position.
            this.Controller.Syncer.RunSynced("FlexibleMeshTopoListPfs.Current", this, this.Pfs[p.ObjectID]);
        }

        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            FlexibleMeshPfs p = this.bsFlexibleMeshTopo.Current as FlexibleMeshPfs;
            if (p == null)
                return;
            // Sent while the entry is still in the list, so listeners can find it.
            this.Controller.Syncer.RunSynced("FlexibleMeshTopoListPfs.Delete", this, this.Pfs[this.Pfs.CurrentObjectID]);
            this.Pfs.Remove(p);
            // After removal, the grid moves to the index of whatever Pfs.CurrentObjectID now
            // names.
            this.bsFlexibleMeshTopo.Position = this.Pfs.IndexOf(this.Pfs.CurrentObjectID);
            this.SetData();
            this.SyncDataChanges();
        }

        private void gvFlexibleMeshTopo_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            FlexibleMeshPfs p = this.bsFlexibleMeshTopo.Current as FlexibleMeshPfs;
            if (p == null)
                return;
            // The Select button column opens the mesh file chooser for the current entry.
            if (e.ColumnIndex == this.Select.Index)
            {
                using OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = Resources.Topo_Flexible_Mesh_mesh_Filter;
                // The old file is offered only if it still exists on disk.
                if (!string.IsNullOrEmpty(p.FileName) && File.Exists(p.FileName))
                    dlg.FileName = p.FileName;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                // Reads the projection shown in the grid; a bad file is reported.
                string message = string.Empty;
                p.FileName = dlg.FileName;
                // On failure GetFileInfo fills message. FileName keeps the chosen file either way.
                if (!p.GetFileInfo(ref message))
                    MessageBox.Show(this, message, Resources.Flood_Workbench, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.SetData();
                this.SyncDataChanges();
            }
            else if (e.ColumnIndex == this.showDataGridViewCheckBoxColumn.Index)
            {
                this.SetData();
                // Other controls registered for HideAndShow rebind, while this control skips its
                // own broadcast.
                this.Controller.Syncer.RunSynced("FlexibleMeshTopoListPfs.HideAndShow", this, this.Pfs[this.Pfs.CurrentObjectID]);
            }
        }

        private void gvFlexibleMeshTopo_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Rows without a file get a read-only Show box.
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                DataGridViewRow row = this.gvFlexibleMeshTopo.Rows[i];
                // The button column is not data-bound, so its "..." caption is set on each new
                // row.
                row.Cells[this.Select.Index].Value = "...";
                FlexibleMeshPfs p = row.DataBoundItem as FlexibleMeshPfs;
                // The Show box is also read-only when a row has no data item.
                row.Cells[this.showDataGridViewCheckBoxColumn.Index].ReadOnly = p == null || string.IsNullOrEmpty(p.FileName);
            }
        }

        private void gvFlexibleMeshTopo_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits the check box at once, not when the cell loses focus.
            this.gvFlexibleMeshTopo.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void bsFlexibleMeshTopo_CurrentChanged(object sender, EventArgs e)
        {
            FlexibleMeshPfs p = this.bsFlexibleMeshTopo.Current as FlexibleMeshPfs;
            if (p == null)
                return;
            // The current ID is set before the General broadcast, so Pfs.CurrentObjectID already
            // names this entry when listeners run.
            this.Pfs.CurrentObjectID = p.ObjectID;
            this.Controller.Syncer.RunSynced("FlexibleMeshTopoListPfs.General", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }
    }
}
