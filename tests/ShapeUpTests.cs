/*
 * Drives the add-in through the host stubs. xUnit builds a new instance for each test, so the
 * constructor reloads Config.daml every time. Created instances sit in a static cache that the
 * reload does not clear, so every test and theory case shares one pane and one module. One test
 * presses the show button and checks the module identity. The theory publishes a one-feature
 * selection and expects the pane to record no entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Xunit;

namespace ShapeUp.Tests
{
    public class ShapeUpTests
    {
        private const string PaneId = "ShapeUp_ShapeUpViewDockpane";

        public ShapeUpTests() => FrameworkApplication.LoadAddIn(Path.Combine(AppContext.BaseDirectory, "Config.daml"));

        [Fact]
        public void ShowButtonShowsThePaneAndModuleIsTheDeclaredOne()
        {
            FrameworkApplication.PressButton("ShapeUp_ShapeUpViewDockpane_ShowButton");

            Assert.True(FrameworkApplication.DockPaneManager.Find(PaneId).IsShown);
            // IsType returns the object cast to Module1, and Same then requires that it be the
            // very instance exposed by Module1.Current.
            Assert.Same(Assert.IsType<Module1>(FrameworkApplication.FindModule("ShapeUp_Module")), Module1.Current);
        }

        [Theory]
        [InlineData("TLM_HYDRO_SPOT", GeometryType.Polyline)]
        [InlineData("Roads", null)]
        [InlineData("Wells", GeometryType.Multipoint)]
        public void SelectionOfListedLayerOrOfNoLineOrPolygonAddsNoEntry(string layerName, GeometryType? shape)
        {
            var pane = (ShapeUpViewDockpaneViewModel)FrameworkApplication.DockPaneManager.Find(PaneId);
            var layer = new FeatureLayer(layerName);
            var points = new[] { new MapPoint(0, 0, 0), new MapPoint(1, 1, 0) };
            // With a null shape, object id 1 is never stored, so Inspector.Load leaves Shape null
            // for the "Roads" case.
            if (shape != null)
                layer.Shapes[1] = shape == GeometryType.Polyline ? new Polyline(points) : new Multipoint(points);

            MapSelectionChangedEvent.Publish(new MapSelectionChangedEventArgs(
                SelectionSet.FromDictionary(new Dictionary<FeatureLayer, List<long>> { { layer, new List<long> { 1 } } })));

            // The pane is shared, so this also relies on no earlier case having added an entry.
            Assert.Empty(pane.wktComponents);
        }
    }
}
