// Stand-in for the plugin part of the Navisworks .NET API: the attributes an add-in declares, its
// base classes, and the host's plugin records (see Api.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Navisworks.Api.Plugins;

namespace Autodesk.Navisworks.Api.Plugins
{
    /// <summary>
    /// Imitates the add-in side of the plugin API with attribute classes that only store their
    /// arguments, plugin base classes, and plugin records. ApplicationPlugins.FindPlugin finds a
    /// record by scanning the loaded assemblies for a non-abstract Plugin subclass whose
    /// PluginAttribute gives Name plus "." plus DeveloperId equal to the id, and caches each record
    /// it finds under that id. LoadPlugin creates one instance per record. Setting a dock pane
    /// visible wraps its control in a form on first use, sized from its DockPanePlugin attribute,
    /// and closing that form only hides it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
        public string Name { get; private set; }
        public string DeveloperId { get; private set; }
        public string DisplayName { get; set; }

        public PluginAttribute(string name, string developerId)
        {
            Name = name;
            DeveloperId = developerId;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DockPanePluginAttribute : Attribute
    {
        public int PreferredWidth { get; private set; }
        public int PreferredHeight { get; private set; }
        public bool AutoScroll { get; set; }
        public bool FixedSize { get; set; }
        public int MinimumHeight { get; set; }
        public int MinimumWidth { get; set; }

        public DockPanePluginAttribute(int preferredWidth, int preferredHeight)
        {
            PreferredWidth = preferredWidth;
            PreferredHeight = preferredHeight;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RibbonLayoutAttribute : Attribute
    {
        public string ResourceName { get; private set; }
        public RibbonLayoutAttribute(string resourceName) { ResourceName = resourceName; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RibbonTabAttribute : Attribute
    {
        public string Id { get; private set; }
        public string DisplayName { get; set; }
        public RibbonTabAttribute(string id) { Id = id; }
    }

    public enum CallCanExecute
    {
        DocumentNotClear,
        Always
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class CommandAttribute : Attribute
    {
        public string Id { get; private set; }
        public string Icon { get; set; }
        public string LargeIcon { get; set; }
        public string ToolTip { get; set; }
        public string DisplayName { get; set; }
        public CallCanExecute CallCanExecute { get; set; }
        public CommandAttribute(string id) { Id = id; }
    }

    public abstract class Plugin
    {
    }

    public abstract class CommandHandlerPlugin : Plugin
    {
        public virtual int ExecuteCommand(string name, params string[] parameters)
        {
            return 0;
        }
    }

    /// <summary>
    /// A pane the host docks; here, making it visible shows the control it creates in a form.
    /// </summary>
    public abstract class DockPanePlugin : Plugin
    {
        private Form paneForm;
        private Control pane;

        public abstract Control CreateControlPane();
        public abstract void DestroyControlPane(Control pane);
        public virtual void OnActivePaneChanged(bool isActive) { }

        public bool Visible
        {
            get { return paneForm != null && paneForm.Visible; }
            set
            {
                if (value && paneForm == null)
                {
                    var size = (DockPanePluginAttribute)Attribute.GetCustomAttribute(GetType(), typeof(DockPanePluginAttribute));
                    var name = (PluginAttribute)Attribute.GetCustomAttribute(GetType(), typeof(PluginAttribute));
                    paneForm = new Form { Text = name?.DisplayName ?? GetType().Name, Width = size?.PreferredWidth ?? 400, Height = size?.PreferredHeight ?? 600 };
                    pane = CreateControlPane();
                    pane.Dock = DockStyle.Fill;
                    paneForm.Controls.Add(pane);
                    paneForm.FormClosing += (sender, e) => { e.Cancel = true; paneForm.Hide(); };
                }
                if (paneForm != null)
                    paneForm.Visible = value;
            }
        }
    }

    public class PluginRecord
    {
        internal readonly Type type;
        internal PluginRecord(Type type) { this.type = type; }

        public bool IsEnabled { get { return true; } }
        public Plugin LoadedPlugin { get; private set; }

        public void LoadPlugin()
        {
            if (LoadedPlugin == null)
                LoadedPlugin = (Plugin)Activator.CreateInstance(type);
        }
    }

    public class DockPanePluginRecord : PluginRecord
    {
        internal DockPanePluginRecord(Type type) : base(type) { }
    }
}

namespace Autodesk.Navisworks.Api.ApplicationParts
{
    public class ApplicationPlugins
    {
        private readonly Dictionary<string, PluginRecord> records = new Dictionary<string, PluginRecord>();

        /// <summary>
        /// The record of the plugin named "Name.DeveloperId" among the classes of the loaded
        /// assemblies; null when there is none.
        /// </summary>
        public PluginRecord FindPlugin(string id)
        {
            lock (records)
            {
                PluginRecord record;
                if (records.TryGetValue(id, out record))
                    return record;
                Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .FirstOrDefault(t => typeof(Plugin).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttributes(typeof(PluginAttribute), false)
                        .Cast<PluginAttribute>().Any(p => p.Name + "." + p.DeveloperId == id));
                if (type == null)
                    return null;
                record = typeof(DockPanePlugin).IsAssignableFrom(type) ? new DockPanePluginRecord(type) : new PluginRecord(type);
                records[id] = record;
                return record;
            }
        }
    }
}
