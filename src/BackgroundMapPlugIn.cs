/*
 * Provides the map's background: a Google Maps tile layer and a country shapefile layer share one
 * LayerOverlay that is kept below the other overlays. The constructor decrypts the Google private
 * key before InitMapData builds both layers, so the key is ready when the Google layer is created.
 * SelectBackgroundMap reads the BackgroundMap settings on the controller's root and, for each of
 * the three handled map types, shows at most one of the two layers. It runs at start-up, whenever
 * the background settings are synced, and when a coordinate system without the Google projection
 * forces a fallback from Google to the shapefile. Projection changes replace the shapefile's
 * feature-source projection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.MapSuite.Core;
using LANNOLOR.DHIfl;
using LANNOLOR.Projections;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    class BackgroundMapPlugIn : FloodMapPlugInBase
    {
        /// <summary>
        /// Tile layer for the online map. It is created hidden and is shown only when
        /// SelectBackgroundMap handles the Google map type.
        /// </summary>
        private GoogleMapsLayer _Google;
        /// <summary>
        /// Country layer. It is created even when the shapefile is absent, but then it has no path
        /// and no styles.
        /// </summary>
        private ShapeFileFeatureLayer _ShapeFile;

        /// <summary>
        /// Reads and writes the stored setting directly, so an assignment does not change the map.
        /// Callers follow it with SelectBackgroundMap, as OnProjectionAffected does.
        /// </summary>
        public EnumBackgroundMapType MapType
        {
            get
            {
                return _controller.Root.BackgroundMap.MapType;
            }
            set
            {
                _controller.Root.BackgroundMap.MapType = value;
            }
        }

        /// <summary>
        /// Decrypted Google private key, or null when decryption throws. InitializeGoogleLayer
        /// passes it to the Google layer.
        /// </summary>
        private string _ClientKey;
        public BackgroundMapPlugIn(FloodWorkbenchEditorGuiController controller)
            : base(controller)
        {
            // -------------------------------------------------------------
            // -- Build Google private key --
            // -------------------------------------------------------------
            PasswordDeriveBytes pdb = new PasswordDeriveBytes("KEY_PASSWORD_PLACEHOLDER", new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            try
            {
                // Successive GetBytes calls continue one derived stream, so the first 32 bytes
                // form the key and the next 16 the IV. Swapping the calls would change both.
                byte[] keyBits = KeyIV(pdb.GetBytes(32), pdb.GetBytes(16));

                // The decrypted bytes are read as UTF-16 text, so the plaintext must be UTF-16
                // encoded for the key to come out right.
                _ClientKey = Encoding.Unicode.GetString(keyBits);
            }
            catch (Exception) { _ClientKey = null; } // the key cannot be decoded: the plug-in goes on without one
        }

        protected override void InitMapData()
        {
            Overlay = new LayerOverlay();
            Overlay.Name = FormatOverlayName(Name);
            MapCtrl.Map.Overlays.Add(Overlay);
            // Keeps the background beneath every overlay added before it.
            MapCtrl.Map.Overlays.MoveToBottom(Overlay);

            // Both layers must exist before they are added below and before SelectBackgroundMap
            // sets their visibility. Either would still be null otherwise.
            this.InitializeShapeFileLayer();
            this.InitializeGoogleLayer();

            var layerOverlay = (LayerOverlay)Overlay;
            layerOverlay.Layers.Add(_Google);
            layerOverlay.Layers.Add(_ShapeFile);
			
            // Applies the stored settings and redraws once both layers are in place.
            SelectBackgroundMap(true);
        }

        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);
            // Background-setting changes re-apply the selection. Coordinate-system changes may
            // force a switch away from Google.
            syncer.SyncPoints["BackgroundMapPfs.General"].Synced += new SyncedDelegate(OnSynced);
            syncer.SyncPoints["CoordSys.ProjAffected"].Synced += new SyncedDelegate(OnProjectionAffected);
        }

        private void OnSynced(object sender, SyncContext context)
        {
            // Skips notifications this plug-in raised itself, such as the one sent from
            // SelectBackgroundMap's error path, so that path does not re-enter itself.
            if (sender == this) return;
            SelectBackgroundMap(true);
            return;
        }

        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            if (sender == this) return;

            var coordSys = context.Param as CoordinateSystemPfs;
            var projection = Util.GetProjection(coordSys);
            if (projection != null)
            {
                // Only the internal (source) side is set, to WGS84 longitude/latitude. The
                // external side stays as Util.GetProjection returned it.
                projection.InternalProjectionParametersString = Proj4Projection.ConvertProj4ToPrj("<4326> +proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs  <>");
            }
            // A null projection is assigned as well, which clears any earlier one.
            _ShapeFile.FeatureSource.Projection = projection;

            // When the map uses the Google projection, a fresh EPSG:4326-to-Google projection
            // replaces the one assigned just above.
            if (projection != null && MapProjection.AreIdentical(projection.ExternalProjectionParametersString, MapProjection.GoogleMapProjectionString))
            {
                Proj4Projection googleProjection = new Proj4Projection();
                googleProjection.InternalProjectionParametersString = Proj4Projection.GetEpsgParametersString(4326);
                googleProjection.ExternalProjectionParametersString = Proj4Projection.GetGoogleMapParametersString();

                _ShapeFile.FeatureSource.Projection = googleProjection;
            }
            // The projection must be opened before the layer draws with it. This covers whichever
            // of the two projections was assigned last; without a map projection there is none.
            if (_ShapeFile.FeatureSource.Projection != null)
                _ShapeFile.FeatureSource.Projection.Open();

            // Puts the background back under the other overlays, then redraws only this overlay.
            MapCtrl.Map.Overlays.MoveToBottom(Overlay);
            MapCtrl.Map.Refresh(Overlay);
        }

        private void OnProjectionAffected(object sender, SyncContext context)
        {
            if (sender == this) return;

            var coordSys = context.Param as CoordinateSystemPfs;
            // coordSys is read without a null check, so Param must be a CoordinateSystemPfs here.
            // Google tiles need the Google projection, so when Google is selected and the new
            // system lacks that projection, the user is warned and the setting falls back to the
            // shapefile.
            if (!MapProjection.AreIdentical(coordSys.MapProjection, MapProjection.GoogleMapProjectionString) && MapType == EnumBackgroundMapType.GoogleMap)
            {
                MessageBox.Show(Properties.Resources.Msg_SphereMercatorRequired, Properties.Resources.Flood_Workbench,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // This only changes the stored setting. SelectBackgroundMap then swaps the visible
                // layer and redraws.
                MapType = EnumBackgroundMapType.ShapeFile;

                SelectBackgroundMap(true);
            }
        }

        /// <summary>
        /// Maps the settings enum onto the layer's map type. A style outside the four cases leaves
        /// the layer's current type unchanged.
        /// </summary>
        private void SetGoogleMapStyle(GoogleMapsLayer google, EnumGoogleMapStyle style)
        {
            switch (style)
            {
                case EnumGoogleMapStyle.RoadmapStyle:
                    google.MapType = GoogleMapsMapType.RoadMap;
                    break;
                case EnumGoogleMapStyle.SatelliteStyle:
                    google.MapType = GoogleMapsMapType.Satellite;
                    break;
                case EnumGoogleMapStyle.TerrainStyle:
                    google.MapType = GoogleMapsMapType.Terrain;
                    break;
                case EnumGoogleMapStyle.HybridStyle:
                    google.MapType = GoogleMapsMapType.Hybrid;
                    break;
            }
        }

        /// <summary>
        /// Decrypts the embedded Base64 ciphertext with Rijndael, using a 32-byte key and a 16-byte
        /// IV. Closing the CryptoStream flushes the last block and strips the padding, so
        /// ms.ToArray must come after cs.Close. A wrong key or corrupt data throws here, and the
        /// constructor catches it.
        /// </summary>
        private static byte[] KeyIV(byte[] Key, byte[] IV)
        {
            byte[] bInput = System.Convert.FromBase64String("ENCRYPTED_CLIENT_KEY_PLACEHOLDER");
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(bInput, 0, bInput.Length);
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }

        private void InitializeGoogleLayer()
        {
            // Tile cache folders live under the per-user roaming application data folder. Each
            // folder is created only if it is missing.
            string cacheDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LANNOLOR\\MIKEHydro\\BackgroundMapCache\\");
            string googleDir = Path.Combine(cacheDir, "GoogleMap");
            string bingDir = Path.Combine(cacheDir, "BingMap");
            string osDir = Path.Combine(cacheDir, "OpenStreetMap");

            if (!Directory.Exists(googleDir))
            {
                Directory.CreateDirectory(googleDir);
            }
            if (!Directory.Exists(bingDir))
            {
                Directory.CreateDirectory(bingDir);
            }
            if (!Directory.Exists(osDir))
            {
                Directory.CreateDirectory(osDir);
            }

            _Google = new GoogleMapsLayer();
            _Google.CacheDirectory = googleDir;
            _Google.ClientId = "GOOGLE_CLIENT_ID_PLACEHOLDER";
            // May be null when the constructor could not decrypt the key.
            _Google.PrivateKey = _ClientKey;
            // Hidden so that only SelectBackgroundMap decides when the Google layer shows.
            _Google.IsVisible = false;
        }

        private void InitializeShapeFileLayer()
        {
            // Falls back to the common program files folder when no installation root is found.
            string sCommonAppDirectory = LANNOLORConfigFiles.GetInstallationRoot();
            if (string.IsNullOrEmpty(sCommonAppDirectory))
            {
                sCommonAppDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            }
            sCommonAppDirectory = Path.Combine(sCommonAppDirectory, @"Application Data\Overlays");

            string sShapeFilename = Path.Combine(sCommonAppDirectory, @"Countries02.shp");
            string sIndexFilename = Path.Combine(sCommonAppDirectory, @"Countries02.idx");

            _ShapeFile = new ShapeFileFeatureLayer();

            // Without the shapefile the layer stays hidden and keeps an empty CustomStyles.
            // SelectBackgroundMap still makes it visible when the shapefile type is chosen, which
            // is why it checks the style count before touching index 1.
            if (!File.Exists(sShapeFilename))
            {
                _ShapeFile.IsVisible = false;
                return;
            }

            // Style 0 fills every country with translucent green (alpha 100 of 255) and applies
            // from zoom level 1 through 20.
            _ShapeFile.ZoomLevelSet.ZoomLevel01.CustomStyles.Add(AreaStyles.CreateSimpleAreaStyle(GeoColor.SimpleColors.Transparent, GeoColor.FromArgb(100, GeoColor.SimpleColors.Green)));
            _ShapeFile.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            GeoColor[] colorList = GeoColor.GetColorsInQualityFamily(GeoColor.StandardColors.Red, 8);

            // Style 1 colours countries by their COLOR_MAP value, 1 to 8. Rows with any other
            // value get only the green base style.
            ValueStyle valueStyle = new ValueStyle();
            valueStyle.ColumnName = "COLOR_MAP";
            valueStyle.ValueItems.Add(new ValueItem("1", new AreaStyle(new GeoSolidBrush(GeoColor.FromArgb(255, 219, 219, 167)))));
            valueStyle.ValueItems.Add(new ValueItem("2", new AreaStyle(new GeoSolidBrush(GeoColor.FromArgb(255, 152, 155, 214)))));
            valueStyle.ValueItems.Add(new ValueItem("3", new AreaStyle(new GeoSolidBrush(GeoColor.FromArgb(255, 161, 220, 227)))));
            valueStyle.ValueItems.Add(new ValueItem("4", new AreaStyle(new GeoSolidBrush(GeoColor.FromArgb(255, 134, 189, 139)))));
            valueStyle.ValueItems.Add(new ValueItem("5", new AreaStyle(new GeoSolidBrush(GeoColor.FromArgb(255, 149, 170, 186)))));
            valueStyle.ValueItems.Add(new ValueItem("6", new AreaStyle(new GeoSolidBrush(GeoColor.FromArgb(255, 186, 222, 193)))));
            valueStyle.ValueItems.Add(new ValueItem("7", new AreaStyle(new GeoSolidBrush(GeoColor.FromArgb(255, 136, 181, 172)))));
            valueStyle.ValueItems.Add(new ValueItem("8", new AreaStyle(new GeoSolidBrush(GeoColor.FromArgb(255, 182, 187, 224)))));

            _ShapeFile.ZoomLevelSet.ZoomLevel01.CustomStyles.Add(valueStyle);

            _ShapeFile.ShapePathFileName = sShapeFilename;
            // The spatial index is required only when its file exists. Otherwise the layer reads
            // the shapefile without one.
            if (File.Exists(sIndexFilename))
            {
                _ShapeFile.IndexPathFileName = sIndexFilename;
                _ShapeFile.RequireIndex = true;
            }
            else
            {
                _ShapeFile.IndexPathFileName = "";
                _ShapeFile.RequireIndex = false;
            }

            // Index 1 is the value style added above. Its IsActive flag switches the colour ramp
            // on or off, while the green base style stays on.
            _ShapeFile.ZoomLevelSet.ZoomLevel01.CustomStyles[1].IsActive = _controller.Root.BackgroundMap.ShapeFileColorRamp;
        }

        /// <summary>
        /// Applies the stored map type, Google style and MapVisible flag to the two layers and the
        /// overlay. A bRefresh of false leaves the redraw to the caller.
        /// </summary>
        public void SelectBackgroundMap(bool bRefresh)
        {
            BackgroundMapPfs pfs = _controller.Root.BackgroundMap;
            try
            {
                LayerOverlay layerOverlay = Overlay as LayerOverlay;
                layerOverlay.DrawingExceptionMode = DrawingExceptionMode.DrawException; //to make the app even if online maps fail

                switch (pfs.MapType)
                {
                    case EnumBackgroundMapType.GoogleMap:
                        SetGoogleMapStyle(_Google, pfs.GoogleMapStyle);
                        _Google.IsVisible = true;
                        _ShapeFile.IsVisible = false;
                        break;
                    case EnumBackgroundMapType.ShapeFile:
                        // CustomStyles holds two entries only when the shapefile was found. Index
                        // 1 is the colour ramp.
                        if (_ShapeFile.ZoomLevelSet.ZoomLevel01.CustomStyles.Count >= 2)
                        {
                            _ShapeFile.ZoomLevelSet.ZoomLevel01.CustomStyles[1].IsActive = pfs.ShapeFileColorRamp;
                        }
                        _Google.IsVisible = false;
                        _ShapeFile.IsVisible = true;
                        break;
                    case EnumBackgroundMapType.None:
                        _Google.IsVisible = false;
                        _ShapeFile.IsVisible = false;
                        break;
                }

                // MapVisible hides the whole overlay, independent of which layer is chosen.
                Overlay.IsVisible = pfs.MapVisible;

                if (bRefresh)
                {
                    MapCtrl.Map.Refresh(Overlay);
                }
            }
            catch (Exception e)
            {
                // On failure the error is shown, the overlay is hidden and redrawn together with
                // the symbology adornment overlay, and MapVisible is cleared. The change is then
                // broadcast with this as sender, so OnSynced here ignores it while other listeners
                // update.
                MessageBox.Show(e.Message, Properties.Resources.Flood_Workbench, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Overlay.IsVisible = false;
                MapCtrl.Map.Refresh(new Collection<Overlay>() { Overlay, MapCtrl.SymbologyAdornmentOverlay });
                pfs.MapVisible = false;
                _controller.Syncer.RunSynced("BackgroundMapPfs.General", this, pfs);
            }
        }
    }
}
