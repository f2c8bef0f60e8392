// Stand-in for ArcGIS Pro's map, selection and editing types (the host program is not rebuilt
// here): a map of named feature layers that hold shapes by object id, and its selection event.
// Flashing and zooming stand in for the renderer and write what they would show to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.Events;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;

namespace ArcGIS.Core.Events
{
    public class SubscriptionToken { }
}

namespace ArcGIS.Desktop.Mapping
{
    public abstract class MapMember(string name)
    {
        public string Name { get; } = name;
    }

    public abstract class Layer(string name) : MapMember(name);

    public abstract class BasicFeatureLayer(string name) : Layer(name);

    public class FeatureLayer(string name) : BasicFeatureLayer(name)
    {
        public Dictionary<long, Geometry> Shapes { get; } = new();
    }

    public class Map
    {
        public List<Layer> Layers { get; } = new();

        public IEnumerable<Layer> GetLayersAsFlattenedList() => Layers;
    }

    public class MapView(Map map)
    {
        public static MapView Active { get; set; }

        public Map Map { get; } = map;

        public void FlashFeature(SelectionSet features)
        {
            foreach (var layer in features.ToDictionary())
                Console.WriteLine($"Flash {layer.Key.Name}: {string.Join(", ", layer.Value)}");
        }

        public Task ZoomToAsync(Envelope extent, TimeSpan duration)
        {
            Console.WriteLine($"Zoom to {extent} over {duration}");
            return Task.CompletedTask;
        }
    }

    public class SelectionSet
    {
        private readonly Dictionary<MapMember, List<long>> _oids;

        private SelectionSet(Dictionary<MapMember, List<long>> oids) => _oids = oids;

        public static SelectionSet FromDictionary<T>(Dictionary<T, List<long>> oids) where T : MapMember =>
            new(oids.ToDictionary(p => (MapMember)p.Key, p => p.Value));

        public Dictionary<MapMember, List<long>> ToDictionary() => new(_oids);
    }
}

namespace ArcGIS.Desktop.Mapping.Events
{
    public class MapSelectionChangedEventArgs(SelectionSet selection)
    {
        public SelectionSet Selection { get; } = selection;
    }

    public static class MapSelectionChangedEvent
    {
        private static event Action<MapSelectionChangedEventArgs> Handlers;

        public static SubscriptionToken Subscribe(Action<MapSelectionChangedEventArgs> handler)
        {
            Handlers += handler;
            return new SubscriptionToken();
        }

        /// <summary>The host's side: a changed selection reaches every subscriber.</summary>
        public static void Publish(MapSelectionChangedEventArgs args) => Handlers?.Invoke(args);
    }
}

namespace ArcGIS.Desktop.Editing.Attributes
{
    public class Inspector
    {
        public Geometry Shape { get; private set; }

        /// <summary>Shape becomes the feature's shape, or null where the member holds no shapes.</summary>
        public void Load(MapMember member, long oid) =>
            Shape = (member as FeatureLayer)?.Shapes.GetValueOrDefault(oid);
    }
}
