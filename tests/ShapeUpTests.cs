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
            Assert.Same(Assert.IsType<Module1>(FrameworkApplication.FindModule("ShapeUp_Module")), Module1.Current);
        }

        [Theory]
        [InlineData("TLM_HYDRO_SPOT", true)]
        [InlineData("Roads", false)]
        public void SelectionOfListedLayerOrOfMemberWithoutShapesAddsNoEntry(string layerName, bool holdsShape)
        {
            var pane = (ShapeUpViewDockpaneViewModel)FrameworkApplication.DockPaneManager.Find(PaneId);
            var layer = new FeatureLayer(layerName);
            if (holdsShape)
                layer.Shapes[1] = new Polyline(new[] { new MapPoint(0, 0, 0), new MapPoint(1, 1, 0) });

            MapSelectionChangedEvent.Publish(new MapSelectionChangedEventArgs(
                SelectionSet.FromDictionary(new Dictionary<FeatureLayer, List<long>> { { layer, new List<long> { 1 } } })));

            Assert.Empty(pane.wktComponents);
        }
    }
}
