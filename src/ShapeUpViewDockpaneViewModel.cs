/*
 * Shows well-known text (WKT) for selected line and polygon features in a dockpane. On each map
 * selection change, the handler takes the first layer in the selection and skips it if its name is
 * on a fixed list. Otherwise it loads each selected feature's shape with an Inspector on the
 * queued task and formats its vertices as X Y Z text. For each feature it then appends a row of
 * controls to wktComponents, which the view binds. Those controls can copy the text to the
 * clipboard or flash the layer's selected features, which are found again by layer name in the
 * active map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ArcGIS.Core.Events;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Editing.Attributes;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Geometry = ArcGIS.Core.Geometry.Geometry;

namespace ShapeUp
{
    internal class ShapeUpViewDockpaneViewModel : DockPane
    {
        /// <summary>
        /// Must match the dockpane ID registered for this add-in, or Show finds no pane.
        /// </summary>
        private const string _dockPaneID = "ShapeUp_ShapeUpViewDockpane";

        /// <summary>
        /// Holds a flat run of WPF controls, five per feature, that the view renders in order;
        /// entries are only ever added, never removed.
        /// </summary>
        private ObservableCollection<object> components = new ObservableCollection<object>();

        #region binding
        /// <summary>
        /// The getter rebuilds the collection if it was nulled, so bindings never see null.
        /// </summary>
        public ObservableCollection<object> wktComponents {
            get
            {
                if (components == null)
                    components = new ObservableCollection<object>();
                return components;
            }
        }

        /// <summary>
        /// Each read builds a new command that puts TxtWKTResults on the clipboard.
        /// </summary>
        public ICommand getWKTCmd
        {
            get
            {
                return new RelayCommand(async () => {
                    System.Windows.Clipboard.SetText(TxtWKTResults);
                });
            }
        }

        /// <summary>
        /// Captures the layer name and OID list at creation time, so each Flash button keeps the
        /// selection it was built for.
        /// </summary>
        private ICommand flashSelected(string layer, List<long> selected)
        {
            return new RelayCommand(async () => FlashSelected(layer, selected));
        }

        /// <summary>
        /// Overwritten on each processed selection; addControls receives the current list reference
        /// for the Flash command.
        /// </summary>
        private List<long> selectedOIDs;

        private ICommand _getWKTCmd;

        private string _txtWKTResults;

        /// <summary>
        /// Class constructor
        /// </summary>
        protected ShapeUpViewDockpaneViewModel()
        {
            // subscribe to the MapSelectionChangedEvent
            if (_selectionChangedEventToken == null)
                _selectionChangedEventToken = MapSelectionChangedEvent.Subscribe(OnMapSelectionChanged);
        }

        /// <summary>
        /// Raises property change through SetProperty so a bound text box updates.
        /// </summary>
        public string TxtWKTResults
        {
            get { return _txtWKTResults; }
            set { SetProperty(ref _txtWKTResults, value, () => TxtWKTResults); }
        }
        #endregion


        #region public

        /// <summary>
        /// Show the DockPane.
        /// </summary>
        internal static void Show()
        {
            // Find returns null when no dockpane with this ID is registered, and the method then
            // does nothing.
            DockPane pane = FrameworkApplication.DockPaneManager.Find(_dockPaneID);
            if (pane == null)
                return;

            pane.Activate();
        }
        #endregion

        #region SubscriptionTokens
        /// <summary>
        /// Set once in the constructor; the null check there keeps a second subscription from being
        /// made.
        /// </summary>
        private SubscriptionToken _selectionChangedEventToken = null;
        #endregion

        #region SelectionChanged
        /// <summary>
        /// Runs on every selection change in any map; async void, so exceptions are not returned to
        /// the event publisher.
        /// </summary>
        private async void OnMapSelectionChanged(MapSelectionChangedEventArgs args)
        {
            // Resets the shared geometry before reading the new selection, which also raises a
            // property change.
            if (_geometry != null)
                Clear();

            // Maps each layer or table in the selection to its selected object IDs.
            var selection = args.Selection.ToDictionary();

            // Only the first key is ever examined: a listed name breaks the loop, and any other
            // name ends the method at the return below.
            foreach (var member in selection.Keys)
            {
                if (member.Name == "TLM_ROAD_SURFACE_POINT")
                {
                    break;
                }
                else if (member.Name == "TLM_HYDRO_SPOT")
                {
                    break;
                }
                else if (member.Name == "TLM_TRANSPORT_SPOT")
                {
                    break;
                }
                else if (member.Name == "TLM_BUILDING_SPOT")
                {
                    break;
                }
                else if (member.Name == "TLM_HEIGHT_POINT")
                {
                    break;
                }
                else if (member.Name == "TLM_HEIGHT_POINT_CONTOUR")
                {
                    break;
                }
                else if (member.Name == "TLM_HEIGHT_POINT_SPOT")
                {
                    break;
                }
                else if (member.Name == "TLM_BOUNDARY_POINT")
                {
                    break;
                }
                else if (member.Name == "CONTROL_CADSTRE") {
                    break;
                }
                else if (member.Name == "TLM_SIGNS_POINT") {
                    break;
                }
                else if (member.Name == "TLM_VEG_POINT") {
                    break;
                }
                else
                {
                    // Writes the layer name to the debug output only.
                    System.Diagnostics.Debug.WriteLine(member.Name);

                    //All selected OIDs from the active layer.
                    selectedOIDs = selection[member];

                    // Each OID is loaded separately through its own QueuedTask.Run call.
                    foreach (var oid in selectedOIDs)
                    {
                        System.Diagnostics.Debug.WriteLine(oid);

                        //Will be null if table does not have a geometry attribute.
                        var shape = await QueuedTask.Run(() =>
                        {
                            var insp = new Inspector();
                            insp.Load(member, oid);
                            return insp.Shape;
                        });

                        // A table without a shape stops processing of the remaining OIDs for this
                        // layer.
                        if (shape is null) break;

                        // Lines and polygons are matched by name text; only a single point, not a
                        // multipoint, reaches the point branch.
                        if (shape.GeometryType.ToString().ToUpper().Contains("POLYLINE"))
                        {
                            // For example, vertices (1,2,0) and (3,4,0) give "POLYLINE (1 2 0,3 4
                            // 0)" after the trailing comma is removed.
                            var output = "POLYLINE (";

                            var polyline = (Polyline)shape;
                            ReadOnlyPointCollection pc = polyline.Points;
                            // An empty line ends the whole handler, not only this feature.
                            if (pc.Count == 0)
                                return;

                            // Every vertex of every part goes into one coordinate list, and
                            // invariant culture keeps the decimal point a period.
                            foreach (MapPoint p in pc)
                            {
                                var x = p.X.ToString(CultureInfo.InvariantCulture);
                                var y = p.Y.ToString(CultureInfo.InvariantCulture);
                                var z = p.Z.ToString(CultureInfo.InvariantCulture);

                                output += x + " " + y + " " + z + ",";

                            }

                            // Removes the trailing comma left by the loop; it is the last comma,
                            // so nothing else is cut.
                            var lastComma = output.LastIndexOf(",");
                            output = output.Remove(lastComma);
                            output += ")";

                            addControls(output, member.Name, selectedOIDs, polyline.PointCount);
                        }

                        if (shape.GeometryType.ToString().ToUpper().Contains("POLYGON"))
                        {
                            // Points of all rings are written into a single ring.
                            var output = "POLYGON ((";
                            
                            Polygon polygon = (Polygon)shape;
                            ReadOnlyPointCollection pc = polygon.Points;

                            if (pc.Count == 0)
                                return;

                            foreach (MapPoint p in pc)
                            {
                                var x = p.X.ToString(CultureInfo.InvariantCulture);
                                var y = p.Y.ToString(CultureInfo.InvariantCulture);
                                var z = p.Z.ToString(CultureInfo.InvariantCulture);

                                // Empty points are left out of the text, but they are still
                                // counted in PointCount shown beside it.
                                if (p.IsEmpty)
                                { continue; }

                                output += x + " " + y + " " + z + ",";
                            }
                            var lastComma = output.LastIndexOf(",");
                            output = output.Remove(lastComma);
                            output += "))";

                            addControls(output, member.Name, selectedOIDs, polygon.PointCount);
                         }

                        // Single points are only written to the debug output and get no controls
                        // in the pane.
                        if (shape.GeometryType == GeometryType.Point)
                        {
                            var point = (MapPoint)shape;

                            var x = point.X;
                            var y = point.Y;

                            System.Diagnostics.Debug.WriteLine("POINT (" + x + ", " + y + ")");
                        }
                    }

                    // Zooms over three seconds only when a geometry has been set by the time the
                    // loop ends.
                    if (_geometry != null)
                    {
                        await MapView.Active.ZoomToAsync(_geometry.Extent, TimeSpan.FromSeconds(3));
                    }
                }

                // Ends the handler after the first layer, so other layers in the same selection
                // are ignored.
                return;
            }        
        }

        #endregion

        private async void FlashSelected(string layer, List<long> oids)
        {
            // The first layer in the map with this name is used; no active map view or a
            // non-feature layer gives null and nothing flashes.
            var lyr = MapView.Active?.Map.GetLayersAsFlattenedList()
                .Where(l => l.Name == layer)
                .FirstOrDefault() as FeatureLayer;
            if (lyr == null)
                return;

            // Wraps the OIDs into a one-layer SelectionSet, which is the form FlashFeature takes.
            var flash = SelectionSet.FromDictionary(new Dictionary<BasicFeatureLayer, List<long>>()
            {
                {lyr, oids }
            });

            FlashFeaturesAsync(flash);
        }

        /// <summary>
        /// Returns without flashing when no map view is active.
        /// </summary>
        private async void FlashFeaturesAsync(SelectionSet flashFeatures)
        {
            MapView activeView = MapView.Active;
            if (activeView == null)
                return;

            // FlashFeature must run on the queued task, so it is dispatched there.
            await QueuedTask.Run(() => activeView.FlashFeature(flashFeatures));
        }


        /// <summary>
        /// Per feature, adds Copy and Flash buttons, an optional vertex count, a wrapping text
        /// viewer and a 3-unit spacer.
        /// </summary>
        private void addControls(string wkt, string layer, List<long> selected, int verticeCount)
        {
            var btnCopy = new System.Windows.Controls.Button() { Content = "Copy to WKT", Command = copyToClipboard(wkt) };
            // Passes all selected OIDs of the layer, so the button flashes every selected feature
            // of that layer, not just this one.
            var btnFlash = new System.Windows.Controls.Button() { Content = "Flash", Command = flashSelected(layer, selected) };
            var txtBlockVertice = new TextBlock() { Text = Convert.ToString(verticeCount) + " vertices" };
            var txtBlockSpace = new TextBlock() { Height = 3 };
            var scroller = new ScrollViewer() { Content = new TextBlock() { Text = wkt, TextWrapping = TextWrapping.Wrap, } };
            wktComponents.Add(btnCopy);
            wktComponents.Add(btnFlash);
            // Both current callers pass POLYLINE or POLYGON text, so the count is shown for each
            // of their rows.
            if (wkt.Contains("POLYGON") || wkt.Contains("LINE"))
                wktComponents.Add(txtBlockVertice);
            wktComponents.Add(scroller);
            wktComponents.Add(txtBlockSpace);
        }

        /// <summary>
        /// Binds the given text now, so each Copy button copies its own feature's WKT.
        /// </summary>
        private ICommand copyToClipboard(string textToCopy)
        {
            return new RelayCommand(async () => System.Windows.Clipboard.SetText(textToCopy));
        }

        #region Geometry
        /// <summary>
        /// Geometry of the selected features
        /// </summary>
        public Geometry Geometry
        {
            // Cleared by Clear at the start of each selection change; a non-null value triggers
            // the zoom there.
            get { return _geometry; }
            set { SetProperty(ref _geometry, value, "Geometry"); }
        }
            
        /// <summary>
        /// Clears the geometry of the selected features
        /// </summary>
        private void Clear()
        {
            Geometry = null;
        }

        private Geometry _geometry;

        #endregion Geometry
    }

    /// <summary>
    /// Button implementation to show the DockPane.
    /// </summary>
    internal class ShapeUpViewDockpane_ShowButton : ArcGIS.Desktop.Framework.Contracts.Button
    {
        /// <summary>
        /// Opens the dockpane through the view model's static Show.
        /// </summary>
        protected override void OnClick()
        {
            ShapeUpViewDockpaneViewModel.Show();
        }
    }
}
