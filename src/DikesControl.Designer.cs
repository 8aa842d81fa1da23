namespace LANNOLOR.FloodWorkbenchEditor.Gui {
  partial class DikesControl {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DikesControl));
      this.gvDikes = new System.Windows.Forms.DataGridView();
      this.bsForDikes = new System.Windows.Forms.BindingSource(this.components);
      this.navForDikes = new System.Windows.Forms.BindingNavigator(this.components);
      this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
      this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
      this.iDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.projectionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.showDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.Select = new System.Windows.Forms.DataGridViewButtonColumn();
      ((System.ComponentModel.ISupportInitialize)(this.gvDikes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsForDikes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.navForDikes)).BeginInit();
      this.navForDikes.SuspendLayout();
      this.SuspendLayout();
      // 
      // gvDikes
      // 
      this.gvDikes.AutoGenerateColumns = false;
      this.gvDikes.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.gvDikes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.gvDikes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.iDDataGridViewTextBoxColumn,
            this.fileNameDataGridViewTextBoxColumn,
            this.projectionDataGridViewTextBoxColumn,
            this.showDataGridViewCheckBoxColumn,
            this.Select});
      this.gvDikes.DataSource = this.bsForDikes;
      resources.ApplyResources(this.gvDikes, "gvDikes");
      this.gvDikes.Name = "gvDikes";
      this.gvDikes.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvDikes_CellContentClick);
      this.gvDikes.CurrentCellDirtyStateChanged += new System.EventHandler(this.gvDikes_CurrentCellDirtyStateChanged);
      this.gvDikes.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.gvDikes_RowsAdded);
      // 
      // bsForDikes
      // 
      this.bsForDikes.DataSource = typeof(LANNOLOR.FloodWorkbenchEditor.Data.DikesPfs);
      this.bsForDikes.CurrentChanged += new System.EventHandler(this.bsForDikes_CurrentChanged);
      // 
      // navForDikes
      // 
      this.navForDikes.AddNewItem = null;
      this.navForDikes.BindingSource = this.bsForDikes;
      this.navForDikes.CountItem = null;
      this.navForDikes.DeleteItem = null;
      this.navForDikes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorAddNewItem,
            this.bindingNavigatorDeleteItem});
      resources.ApplyResources(this.navForDikes, "navForDikes");
      this.navForDikes.MoveFirstItem = null;
      this.navForDikes.MoveLastItem = null;
      this.navForDikes.MoveNextItem = null;
      this.navForDikes.MovePreviousItem = null;
      this.navForDikes.Name = "navForDikes";
      this.navForDikes.PositionItem = null;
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
      // DikesControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.gvDikes);
      this.Controls.Add(this.navForDikes);
      this.Name = "DikesControl";
      ((System.ComponentModel.ISupportInitialize)(this.gvDikes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bsForDikes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.navForDikes)).EndInit();
      this.navForDikes.ResumeLayout(false);
      this.navForDikes.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.DataGridView gvDikes;
    private System.Windows.Forms.BindingNavigator navForDikes;
    private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
    private System.Windows.Forms.ToolStripButton bindingNavigatorDeleteItem;
    private System.Windows.Forms.BindingSource bsForDikes;
    private System.Windows.Forms.DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn projectionDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewCheckBoxColumn showDataGridViewCheckBoxColumn;
    private System.Windows.Forms.DataGridViewButtonColumn Select;
  }
}
