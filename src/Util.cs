/*
 * Static helpers for the map GUI. They cover trimmed resource strings, projections built from the
 * coordinate system's projection string, shape conversion between projections, and a
 * pixel-to-world distance. They also cover feature-source edits. Each edit helper opens the
 * layer's feature source and works inside a transaction, then commits. The source is closed in a
 * finally block whether or not a step throws.
 */
using System;
using System.IO;
using LANNOLOR.MapSuite.Core;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;
using System.Resources;

using LANNOLOR.FloodWorkbenchEditor.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class Util
    {
        /// <summary>
        /// Looks the key up for the current global culture, then trims one trailing colon followed
        /// by all trailing dots. For example, "Save.:" becomes "Save" and "A::" becomes "A:". A
        /// missing key gives an empty string.
        /// </summary>
        public static string GetResourceString(Type type, string key)
        {
            ResourceManager rm = new ResourceManager(type);
            var resource = rm.GetString(key, GlobalCultureInfo.Culture);
            if (resource == null)
                return string.Empty;
            if (resource.EndsWith(":"))
                resource = resource.Substring(0, resource.Length - 1);
            while (resource.EndsWith("."))
                resource = resource.Substring(0, resource.Length - 1);
            return resource;
        }

        /// <summary>
        /// Returns null when the coordinate system has no projection string; otherwise both sides
        /// use that same string.
        /// </summary>
        public static PrjProjection GetProjection(CoordinateSystemPfs coordSys)
        {
            PrjProjection projection = null;
            if (!string.IsNullOrEmpty(coordSys.MapProjection))
            {
                projection = new PrjProjection();
                projection.ExternalProjectionParametersString = coordSys.MapProjection;
                projection.InternalProjectionParametersString = coordSys.MapProjection;
            }

            // BypassXYZ is set only when the string matches the Google projection string.
            if (LANNOLOR.Projections.MapProjection.AreIdentical(coordSys.MapProjection,
                LANNOLOR.Projections.MapProjection.GoogleMapProjectionString))
            {
                projection.BypassXYZ = true;
            }
            return projection;
        }

        /// <summary>
        /// Converts a shape between the feature's projection (its internal side) and the map's;
        /// toExternal goes from the feature to the map. Without a feature projection the map's own
        /// is used, and without any projection the shape is returned unchanged.
        /// </summary>
        public static T ProjectionConvert<T>(T shape, PrjProjection featureProj, bool toExternal, CoordinateSystemPfs coordinateSystem) where T : BaseShape
        {
            PrjProjection mapProjection = Util.GetProjection(coordinateSystem);
            if (shape == null || mapProjection == null)
                return shape;
            // A fresh projection is built on each call. Its internal side comes from the feature
            // projection, or from the map's when there is none, and its external side comes from
            // the map. Only the two strings are copied, so BypassXYZ keeps its default here.
            PrjProjection projection = new PrjProjection();
            projection.InternalProjectionParametersString = (featureProj ?? mapProjection).InternalProjectionParametersString;
            projection.ExternalProjectionParametersString = mapProjection.ExternalProjectionParametersString;
            projection.Open();
            BaseShape converted = toExternal ? projection.ConvertToExternalProjection(shape) : projection.ConvertToInternalProjection(shape);
            // If the converted shape is not a T, the unconverted input is returned.
            return (converted as T) ?? shape;
        }

        public static void RefreshMap(WinformsMap winformsMap, params Overlay[] overlays)
        {
			winformsMap.Refresh(overlays);
        }

        /// <summary>
        /// Both sides get the same string. The projection is returned without Open, so the caller
        /// opens it before converting.
        /// </summary>
        public static Proj4Projection CreateDefaultProjection(CoordinateSystemPfs coordinateSystem)
        {
            Proj4Projection projection = new Proj4Projection();
            projection.ExternalProjectionParametersString = coordinateSystem.MapProjection;
            projection.InternalProjectionParametersString = projection.ExternalProjectionParametersString;
            return projection;
        }

        /// <summary>
        /// The map's projection is used as the external side. A .prj file next to the shapefile
        /// sets the internal side, and without one no conversion takes place. Without a map
        /// projection there is none (null).
        /// </summary>
        public static PrjProjection GetShapefileProjection(DikesPfs shapeFilePfs, CoordinateSystemPfs coordinateSystem)
        {
            PrjProjection projection = new PrjProjection();
            PrjProjection mapProjection = Util.GetProjection(coordinateSystem);
            if (mapProjection == null)
                return null;
            projection.ExternalProjectionParametersString = mapProjection.ExternalProjectionParametersString;
            projection.BypassXYZ = mapProjection.BypassXYZ;
            // The .prj path swaps the shapefile's extension, so dikes.shp becomes dikes.prj in the
            // same folder. The file's whole text becomes the internal side.
            string fileName = Path.ChangeExtension(shapeFilePfs.FileName, ".prj");
            if (File.Exists(fileName))
            {
                projection.InternalProjectionParametersString = File.ReadAllText(fileName);
            }
            else
                projection.InternalProjectionParametersString = projection.ExternalProjectionParametersString;
            return projection;
        }

        /// <summary>
        /// Same steps as the dikes overload, for a buildings shapefile: the map projection goes
        /// outside and a sibling .prj, when present, goes inside. Without a map projection the
        /// result is null.
        /// </summary>
        public static PrjProjection GetShapefileProjection(BuildingsPfs shapeFilePfs, CoordinateSystemPfs coordinateSystem)
        {
            PrjProjection projection = new PrjProjection();
            PrjProjection mapProjection = Util.GetProjection(coordinateSystem);
            if (mapProjection == null)
                return null;
            projection.ExternalProjectionParametersString = mapProjection.ExternalProjectionParametersString;
            projection.BypassXYZ = mapProjection.BypassXYZ;
            string fileName = Path.ChangeExtension(shapeFilePfs.FileName, ".prj");
            if (File.Exists(fileName))
            {
                projection.InternalProjectionParametersString = File.ReadAllText(fileName);
            }
            else
                projection.InternalProjectionParametersString = projection.ExternalProjectionParametersString;
            return projection;
        }

        /// <summary>
        /// Measures the world distance, in the requested unit, between the map centre and a point
        /// the given number of pixels to its left on the same row. On an 800 by 600 map with pixel
        /// 10, the two points are (390, 300) and (400, 300).
        /// </summary>
        public static double PixelToWorldDistance(float pixel, WinformsMap map, DistanceUnit unit)
        {
            var centerScreenX = map.Width / 2f;
            var centerScreenY = map.Height / 2f;

            return ExtentHelper.GetWorldDistanceBetweenTwoScreenPoints(map.CurrentExtent, centerScreenX - pixel, centerScreenY, centerScreenX, centerScreenY, map.Width, map.Height, map.MapUnit, unit);
        }

        /// <summary>
        /// Features are read without columns because only their ids are needed, and all of them are
        /// deleted in one transaction. If a delete throws, the source is closed without the commit.
        /// </summary>
        public static void LayerRemoveAllFeatures(FeatureLayer layer)
        {
            try
            {
                layer.FeatureSource.Open();
                layer.FeatureSource.BeginTransaction();

                var allFeatures = layer.FeatureSource.GetAllFeatures(ReturningColumnsType.NoColumns);
                foreach (var feature in allFeatures)
                {
                    layer.FeatureSource.DeleteFeature(feature.Id);
                }
                layer.FeatureSource.CommitTransaction();
            }
            finally
            {
                layer.FeatureSource.Close();
            }
        }

        /// <summary>
        /// All features are added in a single transaction. An empty array still opens the source,
        /// commits and closes it.
        /// </summary>
        public static void LayerAddFeatures(FeatureLayer layer, params Feature[] features)
        {
            try
            {
                layer.FeatureSource.Open();
                layer.FeatureSource.BeginTransaction();
                foreach (var feature in features)
                {
                    layer.FeatureSource.AddFeature(feature);
                }
                layer.FeatureSource.CommitTransaction();
            }
            finally
            {
                layer.FeatureSource.Close();
            }
        }

        public static void LayerAddFeatures(FeatureLayer layer, bool clearBeforeAdd, params BaseShape[] shapes)
        {
            try
            {
                layer.FeatureSource.Open();
                layer.FeatureSource.BeginTransaction();
                // The deletes are committed on their own before a new transaction starts for the
                // additions, so the clearing stands even if an addition then fails. With 3
                // features present and 2 shapes passed, the first commit removes 3 and the second
                // adds 2.
                if (clearBeforeAdd)
                {
                    var allFeatures = layer.FeatureSource.GetAllFeatures(ReturningColumnsType.NoColumns);
                    foreach (var feature in allFeatures)
                    {
                        layer.FeatureSource.DeleteFeature(feature.Id);
                    }
                    layer.FeatureSource.CommitTransaction();
                    layer.FeatureSource.BeginTransaction();
                }
                foreach (var shape in shapes)
                {
                    layer.FeatureSource.AddFeature(shape);
                }
                layer.FeatureSource.CommitTransaction();
            }
            finally
            {
                layer.FeatureSource.Close();
            }
        }

        public static void LayerAddFeatures(FeatureLayer layer, bool clearBeforeAdd, params Feature[] features)
        {
            try
            {
                layer.FeatureSource.Open();
                layer.FeatureSource.BeginTransaction();
                // Uses the same two-transaction clearing as the shape overload, but adds whole
                // features so their column values are included.
                if (clearBeforeAdd)
                {
                    var allFeatures = layer.FeatureSource.GetAllFeatures(ReturningColumnsType.NoColumns);
                    foreach (var feature in allFeatures)
                    {
                        layer.FeatureSource.DeleteFeature(feature.Id);
                    }
                    layer.FeatureSource.CommitTransaction();
                    layer.FeatureSource.BeginTransaction();
                }
                foreach (var feature in features)
                {
                    layer.FeatureSource.AddFeature(feature);
                }
                layer.FeatureSource.CommitTransaction();
            }
            finally
            {
                layer.FeatureSource.Close();
            }
        }

        /// <summary>
        /// Shapes are added as new features in one transaction, with no clearing.
        /// </summary>
        public static void LayerAddFeatures(FeatureLayer layer, params BaseShape[] shapes)
        {
            try
            {
                layer.FeatureSource.Open();
                layer.FeatureSource.BeginTransaction();
                foreach (var shape in shapes)
                {
                    layer.FeatureSource.AddFeature(shape);
                }
                layer.FeatureSource.CommitTransaction();
            }
            finally
            {
                layer.FeatureSource.Close();
            }
        }
    }
}
