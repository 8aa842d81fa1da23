/*
 * Fills a property grid with editable rows for the symbology of the current map object and writes
 * each edit back into it. SetDataCore chooses a row set by the symbology's runtime type: polyline,
 * polygon, point style, or a visibility-only fallback. It then adds label rows whenever symbology
 * is present. Every row carries a numeric code in Tag1 and the map object in Tag2.
 * GridValueChanged routes an edit by that code's range to the matching handler, which casts the
 * grid value into the symbology. It then commits through the controller and announces the change
 * on the shared tab sync point. Announcements from other controls rebuild the grid; this control's
 * own are ignored.
 */
using System;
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
    public class GeneralSymbolPropertyControl : PropertyControlBase
    {
        #region Constants

        /// <summary>
        /// Row captions come from localized resources, and several captions reuse the same resource
        /// string.
        /// </summary>
        private string symbolIconSymbology = Resources.SymbologySetting_PointSymbology;

        private string symbolPointSymbology = Resources.SymbologySetting_PointSymbology;
        private string symbolVisible = Resources.SymbologySetting_BasicVisible;
        private string symbolPointSize = Resources.SymbologySetting_PointSize;
        private string symbolPointStyle = Resources.SymbologySetting_PointStyle;
        private string symbolPointColor = Resources.SymbologySetting_FillColor;
        private string symbolPointOLColor = Resources.SymbologySetting_OutlineColor;
        private string symbolPointOLThickness = Resources.SymbologySetting_OutlineThickness;

        private string symbolPolygonSymbology = Resources.SymbologySetting_PolygonSymbology;
        private string symbolPolygonOLStyle = Resources.SymbologySetting_LineStyle;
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

        /// <summary>
        /// These converters show PointSymbolType and LineDashStyle values under localized names.
        /// They are static, so one instance of each is shared by every control.
        /// </summary>
        private static LocalizedEnumConverter locPntConverter = new LocalizedEnumConverter(typeof(ThinkGeo.MapSuite.Core.PointSymbolType));
        private static LocalizedEnumConverter locLineConverter = new LocalizedEnumConverter(typeof(ThinkGeo.MapSuite.Core.LineDashStyle));
        #endregion

        #region Constructors

        public GeneralSymbolPropertyControl()
        {
        }
        /// <summary>
        /// Sets up the base rules first, then subscribes to the tab property sync point so edits
        /// made elsewhere rebuild this grid.
        /// </summary>
        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);

            syncer.SyncPoints[GeneralSymbolTabularControl.SP_TabProp].Synced += new SyncedDelegate(OnSynced_TabProp);
        }
        #endregion

        #region SyncIn event handler

        private void OnSynced_TabProp(object sender, SyncContext context)
        {
            // Ignores this control's own broadcast from GridValueChanged, which would otherwise
            // rebuild the grid while an edit is being handled.
            if (sender == this)
            {
                return;
            }

            // Rebuilds from the map object as it is now, which picks up the sender's changes.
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
            // Clears all rows first, because every call rebuilds the grid from scratch.
            lannolorSePropertyGrid.Item.Clear();
            // A map object without symbology, or with symbology of another type, yields null. In
            // that case no symbol or label rows are added.
            SymbologyStylePropertyPfs symbologyData = (Pfs as IMapObjectSymbology)?.MapSymbology as SymbologyStylePropertyPfs;
            // The polyline and polygon checks come before the point interface, so a type that
            // matches more than one gets the more specific row set. Any other non-null symbology
            // gets only the visibility row.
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

            // Tag1 is unboxed as int, so every row must store a plain int. Point codes must stay
            // below 50, polyline codes in 50–99, polygon codes in 100–149, basic codes in 150–199
            // and label codes in 200–249. A code of 250 or more reaches no handler but still
            // triggers the commit.
            int tag1 = (int)property.Tag1;

            // The shared visibility code is tested before the ranges, so visibility is handled the
            // same way for every geometry kind.
            if (tag1 == (int)BasicSymbologyOptionIndex.VisibleOptionIndex)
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

            // The commit runs after the handler has changed the symbology. The broadcast passes
            // this control as sender, so OnSynced_TabProp skips the rebuild here while other
            // listeners refresh.
            Controller.CommitSymbologyChange(Pfs);

            // Depend on what change you want to propagate
            Controller.Syncer.RunSynced(GeneralSymbolTabularControl.SP_TabProp, this, Pfs);


            // Redraws the grid so that values written back by the handlers, such as a rejected
            // thickness, are shown.
            this.lannolorSePropertyGrid.Refresh();
        }

        protected override int GetHelpTopicID()
        {
            return 1017;
        }
        #endregion

        #region PointProperty
        /// <summary>
        /// Adds a bold category whose first row is visibility. Every other row hides while the map
        /// object is invisible, because its delegate reads visibility from the current Pfs each
        /// time it is asked.
        /// </summary>
        private void AddSymbolParameterProperty(ISymbologyPointFeatureStyle pntSymbologyData)
        {
            // The property title is fetched once and passed to every row of the section.
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty categoryRow = lannolorSePropertyGrid.Item.Add(symbolPointSymbology,
               string.Empty,
               true,
               title,
               string.Empty,
               true);
            categoryRow.IsBrowsable = true;
            categoryRow.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            categoryRow.Tag1 = 0; // Category
            categoryRow.Tag2 = this.Pfs;
            // Visibility is read from the map object rather than the style, because
            // GridValueChanged writes it to both.
            LannolorSeProperty row = categoryRow.Children.Add(symbolVisible,
                Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex),
               false,
               title,
               string.Empty,
               true);
            // The shared basic code makes GridValueChanged handle this row before its range
            // checks.
            row.Tag1 = (int)BasicSymbologyOptionIndex.VisibleOptionIndex;
            row.Tag2 = this.Pfs;
            


            row = categoryRow.Children.Add(symbolPointColor,
                pntSymbologyData.FillColor,
                false,
                title,
                string.Empty,
                true);
            // ColorEditor lets the cell be edited with a color picker. The handler casts the
            // result back to Color.
            row.CustomEditor = new ColorEditor();
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = (int)PointSymbologyOptionIndex.FillColorOptionIndex;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPointSize,
                pntSymbologyData.PointSize,
                false,
                title,
                string.Empty,
                true);
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = (int)PointSymbologyOptionIndex.PointSizeOptionIndex;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPointStyle,
                pntSymbologyData.PointStyle,
                false,
                title,
                string.Empty,
                true);
            // The localized converter displays the enum names, and the chosen value reaches the
            // handler as a PointSymbolType.
            row.CustomTypeConverter = locPntConverter;
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = (int)PointSymbologyOptionIndex.PointStyleOptionIndex;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPointOLColor,
                pntSymbologyData.OutlineColor,
                false,
                title,
                string.Empty,
                true);

            row.CustomEditor = new ColorEditor();
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = (int)PointSymbologyOptionIndex.LineColorOptionIndex;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPointOLThickness,
                pntSymbologyData.OutlineThickness,
                false,
                title,
                string.Empty,
                true);

            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = (int)PointSymbologyOptionIndex.LineThicknessOptionIndex;
            row.Tag2 = this.Pfs;
        }

        /// <summary>
        /// Writes a point edit into the style. The casts rely on the grid returning the same boxed
        /// types the rows were filled with: Color, float and PointSymbolType.
        /// </summary>
        private void OnParameterChanged(LannolorSeProperty property, ISymbologyPointFeatureStyle pntSymbologyData)
        {
            switch ((int)property.Tag1)
            {
                
                case (int)PointSymbologyOptionIndex.FillColorOptionIndex:
                    pntSymbologyData.FillColor = (Color)(property.Value);
                    break;
                case (int)PointSymbologyOptionIndex.PointSizeOptionIndex:
                    pntSymbologyData.PointSize = (float)(property.Value);
                    // Reads the stored size back into the cell so the grid shows whatever the
                    // setter kept.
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

        /// <summary>
        /// Same layout as the point rows. The codes 51 to 55 are hard-coded and are matched one for
        /// one by the polyline OnParameterChanged.
        /// </summary>
        private void AddSymbolParameterProperty(PolylineSymbologyStylePfs plSymbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty categoryRow = lannolorSePropertyGrid.Item.Add(symbolPolylineSymbology,
               string.Empty,
               true,
               title,
               string.Empty,
               true);
            categoryRow.IsBrowsable = true;
            categoryRow.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            categoryRow.Tag1 = 0; // Category
            categoryRow.Tag2 = this.Pfs;
            LannolorSeProperty row = categoryRow.Children.Add(symbolVisible,
                Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex),
               false,
               title,
               string.Empty,
               true);
            row.Tag1 = (int)BasicSymbologyOptionIndex.VisibleOptionIndex;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPolylineColor,
                plSymbologyData.SymbolColor,
                false,
                title,
                string.Empty,
                true);
            row.CustomEditor = new ColorEditor();
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 51;
            row.Tag2 = this.Pfs;

            // Thickness is shown as text (an empty format string gives the general format), so the
            // handler parses it instead of casting.
            row = categoryRow.Children.Add(symbolPolylineThickness,
                plSymbologyData.LineThickness.ToString(""),
                false,
                title,
                string.Empty,
                true);
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 52;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPolylineStyle,
                plSymbologyData.LineStyle,
                false,
                title,
                string.Empty,
                true);
            row.CustomTypeConverter = locLineConverter;
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 53;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPolylineDrawArrow,
                plSymbologyData.DrawDirectionArrow,
                true,
                title,
                string.Empty,
                true);

            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 54;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPolylineArrowPosition,
                plSymbologyData.PositionOfArrow,
                true,
                title,
                string.Empty,
                true);

            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 55;
            row.Tag2 = this.Pfs;
        }

        /// <summary>
        /// Writes a polyline edit. Color, dash style, arrow flag and arrow position are cast
        /// directly; thickness is parsed.
        /// </summary>
        private void OnParameterChanged(LannolorSeProperty property, PolylineSymbologyStylePfs symbologyData)
        {
            switch ((int)property.Tag1)
            {
                case 51:
                    symbologyData.SymbolColor = (Color)(property.Value);
                    break;
                case 52:
                    // Text that does not parse as a float leaves the thickness unchanged, so
                    // typing abc restores the previous value. Either way the cell then holds a
                    // float, which ToString still handles on the next edit.
                    float outlineThickness = 0;
                    if (float.TryParse(property.Value.ToString(), out outlineThickness))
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
        /// <summary>
        /// Polygon rows use codes 101, 102, 104 and 105, all matched by the polygon handler.
        /// Thickness is added here as a float, so the handler casts it rather than parsing.
        /// </summary>
        private void AddSymbolParameterProperty(PolygonSymbologyStylePfs pgSymbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty categoryRow = lannolorSePropertyGrid.Item.Add(symbolPolygonSymbology,
               string.Empty,
               true,
               title,
               string.Empty,
               true);
            categoryRow.IsBrowsable = true;
            categoryRow.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            categoryRow.Tag1 = 0; // Category
            categoryRow.Tag2 = this.Pfs;
            LannolorSeProperty row = categoryRow.Children.Add(symbolVisible,
                Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex),
                false,
                title,
                string.Empty,
                true);
            row.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            row.Tag1 = (int)BasicSymbologyOptionIndex.VisibleOptionIndex;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPolygonFillColor,
                pgSymbologyData.FillColor,
                false,
                title,
                string.Empty,
                true);
            
            row.CustomEditor = new ColorEditor();
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 101;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPolygonOLColor,
                pgSymbologyData.OutlineColor,
                false,
                title,
                string.Empty,
                true);
            row.CustomEditor = new ColorEditor();
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 102;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPolygonThickness,
                pgSymbologyData.LineThickness,
                false,
                title,
                string.Empty,
                true);

            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 104;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(symbolPolygonOLStyle,
                pgSymbologyData.OutlineStyle,
                false,
                title,
                string.Empty,
                true);
            row.CustomTypeConverter = locLineConverter;
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
            };
            row.Tag1 = 105;
            row.Tag2 = this.Pfs;
        }

        /// <summary>
        /// Writes a polygon edit. As with points, thickness is read back into the cell after the
        /// setter runs.
        /// </summary>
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

        /// <summary>
        /// Fallback for symbology that has no geometry-specific rows. It adds only the visibility
        /// row, under the point caption, with category code 150.
        /// </summary>
        private void AddSymbolParameterProperty(ISymbologyBasicOptionScope symbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty categoryRow = lannolorSePropertyGrid.Item.Add(symbolPointSymbology,
               string.Empty,
               true,
               title,
               string.Empty,
               true);
            categoryRow.IsBrowsable = true;
            categoryRow.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            categoryRow.Tag1 = 150; // Category
            categoryRow.Tag2 = this.Pfs;
            LannolorSeProperty row = categoryRow.Children.Add(symbolVisible,
                Pfs.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex),
               false,
               title,
               string.Empty,
               true);
            row.BrowsableLabelStyle = LANNOLOR.SetupEditorEx.Gui.LabelStyle.Bold;
            row.Tag1 = (int)BasicSymbologyOptionIndex.VisibleOptionIndex;
            row.Tag2 = this.Pfs;
        }

        private void OnParameterChanged(LannolorSeProperty property, ISymbologyBasicOptionScope symbologyData)
        {
            
        }
        #endregion

        #region Label Handle Feature Attribute

        /// <summary>
        /// Label rows follow the symbol section. The category's last argument comes from
        /// LabelStyleEditable. The field, color and size rows hide while labels are off, because
        /// their delegates read LabelVisible from the current symbology.
        /// </summary>
        private void AddLabelParameterProperty(SymbologyStylePropertyPfs symbologyData)
        {
            string title = Pfs.GetTitle((int)PfsTitleIndex.PropertyTitle);

            LannolorSeProperty categoryRow = lannolorSePropertyGrid.Item.Add(labelProperties,
               string.Empty,
               true,
               title,
               string.Empty,
               symbologyData.LabelStyleEditable); // Disable Style Combine
            categoryRow.IsBrowsable = true;
            categoryRow.Tag1 = 201; // Category
            categoryRow.Tag2 = this.Pfs;
            // The label visibility row has no IsVisibleDelegate, so it stays shown and can turn
            // the other label rows back on.
            LannolorSeProperty row = categoryRow.Children.Add(labelVisible,
                symbologyData.LabelVisible,
               false,
               title,
               string.Empty,
               true);
            row.Tag1 = (int)LabelOptionIndex.VisibleOptionIndex;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(labelLabelField,
                symbologyData.LabelField,
                false,
                title,
                string.Empty,
                true);
            // Offers the symbology's FieldSources as the selectable names for the label field.
            row.Choices = new LannolorSeChoices(symbologyData.FieldSources);
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return (Pfs as IMapObjectSymbology).MapSymbology.LabelVisible;
            };
            row.Tag1 = (int)LabelOptionIndex.LabelFieldOptionIndex;
            row.Tag2 = this.Pfs;

            row = categoryRow.Children.Add(labelFontColor,
                symbologyData.FontColor,
                false,
                title,
                string.Empty,
                true);
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return (Pfs as IMapObjectSymbology).MapSymbology.LabelVisible;
            };
            row.CustomEditor = new ColorEditor();
            row.Tag1 = (int)LabelOptionIndex.FontColorOptionIndex;
            row.Tag2 = this.Pfs;

            // Font size is shown as a string and parsed back as an integer by
            // OnLabelParameterChanged.
            row = categoryRow.Children.Add(labelFontSize,
                symbologyData.FontSize.ToString(),
                 false,
                title,
                string.Empty,
                true);
            row.IsVisibleDelegate = (LannolorSeProperty prop) =>
            {
                return (Pfs as IMapObjectSymbology).MapSymbology.LabelVisible;
            };
        
            row.Tag1 = (int)LabelOptionIndex.FontSizeOptionIndex;
            row.Tag2 = this.Pfs;
        }

        /// <summary>
        /// Applies label edits. The label codes must fall in 200–249 for GridValueChanged to route
        /// them here.
        /// </summary>
        private void OnLabelParameterChanged(LannolorSeProperty property, SymbologyStylePropertyPfs symbologyData)
        {
            switch ((int)property.Tag1)
            {
                case (int)LabelOptionIndex.VisibleOptionIndex:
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
                    // A value that does not parse as an integer, such as 12.5, keeps the old size.
                    // That size is then written back so the cell shows it.
                    if (int.TryParse(property.Value.ToString(), out fontsize))
                        symbologyData.FontSize = fontsize;

                    property.Value = symbologyData.FontSize;
                    break;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the designer container before the base control.
        /// </summary>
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
