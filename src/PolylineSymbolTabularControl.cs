/*
 * Edits a polyline symbology's arrow position, dash style, thickness and direction arrow flag
 * through WinForms data binding, plus a checkbox for the map object's visibility. The constructor
 * fills both combo boxes with pairs of an enum value and its localized text, so the bound
 * SelectedValue is the enum itself. SetDataCore points the BindingSource at the Pfs's
 * PolylineSymbologyStylePfs and refreshes the controls. When a binding writes a control value back
 * to that object, BindingComplete commits through the controller and broadcasts on the general
 * symbol tab's SP_TabProp point, the point that tab listens on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ThinkGeo.MapSuite.Core;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.SetupEditorEx.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using LANNOLOR.FloodWorkbenchEditor.Data;

/// <summary>
/// Summary description for PolylineSymbolTabularControl.
/// </summary>
namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	public class PolylineSymbolTabularControl : TabularControlBase, IHelpProvider
	{
		public const string SP_General = "PolylineSymbolControl.General";																				
		public const string SP_TabProp = "PolylineSymbolControl.TabProp";	
		
		#region Controls
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxSymbology;
        private System.Windows.Forms.CheckBox checkBoxVisible;
		private System.Windows.Forms.GroupBox groupBoxPolyline;
        private System.Windows.Forms.ComboBox comboBoxPosArrow;
        private System.Windows.Forms.ComboBox comboBoxLineStyle;
        private System.Windows.Forms.NumericUpDown numUpDownLineThickness;
        private System.Windows.Forms.CheckBox checkBoxDrawDirection;
        private System.Windows.Forms.Label labelPosArrow;
        private System.Windows.Forms.Label labelDrawDirectionArrow;
        private System.Windows.Forms.Label labelLineStyle;
		private System.Windows.Forms.Label labelLineThickness;
		private System.Windows.Forms.Label labelSymbolColor;
        private System.Windows.Forms.BindingSource polylineSymbolBindingSource;
                
		#endregion							
		
		#region Construction
		public PolylineSymbolTabularControl()
		{					
			InitializeComponent();

            // Init enum line style  combo box
            LocalizedEnumConverter converterEnumLineStyle = new LocalizedEnumConverter(typeof(ThinkGeo.MapSuite.Core.LineDashStyle));
            // Each entry pairs a dash style with its localized name. "Value" is shown to the user,
            // while "Key" becomes SelectedValue, which the PolylineType binding reads and writes.
            List<KeyValuePair<ThinkGeo.MapSuite.Core.LineDashStyle, string>> sourceEnumLineStyle = new List<KeyValuePair<ThinkGeo.MapSuite.Core.LineDashStyle, string>>();
            foreach (ThinkGeo.MapSuite.Core.LineDashStyle lineStyle in Enum.GetValues(typeof(ThinkGeo.MapSuite.Core.LineDashStyle)))
            {
                sourceEnumLineStyle.Add(new KeyValuePair<ThinkGeo.MapSuite.Core.LineDashStyle, string>(lineStyle, (string)converterEnumLineStyle.ConvertTo(lineStyle, typeof(string))));
            }
            this.comboBoxLineStyle.DisplayMember = "Value";
            this.comboBoxLineStyle.ValueMember = "Key";
            this.comboBoxLineStyle.DataSource = sourceEnumLineStyle;

            //Init enum positon of arrow  combo box
            LocalizedEnumConverter converterPosArrow = new LocalizedEnumConverter(typeof(ArrowHeadLocationType));
            List<KeyValuePair<ArrowHeadLocationType, string>> sourceEnumArrowLocation = new List<KeyValuePair<ArrowHeadLocationType, string>>();

            foreach (ArrowHeadLocationType arrowLocation in Enum.GetValues(typeof(ArrowHeadLocationType)))
            {
                sourceEnumArrowLocation.Add(new KeyValuePair<ArrowHeadLocationType, string>(arrowLocation, (string)converterPosArrow.ConvertTo(arrowLocation, typeof(string))));
            }
            this.comboBoxPosArrow.DataSource = sourceEnumArrowLocation;
            this.comboBoxPosArrow.DisplayMember = "Value";
            this.comboBoxPosArrow.ValueMember = "Key";

		}
		#endregion	
	
		#region Overridden methods
		protected override int GetHelpTopicID()
		{
			return 0;
		}

		#region CC Synchronization
		/// <summary>
		/// Adds no sync handlers of its own beyond whatever the base registers.
		/// </summary>
		protected override void InitSyncRules(SyncPump syncer)
		{
			base.InitSyncRules (syncer);			
		}
		#endregion
		
		#region IO		
		protected override void SetDataCore()
		{	
			base.SetDataCore ();
			
			// The chained assignment uses one visibility flag both to tick the box and to enable
			// the polyline group, so the line settings cannot be edited while the object is
			// hidden. It runs for any Pfs, before the symbology check below.
			checkBoxVisible.Checked = this.groupBoxPolyline.Enabled = Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            if (!(Pfs is IMapObjectSymbology))
            {
                return;
            }
            IMapObjectSymbology mapObject = Pfs as IMapObjectSymbology;
            // If the symbology is not a PolylineSymbologyStylePfs, the binding source keeps its
            // previous data source, which at first is only the type set in InitializeComponent.
            // The reset below still runs in that case.
            if (mapObject.MapSymbology is PolylineSymbologyStylePfs)
            {
                this.polylineSymbolBindingSource.DataSource = mapObject.MapSymbology as PolylineSymbologyStylePfs;
            }
            this.polylineSymbolBindingSource.ResetBindings(false);
			
		}
		#endregion
		#endregion				
		
		private void OnSynced_TabProp(object sender, SyncContext context)
		{
			if (sender == this)
				return;
		
			SetData();
		}

        private void polylineSymbolBindingSource_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
            // BindingComplete is raised in both directions. Only DataSourceUpdate, where a control
            // value was written into the symbology, commits and broadcasts, so the refresh from
            // ResetBindings in SetDataCore does not trigger another commit.
            if (e.BindingCompleteContext != BindingCompleteContext.DataSourceUpdate)
            {
                return;
            }

            SyncMapWithSymbology();
        }	
		
		private void checkBoxVisible_Click(object sender, System.EventArgs e)
		{
			// Stores the flag first, then enables or disables the group to match, and then
			// commits, so the broadcast carries the new visibility.
			Pfs.SetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex,checkBoxVisible.Checked);
			this.groupBoxPolyline.Enabled = checkBoxVisible.Checked;

            SyncMapWithSymbology();
		}

		private void SyncMapWithSymbology()
		{
			// Unlike the general tab, this passes Pfs to the commit, and it broadcasts on the
			// general tab's point rather than its own.
			Controller.CommitSymbologyChange(Pfs);
			Controller.Syncer.RunSynced(GeneralSymbolTabularControl.SP_TabProp, this, Pfs);
		}

		private void Control_ChangeCommitted(object sender, System.EventArgs e)
		{
			// Takes the sender's first binding, so a sender that is not a Control or has no
			// bindings throws. WriteValue pushes the value into the symbology, which raises
			// BindingComplete with DataSourceUpdate and leads to a commit.
			Binding binding = (sender as Control).DataBindings[0];
			binding.WriteValue();
		}

		public void ColorEditor_Closed(object sender, ClosedEventArgs e)
		{
		}

		private void OnSymbologyPropertyChanged(object sender, EventArgs e)
		{
			// Broadcasts on this control's own point without committing anything first.
			this.Controller.Syncer.RunSynced(SP_TabProp, this, Pfs);
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Binds the arrow combo to ArrowPosition, the style combo to PolylineType, the thickness
		/// spinner to PolylineThickness and the direction checkbox to DrawDirectionArrow, all with
		/// formatting on. These bindings use the default OnValidation update mode, so edits reach
		/// the symbology when a control validates. The binding source starts out typed as
		/// PolylineSymbologyStylePfs so the bindings resolve before any instance is assigned.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolylineSymbolTabularControl));
            this.groupBoxSymbology = new System.Windows.Forms.GroupBox();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.groupBoxPolyline = new System.Windows.Forms.GroupBox();
            this.comboBoxPosArrow = new System.Windows.Forms.ComboBox();
            this.comboBoxLineStyle = new System.Windows.Forms.ComboBox();
            this.numUpDownLineThickness = new System.Windows.Forms.NumericUpDown();
            this.checkBoxDrawDirection = new System.Windows.Forms.CheckBox();
            this.labelPosArrow = new System.Windows.Forms.Label();
            this.labelDrawDirectionArrow = new System.Windows.Forms.Label();
            this.labelLineStyle = new System.Windows.Forms.Label();
            this.labelLineThickness = new System.Windows.Forms.Label();
            this.labelSymbolColor = new System.Windows.Forms.Label();
            this.polylineSymbolBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.groupBoxSymbology.SuspendLayout();
            this.groupBoxPolyline.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDownLineThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.polylineSymbolBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSymbology
            // 
            resources.ApplyResources(this.groupBoxSymbology, "groupBoxSymbology");
            this.groupBoxSymbology.Controls.Add(this.checkBoxVisible);
            this.groupBoxSymbology.Controls.Add(this.groupBoxPolyline);
            this.groupBoxSymbology.Name = "groupBoxSymbology";
            this.groupBoxSymbology.TabStop = false;
            // 
            // checkBoxVisible
            // 
            resources.ApplyResources(this.checkBoxVisible, "checkBoxVisible");
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            this.checkBoxVisible.Click += new System.EventHandler(this.checkBoxVisible_Click);
            // 
            // groupBoxPolyline
            // 
            resources.ApplyResources(this.groupBoxPolyline, "groupBoxPolyline");
            this.groupBoxPolyline.Controls.Add(this.comboBoxPosArrow);
            this.groupBoxPolyline.Controls.Add(this.comboBoxLineStyle);
            this.groupBoxPolyline.Controls.Add(this.numUpDownLineThickness);
            this.groupBoxPolyline.Controls.Add(this.checkBoxDrawDirection);
            this.groupBoxPolyline.Controls.Add(this.labelPosArrow);
            this.groupBoxPolyline.Controls.Add(this.labelDrawDirectionArrow);
            this.groupBoxPolyline.Controls.Add(this.labelLineStyle);
            this.groupBoxPolyline.Controls.Add(this.labelLineThickness);
            this.groupBoxPolyline.Controls.Add(this.labelSymbolColor);
            this.groupBoxPolyline.Name = "groupBoxPolyline";
            this.groupBoxPolyline.TabStop = false;
            // 
            // comboBoxPosArrow
            // 
            this.comboBoxPosArrow.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.polylineSymbolBindingSource, "ArrowPosition", true));
            this.comboBoxPosArrow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPosArrow.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPosArrow, "comboBoxPosArrow");
            this.comboBoxPosArrow.Name = "comboBoxPosArrow";
            // 
            // comboBoxLineStyle
            // 
            this.comboBoxLineStyle.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.polylineSymbolBindingSource, "PolylineType", true));
            this.comboBoxLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLineStyle.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxLineStyle, "comboBoxLineStyle");
            this.comboBoxLineStyle.Name = "comboBoxLineStyle";
            // 
            // numUpDownLineThickness
            // 
            this.numUpDownLineThickness.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.polylineSymbolBindingSource, "PolylineThickness", true));
            resources.ApplyResources(this.numUpDownLineThickness, "numUpDownLineThickness");
            this.numUpDownLineThickness.Name = "numUpDownLineThickness";
            // 
            // checkBoxDrawDirection
            // 
            resources.ApplyResources(this.checkBoxDrawDirection, "checkBoxDrawDirection");
            this.checkBoxDrawDirection.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.polylineSymbolBindingSource, "DrawDirectionArrow", true));
            this.checkBoxDrawDirection.Name = "checkBoxDrawDirection";
            this.checkBoxDrawDirection.UseVisualStyleBackColor = true;
            // 
            // labelPosArrow
            // 
            resources.ApplyResources(this.labelPosArrow, "labelPosArrow");
            this.labelPosArrow.Name = "labelPosArrow";
            // 
            // labelDrawDirectionArrow
            // 
            resources.ApplyResources(this.labelDrawDirectionArrow, "labelDrawDirectionArrow");
            this.labelDrawDirectionArrow.Name = "labelDrawDirectionArrow";
            // 
            // labelLineStyle
            // 
            resources.ApplyResources(this.labelLineStyle, "labelLineStyle");
            this.labelLineStyle.Name = "labelLineStyle";
            // 
            // labelLineThickness
            // 
            resources.ApplyResources(this.labelLineThickness, "labelLineThickness");
            this.labelLineThickness.Name = "labelLineThickness";
            // 
            // labelSymbolColor
            // 
            resources.ApplyResources(this.labelSymbolColor, "labelSymbolColor");
            this.labelSymbolColor.Name = "labelSymbolColor";
            // 
            // polylineSymbolBindingSource
            // 
            this.polylineSymbolBindingSource.AllowNew = false;
            this.polylineSymbolBindingSource.DataSource = typeof(LANNOLOR.FloodWorkbenchEditor.Data.PolylineSymbologyStylePfs);
            this.polylineSymbolBindingSource.BindingComplete += new System.Windows.Forms.BindingCompleteEventHandler(this.polylineSymbolBindingSource_BindingComplete);
            // 
            // PolylineSymbolTabularControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxSymbology);
            this.Name = "PolylineSymbolTabularControl";
            this.groupBoxSymbology.ResumeLayout(false);
            this.groupBoxSymbology.PerformLayout();
            this.groupBoxPolyline.ResumeLayout(false);
            this.groupBoxPolyline.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDownLineThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.polylineSymbolBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion			
	}
}
