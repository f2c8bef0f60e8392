// Example that plays ArcGIS Pro's part through the stand-in in stubs/ArcGIS: it loads the add-in
// as Config.daml declares it, shows its pane in a window and publishes two map selections.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using ShapeUp;

/// <summary>
/// Acts as the host for the add-in: it reads the declarations in Config.daml beside the executable,
/// builds a map with two road polylines and one parcel polygon, and makes that map the active view.
/// It then presses the declared show button and fetches the pane by id. Because instances are
/// cached per id, this is the single pane object for that id, and it is bound as the DataContext of
/// the view. Both selections are published before the window starts running.
/// </summary>
internal static class Program
{
    /// <summary>
    /// WPF needs a single-threaded apartment to create the Window and Application.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        FrameworkApplication.LoadAddIn(Path.Combine(AppContext.BaseDirectory, "Config.daml"));

        var roads = new FeatureLayer("Roads");
        roads.Shapes[1] = new Polyline(new[] { new MapPoint(0, 0, 0), new MapPoint(10, 5, 0), new MapPoint(20, 5, 1) });
        roads.Shapes[2] = new Polyline(new[] { new MapPoint(0, 10, 0), new MapPoint(5, 15, 0), new MapPoint(5, 25, 2) });
        var parcels = new FeatureLayer("Parcels");
        // The last vertex repeats the first (30, 0), so the ring is closed.
        parcels.Shapes[1] = new Polygon(new[] { new MapPoint(30, 0, 0), new MapPoint(40, 0, 0), new MapPoint(40, 10, 0), new MapPoint(30, 0, 0) });
        var map = new Map();
        map.Layers.AddRange(new[] { roads, parcels });
        MapView.Active = new MapView(map);

        FrameworkApplication.PressButton("ShapeUp_ShapeUpViewDockpane_ShowButton");
        var pane = FrameworkApplication.DockPaneManager.Find("ShapeUp_ShapeUpViewDockpane");
        var window = new Window { Title = "ShapeUp", Width = 400, Height = 500, Content = new ShapeUpViewDockpaneView { DataContext = pane } };

        Select(roads, 1, 2);
        Select(parcels, 1);
        new Application().Run(window);
    }

    /// <summary>
    /// Wraps the given object ids for one layer into a single-entry SelectionSet. Publish then
    /// hands it to every handler subscribed at that moment.
    /// </summary>
    private static void Select(FeatureLayer layer, params long[] oids) =>
        MapSelectionChangedEvent.Publish(new MapSelectionChangedEventArgs(
            SelectionSet.FromDictionary(new Dictionary<FeatureLayer, List<long>> { { layer, new List<long>(oids) } })));
}
