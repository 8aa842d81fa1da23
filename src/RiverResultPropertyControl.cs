/*
 * Shows every river result in the list as one group in a property grid, with a child row for each
 * of its fields, and writes only the Show flag back. SetDataCore rebuilds the grid from Pfs; every
 * row stores its field index in Tag1 and its river result in Tag2, which GridValueChanged and
 * SelectedItemChanged read to map edits and selection back to the data. The control raises the
 * HideAndShow and General sync points and rebuilds whenever Current, General or HideAndShow are
 * raised by another sender.
 */
using System;
using System.ComponentModel;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// River Result Property Control
    /// </summary>
    public partial class RiverResultPropertyControl : PropertyControlBase
    {
        /// <summary>
        /// Field indices stored in each grid row's Tag1 so an edit can be routed to the right
        /// field; IdxGroup marks the group row itself.
        /// </summary>
        private const int IdxGroup = 1;
        private const int IdxId = 2;
        private const int IdxFileName = 3;
        private const int IdxStartTime = 4;
        private const int IdxEndTime = 5;
        private const int IdxProjection = 6;
        private const int IdxShow = 7;

        /// <summary>
        /// Row labels are read from RiverResultsControl's resources under its column header keys.
        /// </summary>
        private string sID = Util.GetResourceString(typeof(RiverResultsControl), "iDDataGridViewTextBoxColumn.HeaderText");
        private string sFileName = Util.GetResourceString(typeof(RiverResultsControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
        private string sStartTime = Util.GetResourceString(typeof(RiverResultsControl), "startTimeDataGridViewTextBoxColumn.HeaderText");
        private string sEndTime = Util.GetResourceString(typeof(RiverResultsControl), "endTimeDataGridViewTextBoxColumn.HeaderText");
        private string sProjection = Util.GetResourceString(typeof(RiverResultsControl), "projectionDataGridViewTextBoxColumn.HeaderText");
        private string sShow = Util.GetResourceString(typeof(RiverResultsControl), "showDataGridViewCheckBoxColumn.HeaderText");
        /// <summary>
        /// Constructor
        /// </summary>
        public RiverResultPropertyControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the PFS
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public RiverResultsListPfs Pfs
        {
            get { return GetPfs() as RiverResultsListPfs; }
            set { SetPfs(value); }
        }


        /// <summary>
        /// Init SyncRules
        /// </summary>
        protected override void InitSyncRules(SyncPump syncer)
        {
            // Current and General also expand the selected result's group, while HideAndShow only
            // rebuilds the grid.
            syncer.SyncPoints["RiverResultsListPfs.Current"].Synced += OnCurrentSynced;
            syncer.SyncPoints["RiverResultsListPfs.General"].Synced += OnCurrentSynced;
            syncer.SyncPoints["RiverResultsListPfs.HideAndShow"].Synced += OnSynced;
        }

        private void OnSynced(object sender, SyncContext context)
        {
            // Skips notifications this control raised itself, so its own Show edit does not
            // rebuild the grid it is editing.
            if (sender == this)
                return;

            SetData();
        }

        private void OnCurrentSynced(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            SetData();

            // The sync parameter carries the selected river result; without one the grid is
            // rebuilt but no group is expanded.
            var obj = context.Param as RiverResultsPfs;
            if (null == obj)
                return;

            ExpandGroup(obj.ID);
        }


        protected override void SetDataCore()
        {
            base.SetDataCore();

            if (null == Pfs)
                return;

            // Only an exact RiverResultsListPfs is shown; a subclass instance leaves the grid
            // untouched.
            if (typeof(RiverResultsListPfs) != Pfs.GetType())
                return;

            string typestr = Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);

            // The grid is cleared and fully rebuilt on every call, so rows never accumulate across
            // syncs.
            lannolorSePropertyGrid.Item.Clear();
            foreach (RiverResultsPfs riverResult in Pfs)
            {
                // Null or empty texts become a single space, so an unnamed result still gets a
                // non-empty group label.
                string idstr = (string.IsNullOrEmpty(riverResult.ID) ? " " : riverResult.ID);
                string fileName = (string.IsNullOrEmpty(riverResult.FileName) ? " " : riverResult.FileName);
                string projection = (string.IsNullOrEmpty(riverResult.Projection) ? " " : riverResult.Projection);

                var newItem = lannolorSePropertyGrid.Item.Add(idstr, string.Empty, true, typestr, idstr, true);
                newItem.IsBrowsable = true;
                newItem.Tag1 = IdxGroup;
                newItem.Tag2 = riverResult;
                var newChild = newItem.Children.Add(sID, idstr, true, idstr, idstr, true);
                newChild.Parent = newItem;
                newChild.Tag1 = IdxId;
                newChild.Tag2 = riverResult;
                newChild = newItem.Children.Add(sFileName, fileName, true, idstr, fileName, true);
                newChild.Parent = newItem;
                newChild.Tag1 = IdxFileName;
                newChild.Tag2 = riverResult;

                // DateTime.MinValue counts as unset and shows as empty; other times use the
                // culture's general pattern, for example 3/14/2021 4:05:00 PM in en-US.
                string timeText = riverResult.StartTime == DateTime.MinValue ? string.Empty : riverResult.StartTime.ToString("G");
                newChild = newItem.Children.Add(sStartTime, timeText, true, idstr, timeText, true);
                newChild.Parent = newItem;
                newChild.Tag1 = IdxStartTime;
                newChild.Tag2 = riverResult;
                timeText = riverResult.EndTime == DateTime.MinValue ? string.Empty : riverResult.EndTime.ToString("G");
                newChild = newItem.Children.Add(sEndTime, timeText, true, idstr, timeText, true);
                newChild.Parent = newItem;
                newChild.Tag1 = IdxEndTime;
                newChild.Tag2 = riverResult;
                newChild = newItem.Children.Add(sProjection, projection, true, idstr, projection, true);
                newChild.Parent = newItem;
                newChild.Tag1 = IdxProjection;
                newChild.Tag2 = riverResult;

                // The Show row is editable only when the result has a file name; with none it is
                // read-only.
                bool readOnly = string.IsNullOrEmpty(riverResult.FileName);
                newChild = newItem.Children.Add(sShow, riverResult.Show, readOnly, idstr, riverResult.Show.ToString(), true);
                newChild.Parent = newItem;
                newChild.Tag1 = IdxShow;
                newChild.Tag2 = riverResult;
            }
            // One refresh after all groups are added draws the rebuilt grid.
            lannolorSePropertyGrid.Refresh();
        }


        protected override void GridValueChanged(LannolorSeProperty property)
        {
            base.GridValueChanged(property);

            var pfsObj = property.Tag2 as RiverResultsPfs;
            // Only the Show row is written back; edits in any other row change nothing in the
            // data.
            var idx = (int)property.Tag1;
            switch (idx)
            {
                case IdxShow:
                    if (null == pfsObj)
                        return;
                    // The Show row was added with a bool value, so its value unboxes to bool here.
                    pfsObj.Show = (bool)property.Value;
                    // Raises HideAndShow with this control as sender, so its own OnSynced returns
                    // early while other listeners rebuild.
                    Controller.Syncer.RunSynced("RiverResultsListPfs.HideAndShow", this, Pfs[pfsObj.ObjectID]);
                    break;
                default:
                    break;
            }
        }

        protected override void SelectedItemChanged(LannolorSeProperty property)
        {
            if (property.Tag2 is RiverResultsPfs)
            {
                var pfsObj = property.Tag2 as RiverResultsPfs;
                // Syncs only when the selection moves to a different result; clicking rows within
                // the same group raises nothing.
                if (Pfs.CurrentObjectID != pfsObj.ObjectID)
                {
                    Pfs.CurrentObjectID = pfsObj.ObjectID;
                    // Raises General with the newly current result; OnCurrentSynced in this
                    // control ignores it because the sender is this control.
                    Controller.Syncer.RunSynced("RiverResultsListPfs.General", this, Pfs[Pfs.CurrentObjectID]);
                }
            }
        }
    }
}
