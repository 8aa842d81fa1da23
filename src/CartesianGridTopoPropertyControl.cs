/*
 * Presents a list of Cartesian grid topography entries as grouped rows in a property grid and
 * writes user edits back to the entries. SetDataCore rebuilds the whole grid as one group per
 * entry with six child rows, each tagged with an integer code and its owning entry.
 * GridValueChanged reads those tags to decide what changed, then raises sync points so other views
 * follow. Syncs raised elsewhere rebuild the grid, and the Current and General points also expand
 * the group of the entry they carry. Selecting a row of another entry moves CurrentObjectID and
 * runs the General sync.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.FloodWorkbenchEditor.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class CartesianGridTopoPropertyControl : PropertyControlBase
    {
        private IContainer components;
        /// <summary>
        /// Header texts are borrowed from the resources of other controls and used as the child row
        /// names; sType is also the key used to find the Type row again in GridValueChanged.
        /// </summary>
        private string sID = Util.GetResourceString(typeof(RiverResultsControl), "iDDataGridViewTextBoxColumn.HeaderText");
        private string sFileName = Util.GetResourceString(typeof(RiverResultsControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
        private string sItem = Util.GetResourceString(typeof(FlexibleMeshControl), "itemDataGridViewTextBoxColumn.HeaderText");
        private string sType = Util.GetResourceString(typeof(FlexibleMeshControl), "typeDataGridViewTextBoxColumn.HeaderText");
        private string sProjection = Util.GetResourceString(typeof(RiverResultsControl), "projectionDataGridViewTextBoxColumn.HeaderText");
        private string sShow = Util.GetResourceString(typeof(RiverResultsControl), "showDataGridViewCheckBoxColumn.HeaderText");

        public CartesianGridTopoPropertyControl()
        {
            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(false)]
        public CartesianGridTopoListPfs Pfs
        {
            get
            {
                return GetPfs() as CartesianGridTopoListPfs;
            }
            set
            {
                SetPfs(value);
            }
        }

        protected override void InitSyncRules(SyncPump syncer)
        {
            // Current and General share one handler, so a selection made elsewhere both rebuilds
            // the grid and expands that entry's group, while HideAndShow only rebuilds.
            syncer.SyncPoints["CartesianGridTopoList.Current"].Synced += new SyncedDelegate(OnCurrentSynced);
            syncer.SyncPoints["CartesianGridTopoList.General"].Synced += new SyncedDelegate(OnCurrentSynced);
            syncer.SyncPoints["CartesianGridTopoList.HideAndShow"].Synced += new SyncedDelegate(OnSynced);
        }

        private void OnSynced(object sender, SyncContext context)
        {
            // Runs raised by this control are skipped, so an edit made here does not clear and
            // rebuild the grid from inside its own change handler.
            if (sender == this)
                return;
            SetData();
        }

        private void OnCurrentSynced(object sender, SyncContext context)
        {
            if (sender == this)
                return;
            SetData();
            // The param is the entry the raiser passed, such as Pfs[CurrentObjectID]; when it is
            // null or another type the grid is rebuilt without expanding anything.
            CartesianGridPfs pfs = context.Param as CartesianGridPfs;
            if (pfs == null)
                return;
            ExpandGroup(pfs.ID);
        }

        protected override void SelectedItemChanged(LannolorSeProperty property)
        {
            // Group rows and child rows both carry their entry in Tag2, so either kind selects it;
            // General sync runs only when the entry changes, so moving between rows of one group
            // raises nothing.
            if (property.Tag2 is CartesianGridPfs)
            {
                CartesianGridPfs pfs = property.Tag2 as CartesianGridPfs;
                if (Pfs.CurrentObjectID != pfs.ObjectID)
                {
                    Pfs.CurrentObjectID = pfs.ObjectID;
                    Controller.Syncer.RunSynced("CartesianGridTopoList.General", this, Pfs[Pfs.CurrentObjectID]);
                }
            }
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();

            // The exact type test turns away null and subclasses alike, leaving the grid
            // unchanged.
            if (Pfs == null || typeof(CartesianGridTopoListPfs) != Pfs.GetType())
                return;

            string categoryName = Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);
            lannolorSePropertyGrid.Item.Clear();
            foreach (CartesianGridPfs pfs in Pfs)
            {
                // The group row gets Tag1 = 1, and its children get 2 to 7 for ID, FileName, Item,
                // Type, Projection and Show; GridValueChanged switches on these numbers, so both
                // places must change together.
                LannolorSeProperty groupProperty = lannolorSePropertyGrid.Item.Add(pfs.ID, String.Empty, true, categoryName, pfs.ID);
                groupProperty.IsBrowsable = true;
                groupProperty.Tag1 = 1;
                groupProperty.Tag2 = pfs;

                //general
                LannolorSeProperty child = groupProperty.Children.Add(sID, pfs.ID, true, pfs.ID, pfs.ID);
                child.Parent = groupProperty;
                child.Tag1 = 2;
                child.Tag2 = pfs;
                child = groupProperty.Children.Add(sFileName, pfs.FileName, true, pfs.ID, pfs.FileName);
                child.Parent = groupProperty;
                child.Tag1 = 3;
                child.Tag2 = pfs;

                // Item and Show take this flag where the other children take true, so the two
                // differ from the rest only when the entry has a file name.
                bool readOnly = String.IsNullOrEmpty(pfs.FileName);
                child = groupProperty.Children.Add(sItem, pfs.Item, readOnly, pfs.ID, pfs.Item.ToString());
                child.Parent = groupProperty;
                child.Tag1 = 4;
                child.Tag2 = pfs;
                // ToArray copies ItemList at build time, so later changes to it show only after
                // the next SetData.
                child.Choices = new LannolorSeChoices(pfs.ItemList.ToArray());

                child = groupProperty.Children.Add(sType, pfs.Type, true, pfs.ID, pfs.Type);
                child.Parent = groupProperty;
                child.Tag1 = 5;
                child.Tag2 = pfs;

                child = groupProperty.Children.Add(sProjection, pfs.Projection, true, pfs.ID, pfs.Projection);
                child.Parent = groupProperty;
                child.Tag1 = 6;
                child.Tag2 = pfs;
            
                child = groupProperty.Children.Add(sShow, pfs.Show, readOnly, pfs.ID, pfs.Show.ToString());
                child.Parent = groupProperty;
                child.Tag1 = 7;
                child.Tag2 = pfs;

            }
            lannolorSePropertyGrid.Refresh();
        }

        protected override void GridValueChanged(LannolorSeProperty property)
        {
            base.GridValueChanged(property);
           
            // Only codes 4 (Item) and 7 (Show) write back; every other code falls through with no
            // change and no sync.
            CartesianGridPfs pfs = property.Tag2 as CartesianGridPfs;
            switch ((int)property.Tag1)
            { 
                case 7:
                    // The entry passed to HideAndShow is looked up again by ObjectID rather than
                    // taken from Tag2.
                    pfs.Show = (bool)property.Value;
                    Controller.Syncer.RunSynced("CartesianGridTopoList.HideAndShow", this, Pfs[pfs.ObjectID]);
                    break;
                case 4 :
                    int item = (int)property.Value;
                    // A pick of 0 or less, or one absent from ItemList, leaves Item and Type as
                    // they were, yet Current still runs; e.g. picking 3 with ItemList {1, 3} sets
                    // Item to 3 and Type to ItemTypeList[3].
                    if(item > 0 && pfs.ItemList.Contains(item))
                    {
                        pfs.Item = item;
                        pfs.Type = pfs.ItemTypeList[pfs.Item];
                        // The sibling Type row is found by its header text and updated in place,
                        // so the grid shows the new type without a rebuild.
                        property.Parent.Children.Find(pro => pro.Name == sType).Value = pfs.Type;
                    }
                    Controller.Syncer.RunSynced("CartesianGridTopoList.Current", this, Pfs[pfs.ObjectID]);
                    break;
            }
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
