namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    partial class FlexibleMeshControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexibleMeshControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gvFlexibleMesh = new System.Windows.Forms.DataGridView();
            this.iDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.startTimeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.endTimeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.itemDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.typeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.projectionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.showDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Select = new System.Windows.Forms.DataGridViewButtonColumn();
            this.bsForFlexibleMesh = new System.Windows.Forms.BindingSource(this.components);
            this.navAddRemove = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.gvFlexibleMesh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsForFlexibleMesh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navAddRemove)).BeginInit();
            this.navAddRemove.SuspendLayout();
            this.SuspendLayout();
            // 
            // gvFlexibleMesh
            // 
            this.gvFlexibleMesh.AllowUserToAddRows = false;
            this.gvFlexibleMesh.AutoGenerateColumns = false;
            this.gvFlexibleMesh.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gvFlexibleMesh.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvFlexibleMesh.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.iDDataGridViewTextBoxColumn,
            this.fileNameDataGridViewTextBoxColumn,
            this.startTimeDataGridViewTextBoxColumn,
            this.endTimeDataGridViewTextBoxColumn,
            this.itemDataGridViewTextBoxColumn,
            this.typeDataGridViewTextBoxColumn,
            this.projectionDataGridViewTextBoxColumn,
            this.showDataGridViewCheckBoxColumn,
            this.Select});
            this.gvFlexibleMesh.DataSource = this.bsForFlexibleMesh;
            resources.ApplyResources(this.gvFlexibleMesh, "gvFlexibleMesh");
            this.gvFlexibleMesh.Name = "gvFlexibleMesh";
            this.gvFlexibleMesh.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvFlexibleMesh_CellContentClick);
            this.gvFlexibleMesh.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.gvFlexibleMesh_CellFormatting);
            this.gvFlexibleMesh.CurrentCellDirtyStateChanged += new System.EventHandler(this.gvFlexibleMesh_CurrentCellDirtyStateChanged);
            this.gvFlexibleMesh.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gvFlexibleMesh_DataError);
            this.gvFlexibleMesh.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.gvFlexibleMesh_EditingControlShowing);
            this.gvFlexibleMesh.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.gvFlexibleMesh_RowsAdded);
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
            // startTimeDataGridViewTextBoxColumn
            // 
            this.startTimeDataGridViewTextBoxColumn.DataPropertyName = "StartTime";
            dataGridViewCellStyle1.Format = "G";
            dataGridViewCellStyle1.NullValue = null;
            this.startTimeDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.startTimeDataGridViewTextBoxColumn.FillWeight = 90F;
            resources.ApplyResources(this.startTimeDataGridViewTextBoxColumn, "startTimeDataGridViewTextBoxColumn");
            this.startTimeDataGridViewTextBoxColumn.Name = "startTimeDataGridViewTextBoxColumn";
            this.startTimeDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // endTimeDataGridViewTextBoxColumn
            // 
            this.endTimeDataGridViewTextBoxColumn.DataPropertyName = "EndTime";
            dataGridViewCellStyle2.Format = "G";
            dataGridViewCellStyle2.NullValue = null;
            this.endTimeDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.endTimeDataGridViewTextBoxColumn.FillWeight = 90F;
            resources.ApplyResources(this.endTimeDataGridViewTextBoxColumn, "endTimeDataGridViewTextBoxColumn");
            this.endTimeDataGridViewTextBoxColumn.Name = "endTimeDataGridViewTextBoxColumn";
            this.endTimeDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // itemDataGridViewTextBoxColumn
            // 
            this.itemDataGridViewTextBoxColumn.DataPropertyName = "Item";
            this.itemDataGridViewTextBoxColumn.FillWeight = 50F;
            resources.ApplyResources(this.itemDataGridViewTextBoxColumn, "itemDataGridViewTextBoxColumn");
            this.itemDataGridViewTextBoxColumn.Name = "itemDataGridViewTextBoxColumn";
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
            // bsForFlexibleMesh
            // 
            this.bsForFlexibleMesh.AllowNew = true;
            this.bsForFlexibleMesh.DataSource = typeof(LANNOLOR.FloodWorkbenchEditor.Data.FlexibleMeshResultsPfs);
            this.bsForFlexibleMesh.CurrentChanged += new System.EventHandler(this.bsForFlexibleMesh_CurrentChanged);
            // 
            // navAddRemove
            // 
            this.navAddRemove.AddNewItem = null;
            this.navAddRemove.BindingSource = this.bsForFlexibleMesh;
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
            // FlexibleMeshControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gvFlexibleMesh);
            this.Controls.Add(this.navAddRemove);
            this.Name = "FlexibleMeshControl";
            ((System.ComponentModel.ISupportInitialize)(this.gvFlexibleMesh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsForFlexibleMesh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navAddRemove)).EndInit();
            this.navAddRemove.ResumeLayout(false);
            this.navAddRemove.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView gvFlexibleMesh;
        private System.Windows.Forms.BindingNavigator navAddRemove;
        private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorDeleteItem;
        private System.Windows.Forms.BindingSource bsForFlexibleMesh;
        private System.Windows.Forms.DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn startTimeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn endTimeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn itemDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn typeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn projectionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn showDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewButtonColumn Select;
    }
}
