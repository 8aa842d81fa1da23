/*
 * Shows one symbol setting view for the symbology of the current Pfs, with the point and polyline
 * options, the point and line appearance controls and labels turned off. Clicking the view's apply
 * button commits the change through the controller, then broadcasts on the SP_TabProp sync point
 * with this control as sender. This control also listens on that point and reloads from Pfs when
 * another sender fires and this tab is active. SetDataCore relies on InitializeComponent having
 * already created the view.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ThinkGeo.MapSuite.Core;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.MapSuite.UserControls.Symbology.Data;
using LANNOLOR.MapSuite.UserControls.Symbology.Data.Interface;

/// <summary>
/// Summary description for GeneralSymbolTabularControl.
/// </summary>
	
namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	public class GeneralSymbolTabularControl : TabularControlBase
	{		
		public const string SP_General = "GeneralSymbolTabularControl.General";
		public const string SP_TabProp = "GeneralSymbolTabularControl.TabProp";		

        private System.ComponentModel.IContainer components;
        private LANNOLOR.MapSuite.UserControls.Symbology.SymbolSettingView symbolSettingViewBasic;

		public GeneralSymbolTabularControl()
		{			
			InitializeComponent();			
		}

		/// <summary>
		/// Registers the reload handler on this control's own sync point, so commits from other
		/// tabs that broadcast there refresh this view.
		/// </summary>
		protected override void InitSyncRules(SyncPump syncer)
		{
			/*Synchronize a custom event*/			
			syncer.SyncPoints[SP_TabProp].Synced += this.OnSynced_TabProp;					
		}	

		/// <summary>
		/// Returns without touching the view when Pfs has no symbology, so the view keeps whatever
		/// property it held before.
		/// </summary>
		protected override void SetDataCore()
		{
            // Set the reference of data.
            if (!(Pfs is IMapObjectSymbology))
            {
                return;
            }
            ISymbologyProperty symbologyProperty = (Pfs as IMapObjectSymbology).MapSymbology;
            if (symbologyProperty == null)
            {
                return;
            }
            // A direct cast: a symbology that does not implement ISymbologyUIControlData throws
            // InvalidCastException here rather than being skipped.
            this.symbolSettingViewBasic.SymbologyProperty = (ISymbologyUIControlData)symbologyProperty;

            symbolSettingViewBasic.EnableSymbologyOptionControl(
                BasicSymbologyOption.PointSymbology | BasicSymbologyOption.PolylineSymbology, false);
            symbolSettingViewBasic.EnableSymbolControl(
                BasicSymbolControlFlags.PointAppearance | BasicSymbolControlFlags.LineAppearance, false);
            symbolSettingViewBasic.LabelEnable = false;
		}

		private void OnSynced_TabProp(object sender, SyncContext context)
		{
			// Ignores its own broadcast, so an apply does not reload the view it came from.
			if (sender == this)
				return;

			if (!IsActive)
				return;
			SetData();
		}

		private void SyncMapWithSymbology()
		{
			// Commits before broadcasting, so listeners are notified only after the change has
			// been committed.
			Controller.CommitSymbologyChange();

			Controller.Syncer.RunSynced(SP_TabProp, this, Pfs);
		}

		protected override int GetHelpTopicID()
		{
			return 1017;
		}

        private void symbolSettingViewBasic_ApplyButtonClick(object sender, EventArgs e)
        {
            SyncMapWithSymbology();
        }

        private void symbolSettingViewBasic_SymbologyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>		
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralSymbolTabularControl));
            this.symbolSettingViewBasic = new LANNOLOR.MapSuite.UserControls.Symbology.SymbolSettingView();
            this.SuspendLayout();
            // 
            // symbolSettingViewBasic
            // 
            this.symbolSettingViewBasic.LabelEnable = false;
            resources.ApplyResources(this.symbolSettingViewBasic, "symbolSettingViewBasic");
            this.symbolSettingViewBasic.Name = "symbolSettingViewBasic";
            this.symbolSettingViewBasic.SymbologyEnable = true;
            this.symbolSettingViewBasic.ApplyButtonClick += new System.EventHandler(this.symbolSettingViewBasic_ApplyButtonClick);
            // 
            // GeneralSymbolTabularControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.symbolSettingViewBasic);
            this.Name = "GeneralSymbolTabularControl";
            this.ResumeLayout(false);

        }
        #endregion				
	}
}
