namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
  partial class BuildingsControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BuildingsControl));
            this.gvBuildings = new System.Windows.Forms.DataGridView();
            this.bsForBuildings = new System.Windows.Forms.BindingSource(this.components);
            this.navForBuildings = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
            this.iDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.projectionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.showDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Select = new System.Windows.Forms.DataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gvBuildings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsForBuildings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navForBuildings)).BeginInit();
            this.navForBuildings.SuspendLayout();
            this.SuspendLayout();
            // 
            // gvBuildings
            // 
            this.gvBuildings.AutoGenerateColumns = false;
            this.gvBuildings.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gvBuildings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvBuildings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.iDDataGridViewTextBoxColumn,
            this.fileNameDataGridViewTextBoxColumn,
            this.projectionDataGridViewTextBoxColumn,
            this.showDataGridViewCheckBoxColumn,
            this.Select});
            this.gvBuildings.DataSource = this.bsForBuildings;
            resources.ApplyResources(this.gvBuildings, "gvBuildings");
            this.gvBuildings.Name = "gvBuildings";
            this.gvBuildings.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvBuildings_CellContentClick);
            this.gvBuildings.CurrentCellDirtyStateChanged += new System.EventHandler(this.gvBuildings_CurrentCellDirtyStateChanged);
            this.gvBuildings.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.gvBuildings_RowsAdded);
            // 
            // bsForBuildings
            // 
            this.bsForBuildings.DataSource = typeof(LANNOLOR.FloodWorkbenchEditor.Data.BuildingsPfs);
            this.bsForBuildings.CurrentChanged += new System.EventHandler(this.bsForBuildings_CurrentChanged);
            // 
            // navForBuildings
            // 
            this.navForBuildings.AddNewItem = null;
            this.navForBuildings.BindingSource = this.bsForBuildings;
            this.navForBuildings.CountItem = null;
            this.navForBuildings.DeleteItem = null;
            this.navForBuildings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorAddNewItem,
            this.bindingNavigatorDeleteItem});
            resources.ApplyResources(this.navForBuildings, "navForBuildings");
            this.navForBuildings.MoveFirstItem = null;
            this.navForBuildings.MoveLastItem = null;
            this.navForBuildings.MoveNextItem = null;
            this.navForBuildings.MovePreviousItem = null;
            this.navForBuildings.Name = "navForBuildings";
            this.navForBuildings.PositionItem = null;
            this.bindingNavigatorAddNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorAddNewItem, "bindingNavigatorAddNewItem");
            this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
            this.bindingNavigatorAddNewItem.Click += new System.EventHandler(this.bindingNavigatorAddNewItem_Click);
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
            // BuildingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gvBuildings);
            this.Controls.Add(this.navForBuildings);
            this.Name = "BuildingsControl";
            ((System.ComponentModel.ISupportInitialize)(this.gvBuildings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsForBuildings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navForBuildings)).EndInit();
            this.navForBuildings.ResumeLayout(false);
            this.navForBuildings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.DataGridView gvBuildings;
    private System.Windows.Forms.BindingNavigator navForBuildings;
    private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
    private System.Windows.Forms.ToolStripButton bindingNavigatorDeleteItem;
    private System.Windows.Forms.BindingSource bsForBuildings;
    private System.Windows.Forms.DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn projectionDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewCheckBoxColumn showDataGridViewCheckBoxColumn;
    private System.Windows.Forms.DataGridViewButtonColumn Select;
  }
}
