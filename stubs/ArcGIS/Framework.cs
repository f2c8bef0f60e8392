// Stand-in for ArcGIS Pro's framework (a host program that is not rebuilt here): it reads the
// add-in's Config.daml, creates the classes declared there by id, and presses declared buttons.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using ArcGIS.Desktop.Framework.Contracts;

namespace ArcGIS.Desktop.Framework
{
    public static class FrameworkApplication
    {
        private static readonly Dictionary<string, Type> Declared = new();
        private static readonly Dictionary<string, object> Instances = new();

        public static DockPaneManager DockPaneManager { get; } = new();

        /// <summary>Reads the declaration at damlPath and loads the add-in assembly beside it.</summary>
        public static void LoadAddIn(string damlPath)
        {
            var daml = XDocument.Load(damlPath).Root;
            var addIn = System.Reflection.Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(damlPath), (string)daml.Attribute("defaultAssembly")));
            foreach (var e in daml.Descendants().Where(e => e.Attribute("id") != null && e.Attribute("className") != null))
                Declared[(string)e.Attribute("id")] = addIn.GetType(daml.Attribute("defaultNamespace").Value + "." + e.Attribute("className").Value, true);
        }

        /// <summary>The one instance of the class declared under id, created on first use; null for an undeclared id.</summary>
        internal static object Get(string id)
        {
            if (!Instances.ContainsKey(id) && Declared.TryGetValue(id, out var type))
                Instances[id] = Activator.CreateInstance(type, true);
            return Instances.GetValueOrDefault(id);
        }

        public static Module FindModule(string id) => Get(id) as Module;

        public static void PressButton(string id) => ((Button)Get(id)).OnClick();
    }

    public class DockPaneManager
    {
        public DockPane Find(string id) => FrameworkApplication.Get(id) as DockPane;
    }

    public class RelayCommand : ICommand
    {
        private readonly Action _action;

        public RelayCommand(Action action) => _action = action;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _action();
    }
}

namespace ArcGIS.Desktop.Framework.Contracts
{
    public abstract class Module
    {
        protected virtual bool CanUnload() => true;
    }

    public abstract class Button
    {
        protected internal abstract void OnClick();
    }

    public abstract class DockPane : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsShown { get; private set; }

        public void Activate() => IsShown = true;

        protected void SetProperty<T>(ref T field, T value, Expression<Func<T>> property) =>
            SetProperty(ref field, value, ((MemberExpression)property.Body).Member.Name);

        protected void SetProperty<T>(ref T field, T value, string propertyName)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace ArcGIS.Desktop.Framework.Threading.Tasks
{
    /// <summary>Runs the work at once on the caller's thread; the host's worker thread is not rebuilt.</summary>
    public static class QueuedTask
    {
        public static Task Run(Action work)
        {
            work();
            return Task.CompletedTask;
        }

        public static Task<T> Run<T>(Func<T> work) => Task.FromResult(work());
    }
}
