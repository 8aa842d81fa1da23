/*
 * Shows the cross-section list in a property grid, with one group per entry holding rows for ID,
 * file name and a Show check box, and reports edits through the sync pump. SetDataCore rebuilds
 * the whole grid from the list. The Current and General sync handlers rebuild the grid and then
 * expand the group of the entry that was passed in, while HideAndShow only rebuilds. Selecting a
 * row of another entry makes that entry current and raises General, and toggling Show raises
 * HideAndShow.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	/// <summary>
	/// Porperty Grid showing and editing plugin.
	/// </summary>
	public class CrossSectionPropertyControl : PropertyControlBase
	{
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The row labels come from the column header resources of CrossSectionControl.
        /// </summary>
        private string sID = Util.GetResourceString(typeof(CrossSectionControl), "iDDataGridViewTextBoxColumn.HeaderText");
        private string sFileName = Util.GetResourceString(typeof(CrossSectionControl), "fileNameDataGridViewTextBoxColumn.HeaderText");
        private string sShow = Util.GetResourceString(typeof(CrossSectionControl), "showDataGridViewCheckBoxColumn.HeaderText");

        #region Construction
        /// <summary>
		/// Default construction
		/// </summary>
		public CrossSectionPropertyControl()
		{
			InitializeComponent();

		}


		#endregion

		/// <summary>
		/// Belonged data object
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrossSectionListPfs Pfs
		{
			set
			{
				this.SetPfs(value);
			}
			get
			{
				return this.GetPfs() as CrossSectionListPfs;
			}
		}

        protected override void InitSyncRules(SyncPump syncer)
        {
            syncer.SyncPoints["CrossSectionListPfs.Current"].Synced += new SyncedDelegate(OnCurrentSynced);
            // General is handled like Current, so a selection change raised elsewhere also expands
            // the matching group.
            syncer.SyncPoints["CrossSectionListPfs.General"].Synced += new SyncedDelegate(OnCurrentSynced);
            syncer.SyncPoints["CrossSectionListPfs.HideAndShow"].Synced += new SyncedDelegate(OnSynced);
        }


        private void OnSynced(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            SetData();
        }

        private void OnCurrentSynced(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            // The grid is rebuilt before the group is expanded, because SetDataCore clears all
            // items.
            SetData();
            CrossSectionsPfs pfs=context.Param as CrossSectionsPfs ;
            if(pfs==null)
            {
                return;
            }
            ExpandGroup(pfs.ID);
        }



        protected override void SelectedItemChanged(LannolorSeProperty property)
        {
            if (property.Tag2 is CrossSectionsPfs)
            {
                CrossSectionsPfs pfs = property.Tag2 as CrossSectionsPfs;
                // General is raised only when the selection moves to a different entry, so
                // clicking within the current group does nothing.
                if (this.Pfs.CurrentObjectID != pfs.ObjectID)
                {
                    this.Pfs.CurrentObjectID = pfs.ObjectID;
                    // The event is raised with this control as sender, so its own handler skips it
                    // while other listeners react.
                    this.Controller.Syncer.RunSynced("CrossSectionListPfs.General", this, Pfs[Pfs.CurrentObjectID]);
                }
            }
        }

        protected override void SetDataCore()
        {
            base.SetDataCore();
            // The exact type check means that a subclass of CrossSectionListPfs leaves the grid
            // unchanged.
            if (this.Pfs == null || typeof(CrossSectionListPfs) != this.Pfs.GetType())
            {
                return;
            }
            string layerName = Pfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);//its group name

            // The grid is cleared and rebuilt for every entry each time.
            this.lannolorSePropertyGrid.Item.Clear();
            foreach (CrossSectionsPfs pfs in this.Pfs)
            {

                LannolorSeProperty grpItem = this.lannolorSePropertyGrid.Item.Add(pfs.ID, string.Empty, true, layerName, pfs.ID);
                grpItem.IsBrowsable = true;
                // Tag1 marks the row kind for GridValueChanged (1 group, 2 ID, 3 file name, 4
                // Show), and Tag2 carries the entry.
                grpItem.Tag1 = 1;
                grpItem.Tag2 = pfs;

                LannolorSeProperty idRow = grpItem.Children.Add(sID, pfs.ID, true, pfs.ID, pfs.ID);
                idRow.Parent = grpItem;
                idRow.Tag1 = 2;
                idRow.Tag2 = pfs;

                LannolorSeProperty fileNameRow = grpItem.Children.Add(sFileName, pfs.FileName, true, pfs.ID, pfs.FileName);
                fileNameRow.Parent = grpItem;
                fileNameRow.Tag1 = 3;
                fileNameRow.Tag2 = pfs;

                // The Show box is read-only when the entry has no file name.
                bool bReadOnly = string.IsNullOrEmpty(pfs.FileName);

                LannolorSeProperty showRow = grpItem.Children.Add(sShow, pfs.Show, bReadOnly, pfs.ID, pfs.Show.ToString());
                showRow.Parent = grpItem;
                showRow.Tag1 = 4;
                showRow.Tag2 = pfs;
            }

            this.lannolorSePropertyGrid.Refresh();
        }

        protected override void GridValueChanged(LannolorSeProperty property)
        {
            base.GridValueChanged(property);
            CrossSectionsPfs pfs = property.Tag2 as CrossSectionsPfs;
            // Only Show edits (kind 4) are acted on; other row kinds change nothing.
            int type = (int)property.Tag1;
            switch (type)
            {
                case 1:
                case 2:
                case 3:
                    break;
                case 4:
                    // The entry is updated before the sync is raised, so listeners read the new
                    // value.
                    pfs.Show = (bool)property.Value;
                    this.Controller.Syncer.RunSynced("CrossSectionListPfs.HideAndShow", this, Pfs[pfs.ObjectID]);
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
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
	}
}
