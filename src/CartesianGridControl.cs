/*
 * Edits a list of cartesian grid result entries in a grid bound through bsForCartesianGrid to a
 * BindingCollection that wraps the Pfs list. SetDataCore rebuilds that binding, and
 * bsForCartesianGrid_CurrentChanged copies the current row's ObjectID into Pfs.CurrentObjectID,
 * which the delete, file-pick and sync methods then read. Adding, deleting, picking a file,
 * changing the item or toggling Show updates the list and broadcasts through the Controller's
 * SyncPump under named sync points. InitSyncRules subscribes to "HideAndShow" and "General" so
 * that broadcasts from other senders rebind the grid or move its current row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.Generic.DfsSelection.Constraints;
using LANNOLOR.Generic.DfsSelection.GUI;
using System.IO;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public partial class CartesianGridControl : TabularControlBase
    {
        /// <summary>
        /// Format for generated IDs: index 3 gives "GR3".
        /// </summary>
        private const String IDPrefix = "GR{0}";

        /// <summary>
        /// EditOnEnter starts editing as soon as a cell gets focus, so the item combo box and the
        /// Show checkbox respond to the first click.
        /// </summary>
        public CartesianGridControl()
        {
            InitializeComponent();
            AutoFocus = true;
            this.gvCartesianGrid.EditMode = DataGridViewEditMode.EditOnEnter;
        }

        /// <summary>
        /// Typed view of the base class's stored object, hidden from the designer and property
        /// grid. The getter uses an as-cast, so it returns null when the stored object is not a
        /// CartesianGridListPfs.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public CartesianGridListPfs Pfs
        {
            get
            {
                return this.GetPfs() as CartesianGridListPfs;
            }
            set
            {
                this.SetPfs(value);
            }
        }

        protected override int GetHelpTopicID()
        {
            return base.GetHelpTopicID();
        }

        /// <summary>
        /// A "HideAndShow" broadcast triggers a full rebind, and a "General" broadcast moves the
        /// current row.
        /// </summary>
        protected override void InitSyncRules(SyncPump syncer)
        {
            syncer.SyncPoints["CartesianGridListPfs.HideAndShow"].Synced += new SyncedDelegate(this.OnSynced);
            syncer.SyncPoints["CartesianGridListPfs.General"].Synced += new SyncedDelegate(this.OnSyncedCurrentChanged);
        }

        /// <summary>
        /// Skips its own broadcasts. bsForCartesianGrid_CurrentChanged fires "General" with this as
        /// sender, so the position change made here does not loop back into this handler.
        /// </summary>
        private void OnSyncedCurrentChanged(object sender, SyncContext context)
        {
            if (sender == this || !IsActive)
                return;

            CartesianFloodPlainResultsPfs pfs = context.Param as CartesianFloodPlainResultsPfs;
            if (pfs != null)
            {
                // Looks up the entry by ObjectID and uses the resulting index as the new binding
                // position.
                int index = this.Pfs.IndexOf(pfs.ObjectID);
                bsForCartesianGrid.Position = index;
            }
        }

        /// <summary>
        /// Another sender changed visibility, so the grid is rebuilt from the list.
        /// </summary>
        private void OnSynced(object sender, SyncContext context)
        {
            if (sender == this || !IsActive)
                return;

            this.SetData();

        }

        private void OnSelectionChangeSynced(object sender, SyncContext context)
        {
            if ((sender == this) && (context.Param != this.Pfs && context.Param != this.Controller.Root))
                return;

            this.bsForCartesianGrid.ResetBindings(false);
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();
            int position = this.bsForCartesianGrid.Position;
            this.bsForCartesianGrid.DataSource = new BindingCollection<CartesianFloodPlainResultsPfs>(this.Pfs);
            // Rebinding may move the grid to its first row; the row that was current stays current.
            this.bsForCartesianGrid.Position = position;
            // After rebinding, moves the selection highlight to the first cell of the restored
            // current row.
            ResetSelectedCell();
        }

        /// <summary>
        /// Picks the smallest unused GRn ID starting at 1. With GR1 and GR3 present, GR2 is chosen.
        /// If no free number is found, the entry keeps the ID its constructor gave it.
        /// </summary>
        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            CartesianFloodPlainResultsPfs newPfs = new CartesianFloodPlainResultsPfs(this.Controller.Root);

            for (Int32 i = 1; i < Int32.MaxValue; i++)
            {
                String id = String.Format(IDPrefix, i);
                if (!this.Pfs.Exists(r => r.ID == id))
                {
                    newPfs.ID = id;
                    break;
                }
            }

            // The new entry is added and the grid rebound before the broadcast, so listeners can
            // find the entry in the list.
            this.Pfs.Add(newPfs);
            this.SetData();

            Controller.Syncer.RunSynced("CartesianGridListPfs.Current", this, this.Pfs[newPfs.ObjectID]);
        }

        /// <summary>
        /// Does nothing when no row is current.
        /// </summary>
        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            CartesianFloodPlainResultsPfs pfs = this.bsForCartesianGrid.Current as CartesianFloodPlainResultsPfs;
            if (pfs == null)
                return;

            // "Delete" is broadcast before removal, so listeners get the entry while it is still
            // in the list. Pfs.CurrentObjectID matches the current row through
            // bsForCartesianGrid_CurrentChanged.
            Controller.Syncer.RunSynced("CartesianGridListPfs.Delete", this, this.Pfs[this.Pfs.CurrentObjectID]);

            this.Pfs.Remove(pfs);
            this.bsForCartesianGrid.Position = this.Pfs.IndexOf(this.Pfs.CurrentObjectID);
            SetData();
            ResetSelectedCell();

            // Broadcasts whichever entry is current after the removal.
            SyncDataChanges();
        }

        /// <summary>
        /// Clears every selected cell, then selects the first cell of the row at the binding
        /// position. When the position is -1, as with an empty list, nothing is selected.
        /// </summary>
        private void ResetSelectedCell()
        {
            if (this.gvCartesianGrid != null && this.gvCartesianGrid.SelectedCells != null && this.gvCartesianGrid.SelectedCells.Count > 0)
            {
                foreach (DataGridViewCell cell in this.gvCartesianGrid.SelectedCells)
                {
                    cell.Selected = false;
                }
            }

            if (this.gvCartesianGrid != null && this.gvCartesianGrid.Rows != null && this.bsForCartesianGrid.Position > -1)
            {
                this.gvCartesianGrid.Rows[this.bsForCartesianGrid.Position].Cells[0].Selected = true;
            }
        }

        /// <summary>
        /// Tells listeners the current entry's data changed, using Pfs.CurrentObjectID to look it
        /// up.
        /// </summary>
        private void SyncDataChanges()
        {
            Controller.Syncer.RunSynced("CartesianGridListPfs.Current", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }

        /// <summary>
        /// Runs once per added row. With RowIndex 2 and RowCount 3, rows 2, 3 and 4 are handled.
        /// </summary>
        private void gvCartesianGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                //Select column
                DataGridViewButtonCell buttonCell = gvCartesianGrid.Rows[i].Cells[Select.Index] as DataGridViewButtonCell;
                if (buttonCell != null)
                {
                    buttonCell.Value = "...";
                }

                //Item column
                CartesianFloodPlainResultsPfs pfs = gvCartesianGrid.Rows[i].DataBoundItem as CartesianFloodPlainResultsPfs;
                DataGridViewComboBoxCell itemComboboxCell = gvCartesianGrid.Rows[i].Cells[this.itemDataGridViewTextBoxColumn.Index] as DataGridViewComboBoxCell;
                // Each row gets its own item list, because the items available depend on that
                // entry's file.
                itemComboboxCell.DataSource = pfs.ItemList;
                itemComboboxCell.Value = pfs.Item;

                //Show column
                DataGridViewCheckBoxCell showCheckboxCell = gvCartesianGrid.Rows[i].Cells[this.showDataGridViewCheckBoxColumn.Index] as DataGridViewCheckBoxCell;

                //ReadOnly
                DataGridViewTextBoxCell fileNameTextBoxCell = gvCartesianGrid.Rows[i].Cells[this.fileNameDataGridViewTextBoxColumn.Index] as DataGridViewTextBoxCell;
                if (fileNameTextBoxCell != null && showCheckboxCell != null)
                {
                    // The Show checkbox stays locked while the file name is null or empty, so an
                    // entry without a file cannot be toggled.
                    showCheckboxCell.ReadOnly = String.IsNullOrEmpty((String)fileNameTextBoxCell.Value);
                }

            }
        }

        /// <summary>
        /// Header clicks have row index -1 and are ignored.
        /// </summary>
        private void gvCartesianGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex == Select.Index)
            {
                CartesianFloodPlainResultsPfs pfs = this.bsForCartesianGrid.Current as CartesianFloodPlainResultsPfs;
                // The dialog is constrained to a single item request.
                Constraints constraints = new Constraints();
                constraints.AddItemRequest().SelectionDescr = "Cartesian grid item";

                using SelectDfsFileDialog dlg = new SelectDfsFileDialog(constraints);
                dlg.Filter = Properties.Resources.Results_Cartesian_Grid_dfs2_Filter;

                //try to match the filename
                if (pfs != null && !String.IsNullOrEmpty(pfs.FileName) && System.IO.File.Exists(pfs.FileName))
                {
                    dlg.FileName = pfs.FileName;
                }

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Reads the file's info before using ItemTypeList. The type is then looked up
                    // with the first chosen item number as the key.
                    pfs.FileName = dlg.FileName;
                    pfs.GetFileInfo();
                    pfs.Item = dlg.ItemNumbers[0];
                    pfs.Type = pfs.ItemTypeList[pfs.Item];

                    SetData();
                    SyncDataChanges();
                }
            }
            else if (e.ColumnIndex == this.showDataGridViewCheckBoxColumn.Index)
            {
                // The checkbox value has already been committed by
                // gvCartesianGrid_CurrentCellDirtyStateChanged, so the rebind and the
                // "HideAndShow" broadcast both see the new state.
                SetData();
                this.Controller.Syncer.RunSynced("CartesianGridListPfs.HideAndShow", this, this.Pfs[this.Pfs.CurrentObjectID]);
            }
        }

        /// <summary>
        /// The grid reuses its editing control between edits, so the handler is removed before it
        /// is added to keep exactly one subscription.
        /// </summary>
        private void gvCartesianGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (gvCartesianGrid.CurrentCell.ColumnIndex == this.itemDataGridViewTextBoxColumn.Index)
            {
                if (e.Control is ComboBox)
                {
                    ComboBox cb = e.Control as ComboBox;
                    cb.SelectedIndexChanged -= new EventHandler(cb_SelectedIndexChanged);
                    cb.SelectedIndexChanged += new EventHandler(cb_SelectedIndexChanged);
                }
            }
        }

        private void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox)
            {
                ComboBox cb = sender as ComboBox;
                if (cb.SelectedItem == null)
                {
                    return;
                }

                CartesianFloodPlainResultsPfs pfs = this.bsForCartesianGrid.Current as CartesianFloodPlainResultsPfs;
                // The grid commits the pick only after this event, so the item is taken from the combo box.
                pfs.Item = (int)cb.SelectedItem;
                // The type is updated only when the item number has an entry in ItemTypeList;
                // otherwise the previous Type is kept.
                if (pfs.ItemTypeList.ContainsKey(pfs.Item))
                {
                    pfs.Type = pfs.ItemTypeList[pfs.Item];
                }

                SyncDataChanges();
            }
        }

        /// <summary>
        /// Shows the context flags of the failed operation, such as formatting, parsing or commit,
        /// in a message box.
        /// </summary>
        private void gvCartesianGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Context.ToString());
        }

        /// <summary>
        /// Pushes checkbox and combo edits to the bound entry as soon as the cell becomes dirty,
        /// instead of waiting for the cell to lose focus.
        /// </summary>
        private void gvCartesianGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            this.gvCartesianGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Ignores the change when no entry is current. Otherwise it records the current entry so
        /// methods that read Pfs.CurrentObjectID act on it, then broadcasts "General".
        /// </summary>
        private void bsForCartesianGrid_CurrentChanged(object sender, EventArgs e)
        {
            CartesianFloodPlainResultsPfs pfs = this.bsForCartesianGrid.Current as CartesianFloodPlainResultsPfs;
            if (pfs == null)
            {
                return;
            }
            this.Pfs.CurrentObjectID = pfs.ObjectID;
            Controller.Syncer.RunSynced("CartesianGridListPfs.General", this, this.Pfs[this.Pfs.CurrentObjectID]);
        }

        /// <summary>
        /// Both the start and end columns are blanked when StartTime equals DateTime.MinValue;
        /// EndTime itself is not checked. Setting FormattingApplied stops the grid from applying
        /// the "G" format to the value.
        /// </summary>
        private void gvCartesianGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if ((e.ColumnIndex == this.startTimeDataGridViewTextBoxColumn.Index)
                || (e.ColumnIndex == this.endTimeDataGridViewTextBoxColumn.Index))
            {
                CartesianFloodPlainResultsPfs pfs = this.gvCartesianGrid.Rows[e.RowIndex].DataBoundItem as CartesianFloodPlainResultsPfs;
                if (pfs.StartTime == DateTime.MinValue)
                {
                    e.Value = String.Empty;
                    e.FormattingApplied = true;
                }
            }
        }
    }
}
