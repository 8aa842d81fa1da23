/*
 * Lists dikes in a grid bound through bsForDikes to a BindingCollection over the DikeListPfs, and
 * keeps other views in step through named SyncPump points. Each edit changes Pfs first, then
 * SetData rebinds, then RunSynced announces the change with this control as sender so incoming
 * handlers can skip their own broadcasts. Edits are adding, deleting, picking a shapefile in the
 * button column or toggling Show. Moving the current row updates Pfs.CurrentObjectID before the
 * General point is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.FloodWorkbenchEditor.Gui.Properties;
using LANNOLOR.Generic.MikeZero.DFS;

namespace LANNOLOR.FloodWorkbenchEditor.Gui {
  public partial class DikesControl : TabularControlBase {
    /// <summary>
    /// With i = 3 this yields DK3.
    /// </summary>
    private const string IDPrefix = "DK{0}";

    public DikesControl() {
      InitializeComponent();

      // EditOnEnter puts a clicked cell straight into edit mode, so one click toggles a checkbox.
      this.AutoFocus = true;
         gvDikes.EditMode = DataGridViewEditMode.EditOnEnter;
    }

    [Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DikeListPfs Pfs {
      get {
        return this.GetPfs() as DikeListPfs;
      }
      set {
        this.SetPfs(value);
      }
    }    

    protected override int GetHelpTopicID() {
      return base.GetHelpTopicID();
    }

    /// <summary>
    /// HideAndShow rebuilds the grid; General moves the current row to the dike another view
    /// selected.
    /// </summary>
    protected override void InitSyncRules(SyncPump syncer) {
      syncer.SyncPoints["DikeListPfs.HideAndShow"].Synced += OnSynced;
      syncer.SyncPoints["DikeListPfs.General"].Synced += OnSyncedCurrentChanged;
    }

    void OnSyncedCurrentChanged(object sender, SyncContext context) {
      // Broadcasts from this control and those arriving while it is inactive are skipped, so the
      // position set below does not echo back through bsForDikes_CurrentChanged.
      if(sender == this || !this.IsActive) {
        return;
      }
      DikesPfs data = context.Param as DikesPfs;
      if(data != null) {
        int pos = Pfs.IndexOf(data.ObjectID);
        this.bsForDikes.Position = pos;
      }
    }

    void OnSynced(object sender, SyncContext context) {
      if(sender == this || !this.IsActive) {
        return;
      }
      this.SetData();
    }

    void OnSelectionChangeSynced(object sender, SyncContext context) {
      if(sender == this && context.Param != Pfs && context.Param != Controller.Root) {
        return;
      }
      this.bsForDikes.ResetBindings(false);
    }

    private void SyncDataChanges()
    {
      // Announces the current dike on the Current point; the property control rebuilds and expands
      // that dike's group.
      Controller.Syncer.RunSynced("DikeListPfs.Current", this, Pfs[Pfs.CurrentObjectID]);
    }


    protected override void SetDataCore() {
      base.SetDataCore();

      int position = this.bsForDikes.Position;
      this.bsForDikes.DataSource = new BindingCollection<DikesPfs>(this.Pfs);
      // Rebinding may move the grid to its first row; the row that was current stays current.
      this.bsForDikes.Position = position;
    }

    private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e) {
      DikesPfs item = new DikesPfs(Controller.Root);

      // Probes DK1, DK2, ... and takes the first ID no existing item uses; with DK1 and DK2 taken
      // the new item gets DK3, and a freed DK1 is reused.
      for(int i = 1; i < int.MaxValue; i++) {
        string id = string.Format(IDPrefix, i);
        if(!Pfs.Exists(delegate(DikesPfs r) {
          return r.ID == id;
        })) {
          item.ID = id;
          break;
        }
      }
      Pfs.Add(item);
      this.SetData();
      Controller.Syncer.RunSynced("DikeListPfs.Current", this, item);
    }

    private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e) {
      DikesPfs item = this.bsForDikes.Current as DikesPfs;
      if(item == null) {
        return;
      }
      // The Delete point is raised before the item leaves the list.
      Controller.Syncer.RunSynced("DikeListPfs.Delete", this, Pfs[Pfs.CurrentObjectID]);
      Pfs.Remove(item);
      this.bsForDikes.Position = Pfs.IndexOf(Pfs.CurrentObjectID);
      this.SetData();
      SyncDataChanges();
    }

    private void gvDikes_CellContentClick(object sender, DataGridViewCellEventArgs e) {
      if(e.RowIndex < 0) {
        return;
      }
      if(e.ColumnIndex == Select.Index) {
        DikesPfs pfs = this.bsForDikes.Current as DikesPfs;
        using OpenFileDialog ofd = new OpenFileDialog();
        ofd.Filter = Resources.Shape_File_shp_Filter;
        string prevFileName = pfs != null ? pfs.FileName : string.Empty;
        string prevProjection = pfs != null ? pfs.Projection : string.Empty;
        if(pfs != null && !string.IsNullOrEmpty(pfs.FileName) && File.Exists(pfs.FileName)) {
          ofd.FileName = pfs.FileName;
        }
        if(ofd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) {
          pfs.FileName = ofd.FileName;
          string info=string.Empty;
          // GetFileInfo checks the chosen file and fills info with a message on failure; then that
          // message is shown and FileName and Projection are put back to their earlier values.
          if(pfs.GetFileInfo(ref info)) {
            // A valid file takes the list's MapSymbology.
            pfs.MapSymbology = this.Pfs.MapSymbology;
            this.SetData();
            SyncDataChanges();
          } else {
            MessageBox.Show(info);
            pfs.FileName = prevFileName;
            pfs.Projection = prevProjection;
          }
        }
      } else if(e.ColumnIndex == this.showDataGridViewCheckBoxColumn.Index) {
        //判断是否显示                
        SetData();
        Controller.Syncer.RunSynced("DikeListPfs.HideAndShow", this, this.Pfs[Pfs.CurrentObjectID]);
      }
    }

    private void gvDikes_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e) {
      for(int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++) {
        // The button column has no bound property, so each new row gets its "..." caption here.
        DataGridViewButtonCell btnSelect = gvDikes.Rows[i].Cells[Select.Index] as DataGridViewButtonCell;
        if(btnSelect != null) {
          btnSelect.Value = "...";
        }
        //当没有数据时，显示不可点击
        DataGridViewCheckBoxCell chcShow = gvDikes.Rows[i].Cells[this.showDataGridViewCheckBoxColumn.Index] as DataGridViewCheckBoxCell;
        DataGridViewTextBoxCell txcFile = gvDikes.Rows[i].Cells[this.fileNameDataGridViewTextBoxColumn.Index] as DataGridViewTextBoxCell;
        if(txcFile != null && chcShow != null) {
          // The Show checkbox stays locked while the row's file name is null or empty.
          chcShow.ReadOnly = string.IsNullOrEmpty((string)(txcFile.Value));
        }
      }
    }

    private void gvDikes_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
      // Committing on every dirty change writes a checkbox toggle to the bound DikesPfs at once,
      // rather than when the cell is left.
      gvDikes.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void bsForDikes_CurrentChanged(object sender, EventArgs e) {
      DikesPfs item = this.bsForDikes.Current as DikesPfs;
      if (item == null) {
        return;
      }
      // Records the row's item as the list's current object, then broadcasts it on General so
      // other views select the same dike.
      this.Pfs.CurrentObjectID = item.ObjectID;
      Controller.Syncer.RunSynced("DikeListPfs.General", this, this.Pfs[Pfs.CurrentObjectID]);
    }
  }
}
