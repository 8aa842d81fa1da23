/*
 * Shows each dike of a DikeListPfs as a property-grid group with ID, file name, projection and
 * Show rows. In each row, Tag1 holds a kind code (1 group, 2 ID, 3 file name, 4 projection, 5
 * Show) and Tag2 holds the DikesPfs, which the selection and edit handlers read back. Broadcasts
 * from other views trigger a rebuild. Selecting another dike or editing Show broadcasts in turn.
 */
using System.ComponentModel;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui {
  public partial class DikesPropertyControl : PropertyControlBase {

    #region Variables
    //子菜单
    string sID = Util.GetResourceString(typeof(DikesControl), "iDDataGridViewTextBoxColumn.HeaderText");
    /// <summary>
    /// Labels are read from DikesControl's resources, so these rows carry the same names as the
    /// grid columns.
    /// </summary>
    string sFileName = Util.GetResourceString(typeof(DikesControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
    string sProjection = Util.GetResourceString(typeof(DikesControl), "projectionDataGridViewTextBoxColumn.HeaderText");
    string sShow = Util.GetResourceString(typeof(DikesControl), "showDataGridViewCheckBoxColumn.HeaderText");
    #endregion

    public DikesPropertyControl() {
      InitializeComponent();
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

    protected override void InitSyncRules(SyncPump syncer) {
      // Current and General share one handler: rebuild, then expand the group of the dike passed
      // as parameter.
      syncer.SyncPoints["DikeListPfs.Current"].Synced += OnCurrentSynced;
      syncer.SyncPoints["DikeListPfs.General"].Synced += OnCurrentSynced;
      syncer.SyncPoints["DikeListPfs.HideAndShow"].Synced += OnSynced;
    }

    private void OnSynced(object sender, SyncContext context) {
      if(sender == this) {
        return;
      }
      this.SetData();
    }

    private void OnCurrentSynced(object sender, SyncContext context) {
      if(sender == this) {
        return;
      }
      this.SetData();
      DikesPfs pfs = context.Param as DikesPfs;
      if(pfs == null) {
        return;
      }
      this.ExpandGroup(pfs.ID);
    }

    /// <summary>
    /// Every row carries its dike in Tag2; General is broadcast only when the selection moves to a
    /// different dike.
    /// </summary>
    protected override void SelectedItemChanged(LannolorSeProperty property) {
      if(property.Tag2 is DikesPfs) {
        DikesPfs item = property.Tag2 as DikesPfs;
        if(this.Pfs.CurrentObjectID != item.ObjectID) {
          this.Pfs.CurrentObjectID = item.ObjectID;
          Controller.Syncer.RunSynced("DikeListPfs.General", this, this.Pfs[Pfs.CurrentObjectID]);
        }
      }
    }

    protected override void SetDataCore() {
      base.SetDataCore();

      // The exact-type check means a subclass of DikeListPfs leaves the grid unchanged.
      if(this.Pfs == null || typeof(DikeListPfs) != this.Pfs.GetType()) {
        return;
      }
      string title = this.Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);
      this.lannolorSePropertyGrid.Item.Clear();
      foreach(DikesPfs item in this.Pfs) {
        // Groups are named by dike ID, which ExpandGroup relies on in OnCurrentSynced.
        LannolorSeProperty groupProperty = this.lannolorSePropertyGrid.Item.Add(item.ID, string.Empty, true, title, item.ID, true);
        groupProperty.IsBrowsable = true;
        groupProperty.Tag1 = 1;
        groupProperty.Tag2 = item;

        LannolorSeProperty child = groupProperty.Children.Add(this.sID, item.ID, true, item.ID, item.ID, true);
        child.Parent = groupProperty;
        child.Tag1 = 2;
        child.Tag2 = item;

        child = groupProperty.Children.Add(this.sFileName, item.FileName, true, item.ID, item.FileName, true);
        child.Parent = groupProperty;
        child.Tag1 = 3;
        child.Tag2 = item;

        child = groupProperty.Children.Add(this.sProjection, item.Projection, true, item.ID, item.Projection, true);
        child.Parent = groupProperty;
        child.Tag1 = 4;
        child.Tag2 = item;

        // As in the dike grid, Show stays read-only until a file name is set.
        bool readOnly = string.IsNullOrEmpty(item.FileName);
        child = groupProperty.Children.Add(this.sShow, item.Show, readOnly, item.ID, item.Show.ToString(), true);
        child.Parent = groupProperty;
        child.Tag1 = 5;
        child.Tag2 = item;
      }
      this.lannolorSePropertyGrid.Refresh();
    }

    protected override void GridValueChanged(LannolorSeProperty property) {
      base.GridValueChanged(property);
      DikesPfs item = property.Tag2 as DikesPfs;
      // Tag1 codes 1 to 4 reach no case, so edits there write nothing back; code 5 stores the new
      // Show value.
      int type = (int)property.Tag1;
      switch(type) {
        case 5:
          //Show
          item.Show = (bool)property.Value;
          // The dike grid handles HideAndShow by rebuilding, so its checkbox follows this edit.
          Controller.Syncer.RunSynced("DikeListPfs.HideAndShow", this, this.Pfs[item.ObjectID]);
          break;
      }
    }
  }
}
