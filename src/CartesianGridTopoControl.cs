/*
 * Shows the Cartesian grid topography entries held by Pfs in an editable grid and keeps the
 * current entry in step with other views through named sync points on Controller.Syncer. Entries
 * are added and deleted with the navigator buttons, get a file from the dfs selection dialog
 * through the button column, and take their item from a per-row combo box. The show check box also
 * triggers a sync. SetData rebuilds the binding from Pfs and restores the row position. The
 * current row is mirrored into Pfs.CurrentObjectID whenever the binding source's current item
 * changes, and the delete and sync lookups read it from there.
 */
using System;
using System.IO;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui.Properties;

using System.Windows.Forms;
using LANNOLOR.Generic.DfsSelection.Constraints;
using LANNOLOR.Generic.DfsSelection.GUI;
using System.ComponentModel;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public partial class CartesianGridTopoControl : TabularControlBase
    {
        /// <summary>
        /// Format for generated IDs: index 1 gives "GT1", index 3 gives "GT3".
        /// </summary>
        private const string IDPrefix = @"GT{0}";

        public CartesianGridTopoControl()
        {
            InitializeComponent();
            AutoFocus = true;
            // Editing starts when a cell is entered, so the item combo box and the show check box
            // respond to the first click.
            gvTopoCartesianGrid.EditMode = DataGridViewEditMode.EditOnEnter;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public CartesianGridTopoListPfs Pfs
        {
            // Yields null when the stored object is not a CartesianGridTopoListPfs.
            get { return GetPfs() as CartesianGridTopoListPfs; }
            set { SetPfs(value); }
        }

        #region override methods
        protected override int GetHelpTopicID()
        {
            return base.GetHelpTopicID();
        }

        protected override void InitSyncRules(SetupEditorEx.Gui.SyncPump syncer)
        {
            syncer.SyncPoints["CartesianGridTopoList.General"].Synced += OnSyncedCurrentChanged;
            syncer.SyncPoints[@"CartesianGridTopoList.HideAndShow"].Synced += OnSynced;
        }

        private void OnSyncedCurrentChanged(object sender, SetupEditorEx.Gui.SyncContext context)
        {
            // Broadcasts from this control are ignored. Moving Position raises CurrentChanged,
            // which broadcasts on the same point with this control as sender, so the early return
            // stops that broadcast from coming back here.
            if (sender == this || !IsActive) return;

            var topo = context.Param as CartesianGridPfs;
            if (topo != null)
            {
                // The entry is found by its ObjectID, not by reference, so the matching row
                // becomes current.
                int indexOfSelected = Pfs.IndexOf(topo.ObjectID);
                bsForTopoCartesianGrid.Position = indexOfSelected;
            }
        }

        private void OnSynced(object sender, SetupEditorEx.Gui.SyncContext context)
        {
            if (sender == this || !IsActive) return;
            SetData();
        }

        private void OnSelectionChangeSynced(object sender, SetupEditorEx.Gui.SyncContext context)
        {
            if (sender == this && context.Param != Pfs && context.Param != Controller.Root) return;
            bsForTopoCartesianGrid.ResetBindings(false);
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();
            // The position is taken before the data source is replaced.
            int position = bsForTopoCartesianGrid.Position;
            bsForTopoCartesianGrid.DataSource = new SetupEditorEx.Data.BindingCollection<CartesianGridPfs>(Pfs);
            // Rebinding may move the grid to its first row; the row that was current stays current.
            bsForTopoCartesianGrid.Position = position;
            ResetSelectedCell();
        }
        #endregion

        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            CartesianGridPfs topo = new CartesianGridPfs(Controller.Root);
            // Takes the lowest free number. With GT1 and GT2 in use, index 3 gives GT3.
            for (int index = 1; index < Int32.MaxValue; index ++)
            {
                string id = string.Format(IDPrefix, index);
                if(!Pfs.Exists(r => r.ID == id))
                {
                    topo.ID = id;
                    break;
                }
            }

            Pfs.Add(topo);

            SetData();

            // Announces the new entry to other views as the current one.
            Controller.Syncer.RunSynced("CartesianGridTopoList.Current", this, Pfs[topo.ObjectID]);
        }

        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            CartesianGridPfs topo = bsForTopoCartesianGrid.Current as CartesianGridPfs;
            if (topo == null) return;
            // The delete broadcast runs before Remove, so the lookup by CurrentObjectID still
            // finds the entry and listeners see it.
            Controller.Syncer.RunSynced("CartesianGridTopoList.Delete", this, Pfs[Pfs.CurrentObjectID]);
            Pfs.Remove(topo);
            
            // Moves to whatever index Pfs now reports for its current object ID after the removal.
            bsForTopoCartesianGrid.Position = Pfs.IndexOf(Pfs.CurrentObjectID);
            SetData();

            ResetSelectedCell();
            SyncDataChanges();
        }

        /// <summary>
        /// Clears every selected cell, then selects the first cell of the current row. A Position
        /// of -1 (an empty list) leaves nothing selected.
        /// </summary>
        private void ResetSelectedCell()
        {
            if (gvTopoCartesianGrid != null && gvTopoCartesianGrid.SelectedCells != null && gvTopoCartesianGrid.SelectedCells.Count > 0)
            {
                foreach (DataGridViewCell cell in gvTopoCartesianGrid.SelectedCells)
                    cell.Selected = false;
            }
            if (gvTopoCartesianGrid != null && gvTopoCartesianGrid.Rows != null && bsForTopoCartesianGrid.Position > -1)
            {
                gvTopoCartesianGrid.Rows[bsForTopoCartesianGrid.Position].Cells[0].Selected = true;
            }
        } 

        private void SyncDataChanges()
        {
            Controller.Syncer.RunSynced("CartesianGridTopoList.Current", this, Pfs[Pfs.CurrentObjectID]);
        }

        private void gvTopoCartesianGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with RowIndex -1.
            if (e.RowIndex < 0) return;

            if (e.ColumnIndex == Select.Index)
            {
                CartesianGridPfs currentObject = bsForTopoCartesianGrid.Current as CartesianGridPfs;

                Constraints c = new Constraints();
                // Only files with one item of two dimensions can be picked.
                c.AddItemRequest().Dimensions = 2;
                using var dlg = new SelectDfsFileDialog(c);
                dlg.Filter = Resources.Topo_Cartesian_Grid_dfs2_Filter;
                // The previous file is preselected only while it still exists on disk.
                if (currentObject != null && !string.IsNullOrEmpty(currentObject.FileName) && File.Exists(currentObject.FileName))
                    dlg.FileName = currentObject.FileName;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    currentObject.FileName = dlg.FileName;
                    // GetFileInfo runs before the lookups below, which read ItemTypeList. The
                    // first chosen item becomes Item, and its type is looked up from that list.
                    currentObject.GetFileInfo();
                    currentObject.Item = dlg.ItemNumbers[0];
                    currentObject.Type = currentObject.ItemTypeList[currentObject.Item];

                    // Rebinding raises RowsAdded again, which reloads this row's combo box list
                    // and the read-only state of its show cell.
                    SetData();
                    SyncDataChanges();
                }
            }
            else if (e.ColumnIndex == showDataGridViewCheckBoxColumn.Index)
            {
                // The check box value is already in the bound object by this point, because the
                // dirty-state handler commits it at once.
                SetData();
                Controller.Syncer.RunSynced("CartesianGridTopoList.HideAndShow", this, Pfs[Pfs.CurrentObjectID]);
            }
        }

        private void gvTopoCartesianGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Without this commit, a check box or combo box change reaches the bound entry only
            // when the cell is left.
            gvTopoCartesianGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void gvTopoCartesianGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (gvTopoCartesianGrid.CurrentCell.ColumnIndex == itemDataGridViewTextBoxColumn.Index &&
                e.Control is ComboBox)
            {
                ComboBox cb = e.Control as ComboBox;
                // The grid reuses its editing control, so removing before adding keeps exactly one
                // subscription.
                cb.SelectedIndexChanged -= cb_SelectedIndexChanged;
                cb.SelectedIndexChanged += cb_SelectedIndexChanged;
            } 
        }

        private void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox && ((ComboBox)sender).SelectedItem != null)
            {
                CartesianGridPfs currentObject = bsForTopoCartesianGrid.Current as CartesianGridPfs;
                // The grid commits the pick only after this event, so the item is taken from the combo box.
                currentObject.Item = (int)((ComboBox)sender).SelectedItem;
                // Type is changed only when the list knows the chosen item, and is left as it was
                // otherwise.
                if (currentObject.ItemTypeList.ContainsKey(currentObject.Item))
                    currentObject.Type = currentObject.ItemTypeList[currentObject.Item];
                SyncDataChanges();                
            }
        }

        private void gvTopoCartesianGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Runs for each row in the added range, e.g. RowIndex 2 with RowCount 3 covers rows 2
            // to 4.
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                DataGridViewButtonCell cell = gvTopoCartesianGrid.Rows[i].Cells[Select.Index] as DataGridViewButtonCell;
                if (cell != null)
                    cell.Value = @"...";
                
                CartesianGridPfs topo = gvTopoCartesianGrid.Rows[i].DataBoundItem as CartesianGridPfs;

                var itemCell = gvTopoCartesianGrid.Rows[i].Cells[itemDataGridViewTextBoxColumn.Index] as DataGridViewComboBoxCell;
                // Each entry has its own item list, so the list is set per cell rather than on the
                // column.
                itemCell.DataSource = topo.ItemList;
                itemCell.Value = topo.Item;

                DataGridViewCheckBoxCell showCell = gvTopoCartesianGrid.Rows[i].Cells[showDataGridViewCheckBoxColumn.Index] as DataGridViewCheckBoxCell;
                // The show box can be ticked only once the entry has a file name.
                if (showCell != null)
                    showCell.ReadOnly = string.IsNullOrEmpty(topo.FileName);
            }
        }

        private void bsForTopoCartesianGrid_CurrentChanged(object sender, EventArgs e)
        {
            CartesianGridPfs topo = bsForTopoCartesianGrid.Current as CartesianGridPfs;
            if (topo == null) return;
            // Other handlers read Pfs.CurrentObjectID to find the current entry, so it is updated
            // before the broadcast.
            Pfs.CurrentObjectID = topo.ObjectID;
            Controller.Syncer.RunSynced("CartesianGridTopoList.General", this, Pfs[Pfs.CurrentObjectID]);
        }
    }
}
