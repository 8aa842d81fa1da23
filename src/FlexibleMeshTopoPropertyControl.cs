/*
 * Lists the flexible-mesh entries in a property grid, one collapsible group per entry with ID,
 * file name, projection and Show rows. The grid is rebuilt whenever the Current, General or
 * HideAndShow sync point fires from another sender. Selecting a different group stores its
 * ObjectID as current and publishes General. Editing the Show row updates the entry and publishes
 * HideAndShow, which FlexibleMeshTopoPlugIn uses to hide or show the map layer.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.MHydro.CatchmentDelineation.GUI;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class FlexibleMeshTopoPropertyControl : PropertyControlBase
    {
        private IContainer components;
        /// <summary>
        /// Row captions are read from FlexibleMeshControl's resources, so they match that control's
        /// column headers.
        /// </summary>
        private string sID = Util.GetResourceString(typeof(FlexibleMeshControl), "iDDataGridViewTextBoxColumn.HeaderText");
        private string sFileName = Util.GetResourceString(typeof(FlexibleMeshControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
        private string sProjection = Util.GetResourceString(typeof(FlexibleMeshControl), "projectionDataGridViewTextBoxColumn.HeaderText");
        private string sShow = Util.GetResourceString(typeof(FlexibleMeshControl), "showDataGridViewCheckBoxColumn.HeaderText");

        public FlexibleMeshTopoPropertyControl()
        {
            this.InitializeComponent();
        }

        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public FlexibleMeshTopoListPfs Pfs
        {
            get
            {
                return this.GetPfs() as FlexibleMeshTopoListPfs;
            }
            set
            {
                this.SetPfs(value);
            }
        }

        protected override void InitSyncRules(SyncPump syncer)
        {
            syncer.SyncPoints["FlexibleMeshTopoListPfs.Current"].Synced += new SyncedDelegate(this.OnCurrentSynced);
            syncer.SyncPoints["FlexibleMeshTopoListPfs.General"].Synced += new SyncedDelegate(this.OnCurrentSynced);
            syncer.SyncPoints["FlexibleMeshTopoListPfs.HideAndShow"].Synced += new SyncedDelegate(this.OnSynced);
        }

        private void OnSynced(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            this.SetData();
        }

        /// <summary>
        /// After rebuilding the grid, the group of the published entry is expanded; groups are
        /// keyed by the entry's ID.
        /// </summary>
        private void OnCurrentSynced(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            this.SetData();
            FlexibleMeshPfs param = context.Param as FlexibleMeshPfs;
            if (param == null)
            {
                return;
            }
            this.ExpandGroup(param.ID);
        }

        protected override void SelectedItemChanged(LannolorSeProperty property)
        {
            if (property.Tag2 is FlexibleMeshPfs)
            {
                FlexibleMeshPfs meshPfs = property.Tag2 as FlexibleMeshPfs;
                // Publishes only when the selection moves to another entry, so re-selecting the
                // current group raises no event.
                if (this.Pfs.CurrentObjectID != meshPfs.ObjectID)
                {
                    this.Pfs.CurrentObjectID = meshPfs.ObjectID;
                    this.Controller.Syncer.RunSynced("FlexibleMeshTopoListPfs.General", this, this.Pfs[this.Pfs.CurrentObjectID]);
                }
            }
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();
            // The exact type check rejects subclasses as well as null.
            if (this.Pfs == null || typeof(FlexibleMeshTopoListPfs) != this.Pfs.GetType())
            {
                return;
            }
            string title = this.Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);
            // Clearing first keeps a rebuild from adding the groups a second time.
            this.lannolorSePropertyGrid.Item.Clear();
            foreach (FlexibleMeshPfs flexibleMeshPfs in this.Pfs)
            {
                // The Show row receives this in the same argument slot where the other rows pass
                // true, so Show can be edited only when the entry has a file name.
                bool readOnly = string.IsNullOrEmpty(flexibleMeshPfs.FileName);
                LannolorSeProperty groupProperty = this.lannolorSePropertyGrid.Item.Add(flexibleMeshPfs.ID, string.Empty, true, title, flexibleMeshPfs.ID, true);
                groupProperty.IsBrowsable = true;
                // Tag1 tells the rows apart: 1 group, 2 ID, 3 file name, 4 projection, 5 Show.
                // Tag2 holds the entry itself for every row.
                groupProperty.Tag1 = 1;
                groupProperty.Tag2 = flexibleMeshPfs;
                LannolorSeProperty idRow = groupProperty.Children.Add(this.sID, flexibleMeshPfs.ID, true, flexibleMeshPfs.ID, flexibleMeshPfs.ID, true);
                idRow.Parent = groupProperty;
                idRow.Tag1 = 2;
                idRow.Tag2 = flexibleMeshPfs;
                LannolorSeProperty fileNameRow = groupProperty.Children.Add(this.sFileName, flexibleMeshPfs.FileName, true, flexibleMeshPfs.ID, flexibleMeshPfs.FileName, true);
                fileNameRow.Parent = groupProperty;
                fileNameRow.Tag1 = 3;
                fileNameRow.Tag2 = flexibleMeshPfs;
                LannolorSeProperty projectionRow = groupProperty.Children.Add(this.sProjection, flexibleMeshPfs.Projection, true, flexibleMeshPfs.ID, flexibleMeshPfs.Projection, true);
                projectionRow.Parent = groupProperty;
                projectionRow.Tag1 = 4;
                projectionRow.Tag2 = flexibleMeshPfs;
                LannolorSeProperty showRow = groupProperty.Children.Add(this.sShow, flexibleMeshPfs.Show, readOnly, flexibleMeshPfs.ID, flexibleMeshPfs.Show.ToString(), true);
                showRow.Parent = groupProperty;
                showRow.Tag1 = 5;
                showRow.Tag2 = flexibleMeshPfs;
            }
            this.lannolorSePropertyGrid.Refresh();
        }

        protected override void GridValueChanged(LannolorSeProperty property)
        {
            base.GridValueChanged(property);
            FlexibleMeshPfs meshPfs = property.Tag2 as FlexibleMeshPfs;
            // Only the Show row (Tag1 5) is acted on; changes in the other rows stop after the
            // base handling.
            switch ((int)property.Tag1)
            {
                case 5:
                    meshPfs.Show = (bool)property.Value;
                    this.Controller.Syncer.RunSynced("FlexibleMeshTopoListPfs.HideAndShow", this, this.Pfs[meshPfs.ObjectID]);
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
