/*
 * Edits a list of additional flooded areas in a grid: the list in Pfs is wrapped in a
 * BindingSource that feeds a five-column DataGridView, and a two-button tool strip adds and
 * deletes entries. The selected row is mirrored into Pfs.CurrentObjectID and announced on the
 * "General" sync point. Edits are announced through Controller.Syncer on the "Current", "Delete"
 * and "HideAndShow" points. Broadcasts from other senders on "HideAndShow" rebind the grid, and
 * those on "General" move its current row. A file is picked through a DFS dialog limited to
 * two-dimensional items, and the Show checkbox stays locked while a row has no file name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui.Properties;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.Generic.DfsSelection.Constraints;
using LANNOLOR.Generic.DfsSelection.GUI;
using System.IO;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// AdditionalAreaControl
    /// </summary>
    public class AdditionalAreaControl : TabularControlBase
    {
        /// <summary>
        /// Format for new IDs: the add handler fills {0} with 1, 2, 3 and so on, giving "AT1",
        /// "AT2".
        /// </summary>
        private const string IDPrefix = "AT{0}";
        private IContainer components;
        private DataGridView gvAdditionalArea;
        private BindingNavigator navAdditionalArea;
        private ToolStripButton bindingNavigatorAddNewItem;
        private ToolStripButton bindingNavigatorDeleteItem;
        private BindingSource bsAdditionalArea;
        private DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn projectionDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn showDataGridViewCheckBoxColumn;
        private DataGridViewButtonColumn Select;

        #region Create & Dispoase
        public AdditionalAreaControl()
        {
            this.InitializeComponent();
            this.AutoFocus = true;
            // EditOnEnter puts a cell into edit mode as soon as it gets focus, so one click on a
            // Show checkbox is enough to toggle it.
            this.gvAdditionalArea.EditMode = DataGridViewEditMode.EditOnEnter;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets/Sets Pfs
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public AdditionalFloodedAreaListPfs Pfs
        {
            get
            {
                return this.GetPfs() as AdditionalFloodedAreaListPfs;
            }
            set
            {
                this.SetPfs(value);
            }
        }
        #endregion
        #region Syncing
        protected override int GetHelpTopicID()
        {
            return base.GetHelpTopicID();
        }
        protected override void InitSyncRules(SyncPump syncer)
        {
            // Both handlers ignore broadcasts from this control and any that arrive while it is
            // inactive.
            syncer.SyncPoints["AdditionalFloodedAreaListPfs.HideAndShow"].Synced += new SyncedDelegate(OnSynced);
            syncer.SyncPoints["AdditionalFloodedAreaListPfs.General"].Synced += new SyncedDelegate(OnSyncedCurrentChanged);
        }

        /// <summary>
        /// Moving Position raises CurrentChanged, which broadcasts "General" again with this
        /// control as sender; the sender check stops that echo from looping back here.
        /// </summary>
        private void OnSyncedCurrentChanged(object sender, SyncContext context)
        {
            if (sender == this)
                return;
            if (!this.IsActive)
                return;
            AdditionalFloodedAreaPfs p = context.Param as AdditionalFloodedAreaPfs;
            if (p != null)
            {
                // The lookup is by ObjectID, not by ID, so the row is found by object identity
                // even if two areas share an ID text.
                int i = this.Pfs.IndexOf(p.ObjectID);
                this.bsAdditionalArea.Position = i;
            }
        }

        void OnSynced(object sender, SyncContext context)
        {
            if (sender == this)
                return;
            if (!this.IsActive)
                return;
            this.SetData();
        }
        void OnSelectionChangeSynced(object sender, SyncContext context)
        {
            if (sender != this || context.Param == this.Pfs || context.Param == this.Controller.Root)
            {
                this.bsAdditionalArea.ResetBindings(false);
            }
        }

        /// <summary>
        /// Broadcasts the list's current area on "Current", which the property control listens to
        /// for its rebuild.
        /// </summary>
        void SyncDataChanges()
        {
            this.Controller.Syncer.RunSynced("AdditionalFloodedAreaListPfs.Current", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }
        #endregion
        #region Override method
        protected override void SetDataCore()
        {
            base.SetDataCore();
            int position = this.bsAdditionalArea.Position;
            // A fresh wrapper is bound on every call, so rows added to or removed from Pfs show up
            // after SetData.
            this.bsAdditionalArea.DataSource = new BindingCollection<AdditionalFloodedAreaPfs>(this.Pfs);
            // Rebinding may move the grid to its first row; the row that was current stays current.
            this.bsAdditionalArea.Position = position;
        }
        #endregion
        #region Button Actions
        /// <summary>
        /// Takes the first free number, counting from 1. For example, with AT1 and AT3 present, i=1
        /// is taken, i=2 is free, and the new area gets "AT2". The new area is then added, the grid
        /// is rebound and the area is broadcast on "Current".
        /// </summary>
        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {

            AdditionalFloodedAreaPfs p = new AdditionalFloodedAreaPfs(this.Controller.Root);
            for (int i = 1; i < int.MaxValue; i++)
            {
                string id = string.Format(IDPrefix, i);
                if (!this.Pfs.Exists(r => r.ID == id))
                {
                    p.ID = id;
                    break;
                }
            }

            this.Pfs.Add(p);
            this.SetData();
            this.Controller.Syncer.RunSynced("AdditionalFloodedAreaListPfs.Current", this, this.Pfs[p.ObjectID]);
        }

        /// <summary>
        /// CurrentChanged keeps CurrentObjectID in step with the grid row, so the "Delete"
        /// broadcast carries the area about to be removed. It goes out before Remove so that
        /// listeners can still find that area in the list.
        /// </summary>
        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            AdditionalFloodedAreaPfs p = this.bsAdditionalArea.Current as AdditionalFloodedAreaPfs;
            if (p == null)
                return;
            this.Controller.Syncer.RunSynced("AdditionalFloodedAreaListPfs.Delete", this, this.Pfs[this.Pfs.CurrentObjectID]);
            this.Pfs.Remove(p);
            this.bsAdditionalArea.Position = this.Pfs.IndexOf(this.Pfs.CurrentObjectID);
            this.SetData();
            this.SyncDataChanges();
        }

        /// <summary>
        /// RowIndex is -1 for header clicks, which are ignored.
        /// </summary>
        private void gvAdditionalArea_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex <0)
                return;
            if (e.ColumnIndex == this.Select.Index)
            {
                AdditionalFloodedAreaPfs p = this.bsAdditionalArea.Current as AdditionalFloodedAreaPfs;
                Constraints constr = new Constraints();
                ConstraintsItemRequest request = constr.AddItemRequest();
                request.Dimensions = 2;
                using SelectDfsFileDialog dlg = new SelectDfsFileDialog(constr);
                dlg.Filter = Resources.Topo_Additional_dfs2_Filter;
                // An old file name is offered as the default only while it still exists on disk.
                if (p != null && !string.IsNullOrEmpty(p.FileName) && File.Exists(p.FileName))
                {
                    dlg.FileName = p.FileName;
                }
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    p.FileName = dlg.FileName;
                    p.GetFileInfo();
                    this.SetData();
                    this.SyncDataChanges();
                    return;
                    
                }
            }
            else if (e.ColumnIndex == this.showDataGridViewCheckBoxColumn.Index)
            {
                // The grid is rebound before the broadcast; the dirty-state handler has already
                // committed the new Show value into the area.
                this.SetData();
                this.Controller.Syncer.RunSynced("AdditionalFloodedAreaListPfs.HideAndShow", this, this.Pfs[this.Pfs.CurrentObjectID]);
            }
        }

        /// <summary>
        /// Runs for each block of new rows: for RowIndex 2 and RowCount 3 it sets up rows 2, 3 and
        /// 4. The button column is unbound, so it gets its "..." caption here. Show is locked for a
        /// row whose FileName cell is empty. Each SetData rebinds and re-adds the rows, so the lock
        /// is recomputed after a file is picked.
        /// </summary>
        private void gvAdditionalArea_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                DataGridViewButtonCell cell = this.gvAdditionalArea.Rows[i].Cells[this.Select.Index] as DataGridViewButtonCell;
                if (cell != null)
                {
                    cell.Value = "...";
                }
                DataGridViewCheckBoxCell ck = this.gvAdditionalArea.Rows[i].Cells[this.showDataGridViewCheckBoxColumn.Index] as DataGridViewCheckBoxCell;
                DataGridViewTextBoxCell tb = this.gvAdditionalArea.Rows[i].Cells[this.fileNameDataGridViewTextBoxColumn.Index] as DataGridViewTextBoxCell;
                if (tb != null && ck != null)
                    ck.ReadOnly = string.IsNullOrEmpty((string)tb.Value);
            }
        }
        /// <summary>
        /// Commits the edit as soon as the cell turns dirty, so a checkbox toggle reaches the bound
        /// area right away instead of when the cell loses focus.
        /// </summary>
        private void gvAdditionalArea_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            this.gvAdditionalArea.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Current is null when the list is empty, and then nothing is recorded or broadcast.
        /// </summary>
        private void bsAdditionalArea_CurrentChanged(object sender, EventArgs e)
        {
            AdditionalFloodedAreaPfs p = this.bsAdditionalArea.Current as AdditionalFloodedAreaPfs;
            if (p == null)
                return;
            this.Pfs.CurrentObjectID = p.ObjectID;
            this.Controller.Syncer.RunSynced("AdditionalFloodedAreaListPfs.General", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Only the five declared columns appear, because AutoGenerateColumns is off, and the
        /// Select column has no DataPropertyName, so it is unbound. All built-in navigator items
        /// are set to null, so the two custom buttons and their handlers are the only actions. The
        /// BindingSource starts typed to AdditionalFloodedAreaPfs, so the columns can bind before
        /// any list is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdditionalAreaControl));
            this.gvAdditionalArea = new DataGridView();
            this.bsAdditionalArea = new BindingSource(this.components);
            this.navAdditionalArea = new BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new ToolStripButton();
            this.bindingNavigatorDeleteItem = new ToolStripButton();
            this.iDDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.fileNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.projectionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.showDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            this.Select = new DataGridViewButtonColumn();
            ((ISupportInitialize)(this.gvAdditionalArea)).BeginInit();
            ((ISupportInitialize)(this.bsAdditionalArea)).BeginInit();
            ((ISupportInitialize)(this.navAdditionalArea)).BeginInit();
            this.navAdditionalArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // gvAdditionalArea
            // 
            this.gvAdditionalArea.AutoGenerateColumns = false;
            this.gvAdditionalArea.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.gvAdditionalArea.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvAdditionalArea.Columns.AddRange(new DataGridViewColumn[] {
                this.iDDataGridViewTextBoxColumn,
                this.fileNameDataGridViewTextBoxColumn,
                this.projectionDataGridViewTextBoxColumn,
                this.showDataGridViewCheckBoxColumn,
                this.Select});
            this.gvAdditionalArea.DataSource = this.bsAdditionalArea;
            resources.ApplyResources(this.gvAdditionalArea, "gvAdditionalArea");
            this.gvAdditionalArea.Name = "gvAdditionalArea";
            this.gvAdditionalArea.CellContentClick += new DataGridViewCellEventHandler(this.gvAdditionalArea_CellContentClick);
            this.gvAdditionalArea.CurrentCellDirtyStateChanged += new EventHandler(this.gvAdditionalArea_CurrentCellDirtyStateChanged);
            this.gvAdditionalArea.RowsAdded += new DataGridViewRowsAddedEventHandler(this.gvAdditionalArea_RowsAdded);
            // 
            // bsAdditionalArea
            // 
            this.bsAdditionalArea.DataSource = typeof(AdditionalFloodedAreaPfs);
            this.bsAdditionalArea.CurrentChanged += new EventHandler(this.bsAdditionalArea_CurrentChanged);
            // 
            // navAdditionalArea
            // 
            this.navAdditionalArea.AddNewItem = null;
            this.navAdditionalArea.BindingSource = this.bsAdditionalArea;
            this.navAdditionalArea.CountItem = null;
            this.navAdditionalArea.DeleteItem = null;
            this.navAdditionalArea.Items.AddRange(new ToolStripItem[] {
                this.bindingNavigatorAddNewItem,
                this.bindingNavigatorDeleteItem});
            resources.ApplyResources(this.navAdditionalArea, "navAdditionalArea");
            this.navAdditionalArea.MoveFirstItem = null;
            this.navAdditionalArea.MoveLastItem = null;
            this.navAdditionalArea.MoveNextItem = null;
            this.navAdditionalArea.MovePreviousItem = null;
            this.navAdditionalArea.Name = "navAdditionalArea";
            this.navAdditionalArea.PositionItem = null;
            // 
            // bindingNavigatorAddNewItem
            // 
            this.bindingNavigatorAddNewItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorAddNewItem, "bindingNavigatorAddNewItem");
            this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
            this.bindingNavigatorAddNewItem.Click += new EventHandler(this.bindingNavigatorAddNewItem_Click);
            // 
            // bindingNavigatorDeleteItem
            // 
            this.bindingNavigatorDeleteItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorDeleteItem, "bindingNavigatorDeleteItem");
            this.bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
            this.bindingNavigatorDeleteItem.Click += new EventHandler(this.bindingNavigatorDeleteItem_Click);
            // 
            // iDDataGridViewTextBoxColumn
            // 
            this.iDDataGridViewTextBoxColumn.DataPropertyName = "ID";
            this.iDDataGridViewTextBoxColumn.FillWeight = 50F;
            resources.ApplyResources(this.iDDataGridViewTextBoxColumn, "iDDataGridViewTextBoxColumn");
            this.iDDataGridViewTextBoxColumn.Name = "iDDataGridViewTextBoxColumn";
            this.iDDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // fileNameDataGridViewTextBoxColumn
            // 
            this.fileNameDataGridViewTextBoxColumn.DataPropertyName = "FileName";
            this.fileNameDataGridViewTextBoxColumn.FillWeight = 300F;
            resources.ApplyResources(this.fileNameDataGridViewTextBoxColumn, "fileNameDataGridViewTextBoxColumn");
            this.fileNameDataGridViewTextBoxColumn.Name = "fileNameDataGridViewTextBoxColumn";
            this.fileNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // projectionDataGridViewTextBoxColumn
            // 
            this.projectionDataGridViewTextBoxColumn.DataPropertyName = "Projection";
            this.projectionDataGridViewTextBoxColumn.FillWeight = 90F;
            resources.ApplyResources(this.projectionDataGridViewTextBoxColumn, "projectionDataGridViewTextBoxColumn");
            this.projectionDataGridViewTextBoxColumn.Name = "projectionDataGridViewTextBoxColumn";
            this.projectionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // showDataGridViewCheckBoxColumn
            // 
            this.showDataGridViewCheckBoxColumn.DataPropertyName = "Show";
            this.showDataGridViewCheckBoxColumn.FillWeight = 50F;
            resources.ApplyResources(this.showDataGridViewCheckBoxColumn, "showDataGridViewCheckBoxColumn");
            this.showDataGridViewCheckBoxColumn.Name = "showDataGridViewCheckBoxColumn";
            // 
            // Select
            // 
            this.Select.FillWeight = 50F;
            resources.ApplyResources(this.Select, "Select");
            this.Select.Name = "Select";
            // 
            // AdditionalAreaControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gvAdditionalArea);
            this.Controls.Add(this.navAdditionalArea);
            this.Name = "AdditionalAreaControl";
            ((ISupportInitialize)(this.gvAdditionalArea)).EndInit();
            ((ISupportInitialize)(this.bsAdditionalArea)).EndInit();
            ((ISupportInitialize)(this.navAdditionalArea)).EndInit();
            this.navAdditionalArea.ResumeLayout(false);
            this.navAdditionalArea.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
