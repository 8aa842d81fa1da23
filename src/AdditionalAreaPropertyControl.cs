/*
 * Shows the same list of additional flooded areas in a property grid. Each area becomes a group
 * row with four children: ID, file name, projection and Show. Their captions are read from the
 * grid control's column header resources, so both views use the same labels. The grid is rebuilt
 * on "Current", "General" and "HideAndShow" broadcasts from other senders, and the group of the
 * area carried by the broadcast is expanded. Editing Show writes to the area and broadcasts
 * "HideAndShow", and selecting a row makes its area current and broadcasts "General".
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// AdditionalAreaPropertyControl
    /// </summary>
    public class AdditionalAreaPropertyControl : PropertyControlBase
    {
        private IContainer components;
        /// <summary>
        /// The captions are loaded once per instance, from the header texts of the grid control's
        /// columns.
        /// </summary>
        private string sID = Util.GetResourceString(typeof(AdditionalAreaControl), "iDDataGridViewTextBoxColumn.HeaderText");
        private string sFileName = Util.GetResourceString(typeof(AdditionalAreaControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
        private string sProjection = Util.GetResourceString(typeof(AdditionalAreaControl), "projectionDataGridViewTextBoxColumn.HeaderText");
        private string sShow = Util.GetResourceString(typeof(AdditionalAreaControl), "showDataGridViewCheckBoxColumn.HeaderText");

        #region Create & Dispoase
        public AdditionalAreaPropertyControl()
        {
            this.InitializeComponent();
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
        protected override void InitSyncRules(SyncPump syncer)
        {
            // "Current" and "General" share one handler, so a selection made in the grid also
            // rebuilds this view and expands the selected group.
            syncer.SyncPoints["AdditionalFloodedAreaListPfs.Current"].Synced += new SyncedDelegate(OnCurrentSynced);
            syncer.SyncPoints["AdditionalFloodedAreaListPfs.General"].Synced += new SyncedDelegate(OnCurrentSynced);
            syncer.SyncPoints["AdditionalFloodedAreaListPfs.HideAndShow"].Synced += new SyncedDelegate(OnSynced);
        }
        void OnSynced(object sender, SyncContext context)
        {
            if (sender == this)
                return;
            this.SetData();
        }
        /// <summary>
        /// The expansion key is the area's ID, which is the key each group row is added under in
        /// SetDataCore.
        /// </summary>
        void OnCurrentSynced(object sender, SyncContext context)
        {
            if (sender == this)
                return;
            this.SetData();
            AdditionalFloodedAreaPfs area = context.Param as AdditionalFloodedAreaPfs;
            if (area == null)
                return;
            this.ExpandGroup(area.ID);
        }
        #endregion
        #region Override methods

        protected override void SetDataCore()
        {
            base.SetDataCore();
            // The exact-type check skips lists whose runtime type is a subclass, not just null
            // lists.
            if (this.Pfs == null || typeof(AdditionalFloodedAreaListPfs) != this.Pfs.GetType())
                return;
            string groupName = this.Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);

            // The grid is cleared and rebuilt in full on every call, so values edited anywhere
            // show up after the next sync.
            this.lannolorSePropertyGrid.Item.Clear();

            LannolorSeProperty property;
            LannolorSeProperty child;
            string name;
            object value;
            bool isReadOnly;
            foreach (AdditionalFloodedAreaPfs r in this.Pfs)
            {
                property = this.lannolorSePropertyGrid.Item.Add(r.ID, string.Empty, true, groupName, r.ID, true);
                property.IsBrowsable = true;
                // Tag1 codes the row kind (1 group, 2 ID, 3 file name, 4 projection, 5 Show), and
                // Tag2 holds the area so that handlers can recover it from any row.
                property.Tag1 = 1;
                property.Tag2 = r;

                name = this.sID;
                value = r.ID;
                child = property.Children.Add(name, value, true, r.ID, r.ID, true);
                child.Parent = property;
                child.Tag1 = 2;
                child.Tag2 = r;

                name = this.sFileName;
                value = r.FileName;

                child = property.Children.Add(name, value, true, r.ID, r.FileName, true);
                child.Parent = property;
                child.Tag1 = 3;
                child.Tag2 = r;

                name = this.sProjection;
                value = r.Projection;

                child = property.Children.Add(name, value, true, r.ID, r.Projection, true);
                child.Parent = property;
                child.Tag1 = 4;
                child.Tag2 = r;

                name = this.sShow;
                value = r.Show;
                // Show is read-only when there is no file, the same rule as the grid control's
                // checkbox lock.
                isReadOnly = string.IsNullOrEmpty(r.FileName);

                child = property.Children.Add(name, value, isReadOnly, r.ID, r.Show.ToString(), true);
                child.Parent = property;
                child.Tag1 = 5;
                child.Tag2 = r;
            }

            this.lannolorSePropertyGrid.Refresh();

        }

        protected override void GridValueChanged(LannolorSeProperty property)
        {

            base.GridValueChanged(property);
            AdditionalFloodedAreaPfs p = property.Tag2 as AdditionalFloodedAreaPfs;
            // Every row built in SetDataCore sets Tag1 to an int, which the cast relies on.
            int i = (int)property.Tag1;

            switch (i)
            {

                // Only Show is editable here; the other kinds fall through. The "HideAndShow"
                // broadcast makes the grid control rebind.
                case 5:
                    p.Show = (bool)property.Value;
                    this.Controller.Syncer.RunSynced("AdditionalFloodedAreaListPfs.HideAndShow", this, this.Pfs[p.ObjectID]);
                    break;
                default:
                    break;
            }

        }

        protected override void SelectedItemChanged(LannolorSeProperty property)
        {
            // Group and child rows both carry the area in Tag2, so selecting any of them makes it
            // current.
            if (property.Tag2 is AdditionalFloodedAreaPfs)
            {
                AdditionalFloodedAreaPfs area = property.Tag2 as AdditionalFloodedAreaPfs;
                // The broadcast goes out only when the current area really changes, so
                // re-selecting rows of the same area sends nothing.
                if (this.Pfs.CurrentObjectID != area.ObjectID)
                {
                    this.Pfs.CurrentObjectID = area.ObjectID;
                    this.Controller.Syncer.RunSynced("AdditionalFloodedAreaListPfs.General", this, this.Pfs[this.Pfs.CurrentObjectID]);
                }
            }
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Sets up only the container and scaling; no child controls are created here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion

    }
}
