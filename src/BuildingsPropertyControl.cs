/*
 * Shows the building list in a property grid, with one group per building entry and child rows for
 * ID, file name, projection and a Show checkbox. The grid is rebuilt when the Current, General or
 * HideAndShow sync points fire from another sender. Selecting an entry's row makes that entry
 * current and broadcasts General. Toggling Show broadcasts HideAndShow, which the map plug-in uses
 * to hide or show the matching layer.
 */
using ThinkGeo.MapSuite.Core;
using System.ComponentModel;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class BuildingsPropertyControl : PropertyControlBase
    {
        private IContainer components;
        /// <summary>
        /// Row captions come from the BuildingsControl resources, so the grid labels match the
        /// column headers defined there.
        /// </summary>
        private string sID = Util.GetResourceString(typeof(BuildingsControl), "iDDataGridViewTextBoxColumn.HeaderText");
        private string sFileName = Util.GetResourceString(typeof(BuildingsControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
        private string sProjection = Util.GetResourceString(typeof(BuildingsControl), "projectionDataGridViewTextBoxColumn.HeaderText");
        private string sShow = Util.GetResourceString(typeof(BuildingsControl), "showDataGridViewCheckBoxColumn.HeaderText");

        public BuildingsPropertyControl()
        {
            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public BuildingListPfs Pfs
        {
            // Returns null when the bound object is not a BuildingListPfs.
            get { return GetPfs() as BuildingListPfs; }
            set { SetPfs(value); }
        }

        protected override void InitSyncRules(SyncPump syncer)
        {
            // Current and General both rebuild the grid and expand the passed entry, while
            // HideAndShow only rebuilds.
            syncer.SyncPoints["BuildingListPfs.Current"].Synced += OnCurrentSynced;
            syncer.SyncPoints["BuildingListPfs.General"].Synced += OnCurrentSynced;
            syncer.SyncPoints["BuildingListPfs.HideAndShow"].Synced += OnSynced;
        }

        private void OnSynced(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            SetData();
        }

        /// <summary>
        /// Rebuilds the grid, then expands the group named by the entry's ID. A parameter that is
        /// not a BuildingsPfs only triggers the rebuild.
        /// </summary>
        private void OnCurrentSynced(object sender, SyncContext context)
        {
            if (sender == this)
                return;
            SetData();
            BuildingsPfs pfs = context.Param as BuildingsPfs;
            if (pfs == null)
                return;
            ExpandGroup(pfs.ID);
        }

        /// <summary>
        /// Group and child rows both carry their entry in Tag2, so selecting any row of an entry
        /// selects that entry. General is broadcast only when the current ObjectID actually
        /// changes, so reselecting the same entry sends nothing.
        /// </summary>
        protected override void SelectedItemChanged(LannolorSeProperty property)
        {
            if (property.Tag2 is BuildingsPfs)
            {
                BuildingsPfs buildingsPfs = property.Tag2 as BuildingsPfs;
                if (Pfs.CurrentObjectID != buildingsPfs.ObjectID)
                {
                    Pfs.CurrentObjectID = buildingsPfs.ObjectID;
                    Controller.Syncer.RunSynced("BuildingListPfs.General", this, Pfs[Pfs.CurrentObjectID]);
                }
            }
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();

            // The exact type comparison also rejects subclasses of BuildingListPfs.
            if (Pfs == null || typeof(BuildingListPfs) != Pfs.GetType())
                return;

            string groupText = Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);
            lannolorSePropertyGrid.Item.Clear();

            foreach (BuildingsPfs pfs in Pfs)
            {
                // Tag1 marks the row kind: 1 is the group, 2 the ID, 3 the file name, 4 the
                // projection and 5 Show. GridValueChanged relies on the value 5.
                LannolorSeProperty property = lannolorSePropertyGrid.Item.Add(pfs.ID, string.Empty, true, groupText, pfs.ID, true);
                property.IsBrowsable = true;
                property.Tag1 = 1;
                property.Tag2 = pfs;
                LannolorSeProperty child = property.Children.Add(sID, pfs.ID, true, pfs.ID, pfs.ID, true);
                child.Parent = property;
                child.Tag1 = 2;
                child.Tag2 = pfs;
                child = property.Children.Add(sFileName, pfs.FileName, true, pfs.ID, pfs.FileName, true);
                child.Parent = property;
                child.Tag1 = 3;
                child.Tag2 = pfs;
                child = property.Children.Add(sProjection, pfs.Projection, true, pfs.ID, pfs.Projection, true);
                child.Parent = property;
                child.Tag1 = 4;
                child.Tag2 = pfs;
                // Show is read-only when the entry has no file name, because the map plug-in adds
                // no layer for an entry whose file does not exist.
                bool readOnly = string.IsNullOrEmpty(pfs.FileName);
                child = property.Children.Add(sShow, pfs.Show, readOnly, pfs.ID, pfs.Show.ToString(), true);
                child.Parent = property;
                child.Tag1 = 5;
                child.Tag2 = pfs;
            }
            lannolorSePropertyGrid.Refresh();
        }

        protected override void GridValueChanged(LannolorSeProperty property)
        {
            base.GridValueChanged(property);

            BuildingsPfs pfs = property.Tag2 as BuildingsPfs;
            // Only edits to the Show row act here. Other rows stop after the base handling.
            if ((int)property.Tag1 != 5)
                return;

            pfs.Show = (bool)property.Value;
            Controller.Syncer.RunSynced("BuildingListPfs.HideAndShow", this, Pfs[pfs.ObjectID]);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
