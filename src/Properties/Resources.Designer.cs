namespace LANNOLOR.FloodWorkbenchEditor.Gui.Properties
{
    /// <summary>
    /// Strongly typed access to the strings of Properties/Resources.resx.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("LANNOLOR.FloodWorkbenchEditor.Gui.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Flood_Workbench
        {
            get { return ResourceManager.GetString("Flood_Workbench", resourceCulture); }
        }

        internal static string Msg_SphereMercatorRequired
        {
            get { return ResourceManager.GetString("Msg_SphereMercatorRequired", resourceCulture); }
        }

        internal static string Results_River_res1d_res11_Filter
        {
            get { return ResourceManager.GetString("Results_River_res1d_res11_Filter", resourceCulture); }
        }

        internal static string Results_Cartesian_Grid_dfs2_Filter
        {
            get { return ResourceManager.GetString("Results_Cartesian_Grid_dfs2_Filter", resourceCulture); }
        }

        internal static string Results_Flexible_Mesh_dfsu_Filter
        {
            get { return ResourceManager.GetString("Results_Flexible_Mesh_dfsu_Filter", resourceCulture); }
        }

        internal static string Topo_Cartesian_Grid_dfs2_Filter
        {
            get { return ResourceManager.GetString("Topo_Cartesian_Grid_dfs2_Filter", resourceCulture); }
        }

        internal static string Topo_Flexible_Mesh_mesh_Filter
        {
            get { return ResourceManager.GetString("Topo_Flexible_Mesh_mesh_Filter", resourceCulture); }
        }

        internal static string Topo_Additional_dfs2_Filter
        {
            get { return ResourceManager.GetString("Topo_Additional_dfs2_Filter", resourceCulture); }
        }

        internal static string Topo_Cross_Section_xns11_Filter
        {
            get { return ResourceManager.GetString("Topo_Cross_Section_xns11_Filter", resourceCulture); }
        }

        internal static string Shape_File_shp_Filter
        {
            get { return ResourceManager.GetString("Shape_File_shp_Filter", resourceCulture); }
        }

        internal static string SymbologySetting_PointSymbology
        {
            get { return ResourceManager.GetString("SymbologySetting_PointSymbology", resourceCulture); }
        }

        internal static string SymbologySetting_BasicVisible
        {
            get { return ResourceManager.GetString("SymbologySetting_BasicVisible", resourceCulture); }
        }

        internal static string SymbologySetting_PointSize
        {
            get { return ResourceManager.GetString("SymbologySetting_PointSize", resourceCulture); }
        }

        internal static string SymbologySetting_PointStyle
        {
            get { return ResourceManager.GetString("SymbologySetting_PointStyle", resourceCulture); }
        }

        internal static string SymbologySetting_FillColor
        {
            get { return ResourceManager.GetString("SymbologySetting_FillColor", resourceCulture); }
        }

        internal static string SymbologySetting_OutlineColor
        {
            get { return ResourceManager.GetString("SymbologySetting_OutlineColor", resourceCulture); }
        }

        internal static string SymbologySetting_OutlineThickness
        {
            get { return ResourceManager.GetString("SymbologySetting_OutlineThickness", resourceCulture); }
        }

        internal static string SymbologySetting_PolygonSymbology
        {
            get { return ResourceManager.GetString("SymbologySetting_PolygonSymbology", resourceCulture); }
        }

        internal static string SymbologySetting_LineStyle
        {
            get { return ResourceManager.GetString("SymbologySetting_LineStyle", resourceCulture); }
        }

        internal static string SymbologySetting_Transparency
        {
            get { return ResourceManager.GetString("SymbologySetting_Transparency", resourceCulture); }
        }

        internal static string SymbologySetting_PolylineSymbology
        {
            get { return ResourceManager.GetString("SymbologySetting_PolylineSymbology", resourceCulture); }
        }

        internal static string SymbologySetting_SymbolColor
        {
            get { return ResourceManager.GetString("SymbologySetting_SymbolColor", resourceCulture); }
        }

        internal static string SymbologySetting_LineThickness
        {
            get { return ResourceManager.GetString("SymbologySetting_LineThickness", resourceCulture); }
        }

        internal static string SymbologySetting_LineDrawDirectionArrow
        {
            get { return ResourceManager.GetString("SymbologySetting_LineDrawDirectionArrow", resourceCulture); }
        }

        internal static string SymbologySetting_LineArrowPosition
        {
            get { return ResourceManager.GetString("SymbologySetting_LineArrowPosition", resourceCulture); }
        }

        internal static string SymbologySetting_LabelProperties
        {
            get { return ResourceManager.GetString("SymbologySetting_LabelProperties", resourceCulture); }
        }

        internal static string SymbologySetting_LabelVisible
        {
            get { return ResourceManager.GetString("SymbologySetting_LabelVisible", resourceCulture); }
        }

        internal static string SymbologySetting_LabelField
        {
            get { return ResourceManager.GetString("SymbologySetting_LabelField", resourceCulture); }
        }

        internal static string SymbologySetting_FontSize
        {
            get { return ResourceManager.GetString("SymbologySetting_FontSize", resourceCulture); }
        }

        internal static string SymbologySetting_FontColor
        {
            get { return ResourceManager.GetString("SymbologySetting_FontColor", resourceCulture); }
        }
    }
}
