using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANNOLOR.MapSuite.UserControls.Symbology.Data.Interface;
using LANNOLOR.SetupEditorEx.Gui;
using ThinkGeo.MapSuite.Core;
using System.Drawing.Design;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui.Properties;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// This is the property grid for a layer's symbology. Tag1 on each row holds an option index,
    /// and GridValueChanged routes the index by range: 1 is visibility, below 50 point, 50 to 99
    /// polyline, 100 to 149 polygon, 150 to 199 basic, and 200 to 249 label.
    /// </summary>
    public class GeneralSymbolPropertyControl : PropertyControlBase
    {
        #region Constants

        private string symbolIconSymbology = Resources.SymbologySetting_PointSymbology;

        private string symbolPointSymbology = Resources.SymbologySetting_PointSymbology;
        private string symbolVisible = Resources.SymbologySetting_BasicVisible;
        private string symbolPointSize = Resources.SymbologySetting_PointSize;
        private string symbolPointStyle = Resources.SymbologySetting_PointStyle;
        private string symbolPointColor = Resources.SymbologySetting_FillColor;
        private string symbolPointOLColor = Resources.SymbologySetting_OutlineColor;
        private string symbolPointOLThinkness = Resources.SymbologySetting_OutlineThickness;

        private string symbolPolygonSymbology = Resources.SymbologySetting_PolygonSymbology;
        private string symboPolygonOLStyle = Resources.SymbologySetting_LineStyle;
        private string symbolPolygonThickness = Resources.SymbologySetting_OutlineThickness;
        private string symbolPolygonTrans = Resources.SymbologySetting_Transparency;
        private string symbolPolygonFillColor = Resources.SymbologySetting_FillColor;
        private string symbolPolygonOLColor = Resources.SymbologySetting_OutlineColor;


        private string symbolPolylineSymbology = Resources.SymbologySetting_PolylineSymbology;
        private string symbolPolylineColor = Resources.SymbologySetting_SymbolColor;
        private string symbolPolylineThickness = Resources.SymbologySetting_LineThickness;
        private string symbolPolylineStyle = Resources.SymbologySetting_LineStyle;
        private string symbolPolylineDrawArrow = Resources.SymbologySetting_LineDrawDirectionArrow;
        private string symbolPolylineArrowPosition = Resources.SymbologySetting_LineArrowPosition;

        private string labelProperties = Resources.SymbologySetting_LabelProperties;
        private string labelVisible = Resources.SymbologySetting_LabelVisible;
        private string labelLabelField = Resources.SymbologySetting_LabelField;
        private string labelFontSize = Resources.SymbologySetting_FontSize;
        private string labelFontColor = Resources.SymbologySetting_FontColor;

        private static LocalizedEnumConverter locPntConverter = new LocalizedEnumConverter(typeof(ThinkGeo.MapSuite.Core.PointSymbolType));
        private static LocalizedEnumConverter locLineConverter = new LocalizedEnumConverter(typeof(ThinkGeo.MapSuite.Core.LineDashStyle));
        #endregion

        #region Constructors

        public GeneralSymbolPropertyControl()
        {
        }
        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);

            syncer.SyncPoints["GeneralSymbolTabularControl.TabProp"].Synced += new SyncedDelegate(OnSynced_TabProp);
        }
        #endregion

        #region SyncIn event handler

        private void OnSynced_TabProp(object sender, SyncContext context)
        {
            // This control raises TabProp itself in GridValueChanged, so its own event is ignored
            // to avoid rebuilding the grid while it is being edited.
            if (sender == this)
            {
                return;
            }

            this.SetData();
        }

        protected override void OnSyncedCurrentChangedCore(object sender, SyncContext context)
        {
            if (!this.IsActive)
            {
                return;
            }
        }
        #endregion

        #region Bind Data
        protected override void SetDataCore()
        {
            (lannolorSePropertyGrid.Item as CollectionBase).Clear();
            SymbologyStylePropertyPfs symbologyData = (Pfs as IMapObjectSymbology)?.MapSymbology as SymbologyStylePropertyPfs;
            if (symbologyData is PolylineSymbologyStylePfs)
                AddSymbolParameterProperty((PolylineSymbologyStylePfs)symbologyData);
            else if (symbologyData is PolygonSymbologyStylePfs)
                AddSymbolParameterProperty((PolygonSymbologyStylePfs)symbologyData);
            else if (symbologyData is ISymbologyPointFeatureStyle)
                AddSymbolParameterProperty((ISymbologyPointFeatureStyle)symbologyData);
            else if (symbologyData != null)
                AddSymbolParameterProperty((ISymbologyBasicOptionScope)symbologyData);
            if (symbologyData != null)
                AddLabelParameterProperty(symbologyData);

            base.SetDataCore();
        }
        #endregion

        #region Properteis Events
        protected override void GridValueChanged(LannolorSeProperty property)
        {
            if (!(Pfs is IMapObjectSymbology)) return;
            SymbologyStylePropertyPfs symbologyData = (Pfs as IMapObjectSymbology).MapSymbology as SymbologyStylePropertyPfs;
            if (symbologyData == null) return;

            // Tag1 values set by hand below (51 to 55, 101 to 105) must stay inside the ranges of
            // the dispatch chain, or the change goes to the wrong handler or none.
            int tag1 = (int)property.Tag1;

            // A Tag1 of 1 is tested before the ranges, so the Visible row is handled here
            // whichever category it sits under. This only holds if VisibleOptionIndex is 1.
            if (tag1 == 1)
            {
                symbologyData.ShowSymbol = (bool)property.Value;
                // Workaround, couldn't just use ShowSymbol, because some features use Visible as logical value, too.
                Pfs.SetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex, (bool)property.Value); 
                
                //Workaround. WorkingAreaPfs will overrides visibility.
                if (Pfs is WorkingAreaPfs) 
                    property.Value = symbologyData.ShowSymbol = Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            }
            else if (tag1 < 50) // Point Symbology Properties
                OnParameterChanged(property, symbologyData as ISymbologyPointFeatureStyle);
            else if (tag1 < 100) // Polyline Symbology Properties
                OnParameterChanged(property, symbologyData as PolylineSymbologyStylePfs);
            else if (tag1 < 150) // Polygon Symbology Properties
                OnParameterChanged(property, symbologyData as PolygonSymbologyStylePfs);
            else if (tag1 < 200) // Basic Symbology Properties
                OnParameterChanged(property, (ISymbologyBasicOptionScope)symbologyData);
            else if (tag1 < 250) // Label Properties
                OnLabelParameterChanged(property, symbologyData);

            // Committing happens before the sync, so listeners read the updated symbology.
            Controller.CommitSymbologyChange(Pfs);

            // Depend on what change you want to propagate
            Controller.Syncer.RunSynced("GeneralSymbolTabularControl.TabProp", this, Pfs);


            // A refresh runs IsVisibleDelegate again, so the child rows show or hide after a
            // visibility change.
            this.lannolorSePropertyGrid.Refresh();
        }

        protected override int GetHelpTopicID()
        {
            return 1017;
        }
        #endregion

        #region PointProperty
        private void AddSymbolParameterProperty(ISymbologyPointFeatureStyle pntSymbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty pformula = lannolorSePropertyGrid.Item.Add(symbolPointSymbology,
               string.Empty,
               true,
               title,
               string.Empty,
               true);
            pformula.IsBrowsable = true;
            pformula.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            // A Tag1 of 0 marks a category header. No handler acts on 0, so edits to it change
            // nothing.
            pformula.Tag1 = 0; // Category
            pformula.Tag2 = this.Pfs;
            LannolorSeProperty visible = pformula.Children.Add(symbolVisible,
                Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex),
               false,
               title,
               string.Empty,
               true);
            visible.Tag1 = (int)BasicSymbologyOptionIndex.VisibleOptionIndex;
            visible.Tag2 = this.Pfs;
            


            visible = pformula.Children.Add(symbolPointColor,
                pntSymbologyData.FillColor,
                false,
                title,
                string.Empty,
                true);
            visible.CustomEditor = new ColorEditor();
            // Child rows are shown only while the map object is visible. They read the pfs live at
            // each refresh, not a captured value.
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = (int)PointSymbologyOptionIndex.FillColorOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPointSize,
                pntSymbologyData.PointSize,
                false,
                title,
                string.Empty,
                true);
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = (int)PointSymbologyOptionIndex.PointSizeOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPointStyle,
                pntSymbologyData.PointStyle,
                false,
                title,
                string.Empty,
                true);
            visible.CustomTypeConverter = ((TypeConverter)locPntConverter);
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = (int)PointSymbologyOptionIndex.PointStyleOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPointOLColor,
                pntSymbologyData.OutlineColor,
                false,
                title,
                string.Empty,
                true);

            visible.CustomEditor = new ColorEditor();
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = (int)PointSymbologyOptionIndex.LineColorOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPointOLThinkness,
                pntSymbologyData.OutlineThickness,
                false,
                title,
                string.Empty,
                true);

            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = (int)PointSymbologyOptionIndex.LineThicknessOptionIndex;
            visible.Tag2 = this.Pfs;
        }

        private void OnParameterChanged(LannolorSeProperty property, ISymbologyPointFeatureStyle pntSymbologyData)
        {
            switch ((int)property.Tag1)
            {
                
                case (int)PointSymbologyOptionIndex.FillColorOptionIndex:
                    pntSymbologyData.FillColor = (Color)(property.Value);
                    break;
                case (int)PointSymbologyOptionIndex.PointSizeOptionIndex:
                    pntSymbologyData.PointSize = (float)(property.Value);
                    // Writing back the stored value puts any change the setter made to it into the
                    // grid.
                    property.Value = pntSymbologyData.PointSize;
                    break;
                case (int)PointSymbologyOptionIndex.PointStyleOptionIndex:
                    pntSymbologyData.PointStyle = (PointSymbolType)(property.Value);
                    break;
                case (int)PointSymbologyOptionIndex.LineColorOptionIndex:
                    pntSymbologyData.OutlineColor = (Color)(property.Value);
                    break;
                case (int)PointSymbologyOptionIndex.LineThicknessOptionIndex:
                    pntSymbologyData.OutlineThickness = (float)(property.Value);
                    property.Value = pntSymbologyData.OutlineThickness;
                    break;
            }
        }
        #endregion

        #region Polyline Features Property Set

        private void AddSymbolParameterProperty(PolylineSymbologyStylePfs plSymbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty pformula = lannolorSePropertyGrid.Item.Add(symbolPolylineSymbology,
               string.Empty,
               true,
               title,
               string.Empty,
               true);
            pformula.IsBrowsable = true;
            pformula.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            pformula.Tag1 = 0; // Category
            pformula.Tag2 = this.Pfs;
            LannolorSeProperty visible = pformula.Children.Add(symbolVisible,
                Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex),
               false,
               title,
               string.Empty,
               true);
            visible.Tag1 = (int)BasicSymbologyOptionIndex.VisibleOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPolylineColor,
                plSymbologyData.SymbolColor,
                false,
                title,
                string.Empty,
                true);
            visible.CustomEditor = new ColorEditor();
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 51;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPolylineThickness,
                plSymbologyData.LineThickness.ToString(""),
                false,
                title,
                string.Empty,
                true);
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 52;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPolylineStyle,
                plSymbologyData.LineStyle,
                false,
                title,
                string.Empty,
                true);
            visible.CustomTypeConverter = ((TypeConverter)locLineConverter);
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 53;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPolylineDrawArrow,
                plSymbologyData.DrawDirectionArrow,
                true,
                title,
                string.Empty,
                true);

            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 54;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPolylineArrowPosition,
                plSymbologyData.PositionOfArrow,
                true,
                title,
                string.Empty,
                true);

            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 55;
            visible.Tag2 = this.Pfs;
        }

        private void OnParameterChanged(LannolorSeProperty property, PolylineSymbologyStylePfs symbologyData)
        {
            switch ((int)property.Tag1)
            {
                case 51:
                    symbologyData.SymbolColor = (Color)(property.Value);
                    break;
                case 52:
                    float outlineThickness = 0;
                    // Text that will not parse leaves the thickness unchanged, and the grid shows
                    // the old value again.
                    bool success = float.TryParse(property.Value.ToString(), out outlineThickness);
                    if (success) 
                        symbologyData.LineThickness = outlineThickness;

                    property.Value = symbologyData.LineThickness;
                    break;
                case 53:
                    symbologyData.LineStyle = (LineDashStyle)(property.Value);
                    break;
                case 54:
                    symbologyData.DrawDirectionArrow = (bool)(property.Value);
                    break;
                case 55:
                    symbologyData.PositionOfArrow = (PositionOfArrow)(property.Value);
                    break;

            }
        }
        #endregion

        #region PolygonFeatures Property Set
        private void AddSymbolParameterProperty(PolygonSymbologyStylePfs pgSymbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty pformula = lannolorSePropertyGrid.Item.Add(symbolPolygonSymbology,
               string.Empty,
               true,
               title,
               string.Empty,
               true);
            pformula.IsBrowsable = true;
            pformula.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            pformula.Tag1 = 0; // Category
            pformula.Tag2 = this.Pfs;
            LannolorSeProperty visible = pformula.Children.Add(symbolVisible,
                Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex),
                false,
                title,
                string.Empty,
                true);
            visible.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            visible.Tag1 = (int)BasicSymbologyOptionIndex.VisibleOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symbolPolygonFillColor,
                pgSymbologyData.FillColor,
                false,
                title,
                string.Empty,
                true);
            
            visible.CustomEditor = new ColorEditor();
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 101;
            visible.Tag2 = this.Pfs;

            // The double assignment stores the same reference twice.
            visible = visible = pformula.Children.Add(symbolPolygonOLColor,
                pgSymbologyData.OutlineColor,
                false,
                title,
                string.Empty,
                true);
            visible.CustomEditor = new ColorEditor();
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 102;
            visible.Tag2 = this.Pfs;

            // The polygon thickness is added as a raw value, unlike the polyline one, because case
            // 104 casts it straight to float.
            visible = pformula.Children.Add(symbolPolygonThickness,
                pgSymbologyData.LineThickness,
                false,
                title,
                string.Empty,
                true);

            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 104;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(symboPolygonOLStyle,
                pgSymbologyData.OutlineStyle,
                false,
                title,
                string.Empty,
                true);
            visible.CustomTypeConverter = ((TypeConverter)locLineConverter);
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            visible.Tag1 = 105;
            visible.Tag2 = this.Pfs;
        }

        private void OnParameterChanged(LannolorSeProperty property, PolygonSymbologyStylePfs symbologyData)
        {
            switch ((int)property.Tag1)
            {
                case 101:
                    symbologyData.FillColor = (Color)(property.Value);
                    break;
                case 102:
                    symbologyData.OutlineColor = (Color)(property.Value);
                    break;
                case 104:
                    symbologyData.LineThickness = (float)(property.Value);
                    property.Value = symbologyData.LineThickness;
                    break;
                case 105:
                    symbologyData.OutlineStyle = (LineDashStyle)(property.Value);
                    break;
            }
        }
        #endregion

        #region Foreground Handle IconProperty

        private void AddSymbolParameterProperty(ISymbologyBasicOptionScope symbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            // This reuses the point symbology heading. Its Tag1 of 150 falls in the basic range,
            // whose handler does nothing.
            LannolorSeProperty pformula = lannolorSePropertyGrid.Item.Add(symbolPointSymbology,
               string.Empty,
               true,
               title,
               string.Empty,
               true);
            pformula.IsBrowsable = true;
            pformula.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            pformula.Tag1 = 150; // Category
            pformula.Tag2 = this.Pfs;
            LannolorSeProperty visible = pformula.Children.Add(symbolVisible,
                Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex),
               false,
               title,
               string.Empty,
               true);
            visible.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            visible.Tag1 = (int)BasicSymbologyOptionIndex.VisibleOptionIndex;
            visible.Tag2 = this.Pfs;
        }

        private void OnParameterChanged(LannolorSeProperty property, ISymbologyBasicOptionScope symbologyData)
        {
            
        }
        #endregion

        #region Label Handle Feature Attribute

        private void AddLabelParameterProperty(SymbologyStylePropertyPfs symbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty pformula = lannolorSePropertyGrid.Item.Add(labelProperties,
               string.Empty,
               true,
               title,
               string.Empty,
               symbologyData.LabelStyleEditable); // Disable Style Combine
            pformula.IsBrowsable = true;
            pformula.Tag1 = 201; // Category
            pformula.Tag2 = this.Pfs;
            LannolorSeProperty visible = pformula.Children.Add(labelVisible,
                symbologyData.LabelVisible,
               false,
               title,
               string.Empty,
               true);
            visible.Tag1 = (int)LabelOptionIndex.VisibleOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(labelLabelField,
                symbologyData.LabelField,
                false,
                title,
                string.Empty,
                true);
            visible.Choices = new LannolorSeChoices(symbologyData.FieldSources);
            // Label rows depend on the label visibility the pfs keeps, not on map object
            // visibility.
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return (Pfs as IMapObjectSymbology).MapSymbology.LabelVisible;
            };
            visible.Tag1 = (int)LabelOptionIndex.LabelFieldOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(labelFontColor,
                symbologyData.FontColor,
                false,
                title,
                string.Empty,
                true);
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return (Pfs as IMapObjectSymbology).MapSymbology.LabelVisible;
            };
            visible.CustomEditor = new ColorEditor();
            visible.Tag1 = (int)LabelOptionIndex.FontColorOptionIndex;
            visible.Tag2 = this.Pfs;

            visible = pformula.Children.Add(labelFontSize,
                symbologyData.FontSize.ToString(),
                 false,
                title,
                string.Empty,
                true);
            visible.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return (Pfs as IMapObjectSymbology).MapSymbology.LabelVisible;
            };
        
            visible.Tag1 = (int)LabelOptionIndex.FontSizeOptionIndex;
            visible.Tag2 = this.Pfs;
        }

        private void OnLabelParameterChanged(LannolorSeProperty property, SymbologyStylePropertyPfs symbologyData)
        {
            switch ((int)property.Tag1)
            {
                case (int)LabelOptionIndex.VisibleOptionIndex:
                    // This case fires only if the label VisibleOptionIndex falls outside 1 and
                    // inside 200 to 249. Otherwise the earlier checks in GridValueChanged catch
                    // it.
                    symbologyData.LabelVisible = (bool)(property.Value);
                    break;
                case (int)LabelOptionIndex.LabelFieldOptionIndex:
                    symbologyData.LabelField = (string)(property.Value);
                    break;
                case (int)LabelOptionIndex.FontColorOptionIndex:
                    symbologyData.FontColor = (Color)(property.Value);
                    break;
                case (int)LabelOptionIndex.FontSizeOptionIndex:
                    int fontsize = 0;
                    bool success = int.TryParse(property.Value.ToString(), out fontsize);
                    if (success)
                        symbologyData.FontSize = fontsize;

                    property.Value = symbologyData.FontSize;
                    break;
            }
        }
        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
