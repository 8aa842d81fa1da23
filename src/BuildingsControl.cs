/*
 * Lists building shape-file entries from a BuildingListPfs in a grid and lets the user add,
 * delete, pick a file for, and show or hide each entry, keeping other views in step through the
 * controller's sync pump. SetDataCore rebinds the grid to a fresh BindingCollection over Pfs, and
 * most edits call SetData and then raise a named sync point carrying the list's current entry.
 * Incoming "BuildingListPfs.General" events move the grid's position, and
 * "BuildingListPfs.HideAndShow" events reload the data. Both handlers ignore events this control
 * sent itself and events that arrive while it is not active.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui.Properties;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
  public partial class BuildingsControl : TabularControlBase
  {
    /// <summary>
    /// How new ID will be created.
    /// </summary>
    private const string IDPrefix = "BD{0}";

    public BuildingsControl()
    {
      InitializeComponent();
      AutoFocus = true;
      // Cells enter edit mode as soon as they get focus, so a single click on the Show checkbox
      // toggles it.
      gvBuildings.EditMode = DataGridViewEditMode.EditOnEnter;
    }

    /// <summary>
    /// Gets the object this Control is controlling(working with, editing).
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(
      System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.Bindable(false)]
    public new BuildingListPfs Pfs
    {
      get
      {
        // The as cast gives null if the base holds a different type.
        return GetPfs() as BuildingListPfs;
      }
      set { SetPfs(value); }
    }

    #region syncers and events

    protected override Int32 GetHelpTopicID()
    {
      return base.GetHelpTopicID();
    }

    protected override void InitSyncRules(SyncPump syncer)
    {
      // HideAndShow changes reload the whole grid, while General changes only move the current
      // row.
      syncer.SyncPoints["BuildingListPfs.HideAndShow"].Synced += OnSynced;
      syncer.SyncPoints["BuildingListPfs.General"].Synced += OnSyncedCurrentChanged;
    }

    private void OnSyncedCurrentChanged(object sender, SyncContext context)
    {
      if (sender == this || !IsActive)
        return;
      BuildingsPfs current = context.Param as BuildingsPfs;
      if (current != null)
      {
        // The grid position follows the list index of the entry sent by the other view.
        int index = Pfs.IndexOf(current.ObjectID);
        bsForBuildings.Position = index;
      }
    }

    /// <summary>
    /// OnSyncedSetting
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="context"></param>
    private void OnSynced(object sender, SyncContext context)
    {
      if (sender == this || !IsActive)
        return;
      SetData();
    }

    /// <summary>
    /// OnselectionChangeSynced
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="context"></param>
    private void OnSelectionChangeSynced(object sender, SyncContext context)
    {
      if (sender != this || context.Param == Pfs || context.Param == Controller.Root)
        bsForBuildings.ResetBindings(false);
    }

    private void SyncDataChanges()
    {
      // This sends the entry stored under the list's CurrentObjectID, which
      // bsForBuildings_CurrentChanged keeps equal to the grid's current row.
      Controller.Syncer.RunSynced("BuildingListPfs.Current", this,
                               Pfs[Pfs.CurrentObjectID]);
    }
    #endregion

    /// <summary>
    /// Set all the controls data after changing PFS.
    /// </summary>
    protected override void SetDataCore()
    {
      base.SetDataCore();
      int position = bsForBuildings.Position;
      bsForBuildings.DataSource = new BindingCollection<BuildingsPfs>(Pfs);
      // Rebinding may move the grid to its first row; the row that was current stays current.
      bsForBuildings.Position = position;
    }

    private void gvBuildings_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      // Clicks on the header row arrive with RowIndex -1 and are ignored.
      if (e.RowIndex < 0)
      {
        return;
      }
      if (e.ColumnIndex == Select.Index)
      {
        BuildingsPfs currentPfs = bsForBuildings.Current as BuildingsPfs;
        using OpenFileDialog filedialog = new OpenFileDialog { Filter = Resources.Shape_File_shp_Filter };
        // The old name and projection are kept so they can be restored if the new file cannot be
        // read.
        String currentFileName = currentPfs != null ? currentPfs.FileName : string.Empty;
        string currentPro = currentPfs != null ? currentPfs.Projection : string.Empty;
        // The old file is offered in the dialog only when it still exists; a failed read puts the
        // previous name and projection back either way.
        if(null != currentPfs && !string.IsNullOrEmpty(currentPfs.FileName) && File.Exists(currentPfs.FileName))
        {
          filedialog.FileName = currentPfs.FileName;
        }
        if (filedialog.ShowDialog(this) == DialogResult.OK)
        {
          // The new name is set before GetFileInfo is called; if that call returns false, its
          // message is shown and the old values are put back.
          currentPfs.FileName = filedialog.FileName;
          string message = string.Empty;
          if (currentPfs.GetFileInfo(ref message))
          {
            // On success the entry takes the list's MapSymbology, the grid is reloaded, and the
            // change is broadcast as Current.
            currentPfs.MapSymbology = Pfs.MapSymbology;
            SetData();
            SyncDataChanges();
          }
          else
          {
            MessageBox.Show(message);
            //return to old value
            currentPfs.FileName = currentFileName;
            currentPfs.Projection = currentPro;
          }
        }
      }
      else if (e.ColumnIndex == showDataGridViewCheckBoxColumn.Index)
      {
        // The new Show value has already been committed by
        // gvBuildings_CurrentCellDirtyStateChanged, so SetData reloads with it.
        SetData();
        Controller.Syncer.RunSynced("BuildingListPfs.HideAndShow", this,
                               Pfs[Pfs.CurrentObjectID]);
      }
    }

    private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
    {
      BuildingsPfs newIns = new BuildingsPfs(this.Controller.Root);
      //find out item id
      for (int i = 1; i < Int32.MaxValue; i++)
      {
        string id = string.Format(IDPrefix, i); //name
        if (!Pfs.Exists(r => r.ID == id))
        {
          //found id
          newIns.ID = id;
          break;
        }
      }
      Pfs.Add(newIns);
      SetData();
      Controller.Syncer.RunSynced("BuildingListPfs.Current", this, newIns);
    }

    private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
    {
      BuildingsPfs currentPfs = bsForBuildings.Current as BuildingsPfs;
      if(null == currentPfs) return;
      // The Delete sync is raised before the removal, so listeners still receive the entry.
      Controller.Syncer.RunSynced("BuildingListPfs.Delete", this,
                               Pfs[Pfs.CurrentObjectID]);
      Pfs.Remove(currentPfs);
      // After removal, the grid moves to whatever entry the list now reports as current.
      bsForBuildings.Position = Pfs.IndexOf(Pfs.CurrentObjectID);
      SetData();
      SyncDataChanges();
    }

    private void gvBuildings_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
      //set button cell
      for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
      {
        DataGridViewButtonCell btnCell = gvBuildings.Rows[i].Cells[Select.Index] as DataGridViewButtonCell;
        if (null != btnCell)
          btnCell.Value = "...";
        DataGridViewCheckBoxCell viewCheckBoxCell = gvBuildings.Rows[i].Cells[showDataGridViewCheckBoxColumn.Index] as DataGridViewCheckBoxCell;
        DataGridViewTextBoxCell fileNameCell = gvBuildings.Rows[i].Cells[fileNameDataGridViewTextBoxColumn.Index] as DataGridViewTextBoxCell;
        if (null != fileNameCell && null != viewCheckBoxCell)
          viewCheckBoxCell.ReadOnly = string.IsNullOrEmpty(fileNameCell.Value as string);
      }
    }

    private void gvBuildings_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      // Committing at once pushes a checkbox toggle into the bound object without waiting for the
      // cell to lose focus.
      gvBuildings.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void bsForBuildings_CurrentChanged(object sender, EventArgs e)
    {
      BuildingsPfs currentPfs = bsForBuildings.Current as BuildingsPfs;
      if (null == currentPfs) return;
      // The selected row's ObjectID is stored on the list, where Pfs[Pfs.CurrentObjectID] reads it
      // back.
      Pfs.CurrentObjectID = currentPfs.ObjectID;
      Controller.Syncer.RunSynced("BuildingListPfs.General", this,
                               Pfs[Pfs.CurrentObjectID]);
    }
  }
}
