namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    partial class FlexibleMeshTopoControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexibleMeshTopoControl));
            this.gvFlexibleMeshTopo = new System.Windows.Forms.DataGridView();
            this.iDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.projectionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.showDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Select = new System.Windows.Forms.DataGridViewButtonColumn();
            this.bsFlexibleMeshTopo = new System.Windows.Forms.BindingSource(this.components);
            this.navFlexibleMeshTopo = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.gvFlexibleMeshTopo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsFlexibleMeshTopo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navFlexibleMeshTopo)).BeginInit();
            this.navFlexibleMeshTopo.SuspendLayout();
            this.SuspendLayout();
            // 
            // gvFlexibleMeshTopo
            // 
            this.gvFlexibleMeshTopo.AllowUserToAddRows = false;
            this.gvFlexibleMeshTopo.AutoGenerateColumns = false;
            this.gvFlexibleMeshTopo.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gvFlexibleMeshTopo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvFlexibleMeshTopo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.iDDataGridViewTextBoxColumn,
            this.fileNameDataGridViewTextBoxColumn,
            this.projectionDataGridViewTextBoxColumn,
            this.showDataGridViewCheckBoxColumn,
            this.Select});
            this.gvFlexibleMeshTopo.DataSource = this.bsFlexibleMeshTopo;
            resources.ApplyResources(this.gvFlexibleMeshTopo, "gvFlexibleMeshTopo");
            this.gvFlexibleMeshTopo.Name = "gvFlexibleMeshTopo";
            this.gvFlexibleMeshTopo.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvFlexibleMeshTopo_CellContentClick);
            this.gvFlexibleMeshTopo.CurrentCellDirtyStateChanged += new System.EventHandler(this.gvFlexibleMeshTopo_CurrentCellDirtyStateChanged);
            this.gvFlexibleMeshTopo.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.gvFlexibleMeshTopo_RowsAdded);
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
            this.fileNameDataGridViewTextBoxColumn.FillWeight = 300F;
            resources.ApplyResources(this.fileNameDataGridViewTextBoxColumn, "fileNameDataGridViewTextBoxColumn");
            this.fileNameDataGridViewTextBoxColumn.Name = "fileNameDataGridViewTextBoxColumn";
            this.fileNameDataGridViewTextBoxColumn.ReadOnly = true;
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
            // bsFlexibleMeshTopo
            // 
            this.bsFlexibleMeshTopo.DataSource = typeof(LANNOLOR.FloodWorkbenchEditor.Data.FlexibleMeshPfs);
            this.bsFlexibleMeshTopo.CurrentChanged += new System.EventHandler(this.bsFlexibleMeshTopo_CurrentChanged);
            // 
            // navFlexibleMeshTopo
            // 
            this.navFlexibleMeshTopo.AddNewItem = null;
            this.navFlexibleMeshTopo.BindingSource = this.bsFlexibleMeshTopo;
            this.navFlexibleMeshTopo.CountItem = null;
            this.navFlexibleMeshTopo.DeleteItem = null;
            this.navFlexibleMeshTopo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorAddNewItem,
            this.bindingNavigatorDeleteItem});
            resources.ApplyResources(this.navFlexibleMeshTopo, "navFlexibleMeshTopo");
            this.navFlexibleMeshTopo.MoveFirstItem = null;
            this.navFlexibleMeshTopo.MoveLastItem = null;
            this.navFlexibleMeshTopo.MoveNextItem = null;
            this.navFlexibleMeshTopo.MovePreviousItem = null;
            this.navFlexibleMeshTopo.Name = "navFlexibleMeshTopo";
            this.navFlexibleMeshTopo.PositionItem = null;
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
            // FlexibleMeshTopoControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gvFlexibleMeshTopo);
            this.Controls.Add(this.navFlexibleMeshTopo);
            this.Name = "FlexibleMeshTopoControl";
            ((System.ComponentModel.ISupportInitialize)(this.gvFlexibleMeshTopo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsFlexibleMeshTopo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navFlexibleMeshTopo)).EndInit();
            this.navFlexibleMeshTopo.ResumeLayout(false);
            this.navFlexibleMeshTopo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView gvFlexibleMeshTopo;
        private System.Windows.Forms.BindingNavigator navFlexibleMeshTopo;
        private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorDeleteItem;
        private System.Windows.Forms.BindingSource bsFlexibleMeshTopo;
        private System.Windows.Forms.DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn projectionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn showDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewButtonColumn Select;
    }
}
