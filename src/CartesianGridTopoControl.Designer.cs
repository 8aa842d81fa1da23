namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    partial class CartesianGridTopoControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CartesianGridTopoControl));
            this.gvTopoCartesianGrid = new System.Windows.Forms.DataGridView();
            this.bsForTopoCartesianGrid = new System.Windows.Forms.BindingSource(this.components);
            this.navAddRemove = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
            this.iDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.itemDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.typeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.projectionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.showDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Select = new System.Windows.Forms.DataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gvTopoCartesianGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsForTopoCartesianGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navAddRemove)).BeginInit();
            this.navAddRemove.SuspendLayout();
            this.SuspendLayout();
            // 
            // gvTopoCartesianGrid
            // 
            this.gvTopoCartesianGrid.AllowUserToAddRows = false;
            this.gvTopoCartesianGrid.AutoGenerateColumns = false;
            this.gvTopoCartesianGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gvTopoCartesianGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvTopoCartesianGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.iDDataGridViewTextBoxColumn,
            this.fileNameDataGridViewTextBoxColumn,
            this.itemDataGridViewTextBoxColumn,
            this.typeDataGridViewTextBoxColumn,
            this.projectionDataGridViewTextBoxColumn,
            this.showDataGridViewCheckBoxColumn,
            this.Select});
            this.gvTopoCartesianGrid.DataSource = this.bsForTopoCartesianGrid;
            resources.ApplyResources(this.gvTopoCartesianGrid, "gvTopoCartesianGrid");
            this.gvTopoCartesianGrid.Name = "gvTopoCartesianGrid";
            this.gvTopoCartesianGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvTopoCartesianGrid_CellContentClick);
            this.gvTopoCartesianGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.gvTopoCartesianGrid_CurrentCellDirtyStateChanged);
            this.gvTopoCartesianGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.gvTopoCartesianGrid_EditingControlShowing);
            this.gvTopoCartesianGrid.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.gvTopoCartesianGrid_RowsAdded);
            // 
            // bsForTopoCartesianGrid
            // 
            this.bsForTopoCartesianGrid.AllowNew = true;
            this.bsForTopoCartesianGrid.DataSource = typeof(LANNOLOR.FloodWorkbenchEditor.Data.CartesianGridPfs);
            this.bsForTopoCartesianGrid.CurrentChanged += new System.EventHandler(this.bsForTopoCartesianGrid_CurrentChanged);
            // 
            // navAddRemove
            // 
            this.navAddRemove.AddNewItem = null;
            this.navAddRemove.BindingSource = this.bsForTopoCartesianGrid;
            this.navAddRemove.CountItem = null;
            this.navAddRemove.DeleteItem = null;
            this.navAddRemove.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorAddNewItem,
            this.bindingNavigatorDeleteItem});
            resources.ApplyResources(this.navAddRemove, "navAddRemove");
            this.navAddRemove.MoveFirstItem = null;
            this.navAddRemove.MoveLastItem = null;
            this.navAddRemove.MoveNextItem = null;
            this.navAddRemove.MovePreviousItem = null;
            this.navAddRemove.Name = "navAddRemove";
            this.navAddRemove.PositionItem = null;
            // 
            // bindingNavigatorAddNewItem
            // 
            this.bindingNavigatorAddNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorAddNewItem, "bindingNavigatorAddNewItem");
            this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
            this.bindingNavigatorAddNewItem.Click += new System.EventHandler(this.bindingNavigatorAddNewItem_Click);
            // 
            // bindingNavigatorDeleteItem
            // 
            this.bindingNavigatorDeleteItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorDeleteItem, "bindingNavigatorDeleteItem");
            this.bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
            this.bindingNavigatorDeleteItem.Click += new System.EventHandler(this.bindingNavigatorDeleteItem_Click);
            // 
            // iDDataGridViewTextBoxColumn
            // 
            this.iDDataGridViewTextBoxColumn.DataPropertyName = "ID";
            this.iDDataGridViewTextBoxColumn.FillWeight = 50F;
            resources.ApplyResources(this.iDDataGridViewTextBoxColumn, "iDDataGridViewTextBoxColumn");
            this.iDDataGridViewTextBoxColumn.Name = "iDDataGridViewTextBoxColumn";
            this.iDDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // fileNameDataGridViewTextBoxColumn
            // 
            this.fileNameDataGridViewTextBoxColumn.DataPropertyName = "FileName";
            this.fileNameDataGridViewTextBoxColumn.FillWeight = 250F;
            resources.ApplyResources(this.fileNameDataGridViewTextBoxColumn, "fileNameDataGridViewTextBoxColumn");
            this.fileNameDataGridViewTextBoxColumn.Name = "fileNameDataGridViewTextBoxColumn";
            this.fileNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // itemDataGridViewTextBoxColumn
            // 
            this.itemDataGridViewTextBoxColumn.DataPropertyName = "Item";
            this.itemDataGridViewTextBoxColumn.FillWeight = 50F;
            resources.ApplyResources(this.itemDataGridViewTextBoxColumn, "itemDataGridViewTextBoxColumn");
            this.itemDataGridViewTextBoxColumn.Name = "itemDataGridViewTextBoxColumn";
            this.itemDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.itemDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // typeDataGridViewTextBoxColumn
            // 
            this.typeDataGridViewTextBoxColumn.DataPropertyName = "Type";
            this.typeDataGridViewTextBoxColumn.FillWeight = 90F;
            resources.ApplyResources(this.typeDataGridViewTextBoxColumn, "typeDataGridViewTextBoxColumn");
            this.typeDataGridViewTextBoxColumn.Name = "typeDataGridViewTextBoxColumn";
            this.typeDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // projectionDataGridViewTextBoxColumn
            // 
            this.projectionDataGridViewTextBoxColumn.DataPropertyName = "Projection";
            this.projectionDataGridViewTextBoxColumn.FillWeight = 90F;
            resources.ApplyResources(this.projectionDataGridViewTextBoxColumn, "projectionDataGridViewTextBoxColumn");
            this.projectionDataGridViewTextBoxColumn.Name = "projectionDataGridViewTextBoxColumn";
            this.projectionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // showDataGridViewCheckBoxColumn
            // 
            this.showDataGridViewCheckBoxColumn.DataPropertyName = "Show";
            this.showDataGridViewCheckBoxColumn.FillWeight = 50F;
            resources.ApplyResources(this.showDataGridViewCheckBoxColumn, "showDataGridViewCheckBoxColumn");
            this.showDataGridViewCheckBoxColumn.Name = "showDataGridViewCheckBoxColumn";
            // 
            // Select
            // 
            this.Select.FillWeight = 50F;
            resources.ApplyResources(this.Select, "Select");
            this.Select.Name = "Select";
            // 
            // CartesianGridTopoControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gvTopoCartesianGrid);
            this.Controls.Add(this.navAddRemove);
            this.Name = "CartesianGridTopoControl";
            ((System.ComponentModel.ISupportInitialize)(this.gvTopoCartesianGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsForTopoCartesianGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navAddRemove)).EndInit();
            this.navAddRemove.ResumeLayout(false);
            this.navAddRemove.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView gvTopoCartesianGrid;
        private System.Windows.Forms.BindingNavigator navAddRemove;
        private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorDeleteItem;
        private System.Windows.Forms.BindingSource bsForTopoCartesianGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn itemDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn typeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn projectionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn showDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewButtonColumn Select;



    }
}
