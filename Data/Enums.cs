using System;

namespace LANNOLOR.FloodWorkbenchEditor.Data
{
    /// <summary>Docking panels of the editor. The controller's names are aliases of the Panel* values.</summary>
    public enum PanelEnum
    {
        PanelData = 0,
        PanelSymbology = 1,
        PanelTools = 2,
        PanelMap = 3,
        PanelTabular = 4,
        PanelProperty = 5,
        PanelValidation = 6,
        PanelSimulation = 7,
        WorkSpaceTreeView = PanelData,
        SymbologyTreeView = PanelSymbology,
        TabularView = PanelTabular,
        EngineRunView = PanelSimulation
    }

    public enum EnumBackgroundMapType
    {
        None = 0,
        GoogleMap = 1,
        ShapeFileMap = 2,
        ShapeFile = ShapeFileMap
    }

    public enum EnumGoogleMapStyle
    {
        RoadmapStyle = 0,
        SatelliteStyle = 1,
        TerrainStyle = 2,
        HybridStyle = 3
    }

    /// <summary>Where the direction arrow of a polyline is drawn.</summary>
    public enum ArrowHeadLocationType
    {
        Start = 0,
        Middle = 1,
        End = 2
    }

    /// <summary>Same positions as ArrowHeadLocationType (the property grid's name for them).</summary>
    public enum PositionOfArrow
    {
        Start = 0,
        Middle = 1,
        End = 2
    }

    /// <summary>Direction of flow along a line relative to its digitising order.</summary>
    public enum FlowDirection
    {
        Forward = 0,
        Backward = 1
    }

    /// <summary>Nodes whose map objects have a layer-group symbology (symbology tree).</summary>
    public interface IMapObjectSymbology
    {
        SymbologyStylePropertyPfs MapSymbology { get; }
    }
}
