/*
 * Shows every flexible mesh result of a FlexibleMeshListPfs as one group in a property grid, with
 * child rows for ID, file name, start and end time, item, type, projection and show. Each row
 * stores a number in Tag1 that identifies the row kind and the mesh object in Tag2, so edit and
 * selection handlers can go straight back to the mesh. Edits to the Show or Item rows are written
 * to the mesh and then raised as sync points, and selecting a row makes its mesh the current one.
 * Incoming sync events rebuild the whole grid, and events this control raised itself are ignored.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.MapSuite.UserControls;
using LANNOLOR.MapSuite.UserControls.Symbology;
#endregion

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// The property control for the Flexible Mesh plugIn.
    /// </summary>
    public class FlexibleMeshPropertyControl : PropertyControlBase
    {
        #region Private Field Declaration

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These header strings are read from FlexibleMeshControl's resources when the control is
        /// constructed. sType is also used later, in GridValueChanged, to find the Type row by
        /// name.
        /// </summary>
        private string sID = Util.GetResourceString(typeof(FlexibleMeshControl), "iDDataGridViewTextBoxColumn.HeaderText");
        private string sFileName = Util.GetResourceString(typeof(FlexibleMeshControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
        private string sStartTime = Util.GetResourceString(typeof(FlexibleMeshControl), "startTimeDataGridViewTextBoxColumn.HeaderText");
        private string sEndTime = Util.GetResourceString(typeof(FlexibleMeshControl), "endTimeDataGridViewTextBoxColumn.HeaderText");
        private string sItem = Util.GetResourceString(typeof(FlexibleMeshControl), "itemDataGridViewTextBoxColumn.HeaderText");
        private string sType = Util.GetResourceString(typeof(FlexibleMeshControl), "typeDataGridViewTextBoxColumn.HeaderText");
        private string sProjection = Util.GetResourceString(typeof(FlexibleMeshControl), "projectionDataGridViewTextBoxColumn.HeaderText");
        private string sShow = Util.GetResourceString(typeof(FlexibleMeshControl), "showDataGridViewCheckBoxColumn.HeaderText");
        #endregion

        /// <summary>
        /// Overrides the default constructor to load keyname.
        /// </summary>
        public FlexibleMeshPropertyControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets/Sets the FlexibleMeshListPfs.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlexibleMeshListPfs Pfs
        {
            get
            {
                // Returns null when the stored object is missing or is not a FlexibleMeshListPfs.
                return GetPfs() as FlexibleMeshListPfs;
            }
            set
            {
                SetPfs(value);
            }
        }

        /// <summary>
        /// Initializes the synchronization rule of FlexibleMeshPfs.
        /// </summary>
        /// <paramname="syncer">
        /// Synchronizer, wants to synchronize.
        ///</param>
        protected override void InitSyncRules(SyncPump syncer)
        {
            // Current and General share one handler, so both rebuild the grid and expand the
            // affected mesh's group. HideAndShow only rebuilds the grid.
            syncer.SyncPoints["FlexibleMeshListPfs.Current"].Synced += new SyncedDelegate(OnCurrentSynced);
            syncer.SyncPoints["FlexibleMeshListPfs.General"].Synced += new SyncedDelegate(OnCurrentSynced);
            syncer.SyncPoints["FlexibleMeshListPfs.HideAndShow"].Synced += new SyncedDelegate(OnSynced);
        }

        private void OnSynced(object sender, SyncContext context)
        {
            // This control raises HideAndShow itself from GridValueChanged. Skipping its own
            // events keeps it from rebuilding the grid in the middle of the edit that caused the
            // event.
            if (sender == this)
            {
                return;
            }
            SetData();
        }

        /// <summary>
        /// Processes the synchronization events.
        /// </summary>
        /// <paramname="sender">
        /// Event sender.
        ///</param>
        /// <paramname="context">
        /// Synchronized context.
        ///</param>
        private void OnCurrentSynced(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            // The grid is rebuilt first so that the group named by meshPfs.ID exists when
            // ExpandGroup looks for it.
            SetData();

            FlexibleMeshResultsPfs meshPfs = context.Param as FlexibleMeshResultsPfs;
            if (meshPfs == null)
            {
                return;
            }

            ExpandGroup(meshPfs.ID);
        }

        /// <summary>
        /// Sets the data for Flexible Mesh control.
        /// </summary>
        protected override void SetDataCore()
        {
            base.SetDataCore();
            // An exact type match is required. Otherwise the method returns before the grid is
            // cleared, so the previous rows stay after the base call.
            if (Pfs == null || typeof(FlexibleMeshListPfs) != Pfs.GetType())
            {
                return;
            }
            string title = Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);
            lannolorSePropertyGrid.Item.Clear();
            foreach (FlexibleMeshResultsPfs meshPfs in Pfs)
            {
                // The group row is keyed by the mesh ID and tagged 1, and its children are tagged
                // 2 to 9. GridValueChanged switches on these numbers, so 6 must stay the Item row
                // and 9 must stay the Show row.
                LannolorSeProperty groupProperty = lannolorSePropertyGrid.Item.Add(meshPfs.ID, string.Empty, true, title, meshPfs.ID, true);
                groupProperty.IsBrowsable = true;
                groupProperty.Tag1 = 1;
                groupProperty.Tag2 = meshPfs;

                LannolorSeProperty child = groupProperty.Children.Add(
                 sID, meshPfs.ID,
                 true,
                 meshPfs.ID, meshPfs.ID, true);
                child.Parent = groupProperty;
                child.Tag1 = 2;
                child.Tag2 = meshPfs;

                child = groupProperty.Children.Add(
                    sFileName, meshPfs.FileName,
                    true,
                    meshPfs.ID, meshPfs.FileName, true);
                child.Parent = groupProperty;
                child.Tag1 = 3;
                child.Tag2 = meshPfs;

                // DateTime.MinValue marks an unset time and is shown as an empty cell. Any other
                // value is formatted with the general "G" pattern in the current culture.
                string startTime = meshPfs.StartTime == DateTime.MinValue ? string.Empty : meshPfs.StartTime.ToString("G");
                child = groupProperty.Children.Add(
                    sStartTime, startTime,
                    true,
                    meshPfs.ID, startTime, true);
                child.Parent = groupProperty;
                child.Tag1 = 4;
                child.Tag2 = meshPfs;

                string endTime = meshPfs.EndTime == DateTime.MinValue ? string.Empty : meshPfs.EndTime.ToString("G");
                child = groupProperty.Children.Add(
                    sEndTime, endTime,
                    true,
                    meshPfs.ID, endTime, true);
                child.Parent = groupProperty;
                child.Tag1 = 5;
                child.Tag2 = meshPfs;

                // readOnly is true only when FileName is null or empty, and it decides whether the
                // Item and Show rows are editable.
                bool readOnly = String.IsNullOrEmpty(meshPfs.FileName);
                child = groupProperty.Children.Add(
                    sItem, meshPfs.Item,
                    readOnly,
                    meshPfs.ID, meshPfs.Item.ToString(), true);
                child.Parent = groupProperty;
                child.Tag1 = 6;
                child.Tag2 = meshPfs;
                // The drop-down choices come from the mesh's ItemList. GridValueChanged checks the
                // chosen value against the same list again.
                child.Choices = new LannolorSeChoices(meshPfs.ItemList.ToArray());

                child = groupProperty.Children.Add(
                    sType, meshPfs.Type,
                    true,
                    meshPfs.ID, meshPfs.Type, true);
                child.Parent = groupProperty;
                child.Tag1 = 7;
                child.Tag2 = meshPfs;

                child = groupProperty.Children.Add(
                    sProjection, meshPfs.Projection,
                    true,
                    meshPfs.ID, meshPfs.Projection, true);
                child.Parent = groupProperty;
                child.Tag1 = 8;
                child.Tag2 = meshPfs;

                child = groupProperty.Children.Add(
                    sShow, meshPfs.Show,
                    readOnly,
                    meshPfs.ID, meshPfs.Show.ToString(), true);
                child.Parent = groupProperty;
                child.Tag1 = 9;
                child.Tag2 = meshPfs;
            }

            lannolorSePropertyGrid.Refresh();
        }

        /// <summary>
        /// Sets the LannolorSeProperty value.
        /// </summary>
        /// <paramname="property">
        /// LannolorSeProperty to set value.
        ///</param>
        protected override void GridValueChanged(LannolorSeProperty property)
        {
            base.GridValueChanged(property);

            FlexibleMeshResultsPfs meshPfs = property.Tag2 as FlexibleMeshResultsPfs;
            // Only the Item (6) and Show (9) rows react to edits. Every other tag falls through
            // the switch and changes nothing.
            switch ((int)property.Tag1)
            {
                case 9: // Show
                    meshPfs.Show = (bool)property.Value;
                    // The list's entry for this ObjectID is sent as the parameter.
                    // FlexibleMeshPlugIn uses it to set the layer's visibility and refresh the
                    // map.
                    Controller.Syncer.RunSynced("FlexibleMeshListPfs.HideAndShow", this, Pfs[meshPfs.ObjectID]);
                    break;
                case 6: // Item
                    // item is not -1
                    int item = (int)property.Value;
                    // An item is accepted only if it is positive and appears in ItemList. For
                    // example, choosing 3 when ItemList holds 1 to 4 sets Item to 3, looks up Type
                    // in ItemTypeList[3] and writes that type into the sibling Type row. A value
                    // of 0 leaves Item and Type unchanged.
                    if (item > 0)
                    {
                        if (meshPfs.ItemList.Contains(item))
                        {
                            meshPfs.Item = item;
                            meshPfs.Type = meshPfs.ItemTypeList[meshPfs.Item];
                            property.Parent.Children.Find(pro => pro.Name == sType).Value = meshPfs.Type;
                        }
                    }
                    // The Current sync is raised even when the item was rejected.
                    // FlexibleMeshPlugIn then rebuilds the mesh layer from the file using the
                    // mesh's Item. This control ignores that event because it is the sender.
                    Controller.Syncer.RunSynced("FlexibleMeshListPfs.Current", this, Pfs[meshPfs.ObjectID]);
                    break;
            }
        }

        /// <summary>
        /// Affects when user selects on an item of the property grid.
        /// </summary>
        /// <paramname="property">
        /// Current property.
        ///</param>
        protected override void SelectedItemChanged(LannolorSeProperty property)
        {
            if (property.Tag2 is FlexibleMeshResultsPfs)
            {
                FlexibleMeshResultsPfs meshPfs = property.Tag2 as FlexibleMeshResultsPfs;
                // General is raised only when the selection moves to a different mesh. Clicking
                // rows within the same group therefore raises no further sync events.
                if (Pfs.CurrentObjectID != meshPfs.ObjectID)
                {
                    Pfs.CurrentObjectID = meshPfs.ObjectID;
                    Controller.Syncer.RunSynced("FlexibleMeshListPfs.General", this, Pfs[Pfs.CurrentObjectID]);
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the FlexibleMeshPfs and optionally releases the 
        /// managed resources.
        /// </summary>
        /// <paramname="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        ///</param>
        protected override void Dispose(bool disposing)
        {
            // components is the container created in InitializeComponent, and it is disposed only
            // on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
