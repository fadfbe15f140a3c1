// Stand-in for the COM side of the Navisworks API (see Api.cs): the state object through which
// the add-in adds a saved-viewpoint folder and exports the view as an image.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Autodesk.Navisworks.Api.Interop.ComApi;

namespace Autodesk.Navisworks.Api.Interop.ComApi
{
    public enum nwEObjectType
    {
        eObjectType_nwOpFolderView = 1
    }

    public class InwOpFolderView
    {
        public string Name { get; set; }
    }

    public class InwOaProperty
    {
        public string name { get; set; }
        public object value { get; set; }
    }

    public class InwOaPropertyColl : IEnumerable
    {
        internal readonly List<InwOaProperty> items = new List<InwOaProperty>();
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class InwOaPropertyVec
    {
        private readonly InwOaPropertyColl properties = new InwOaPropertyColl();
        public InwOaPropertyColl Properties() { return properties; }

        internal object this[string name]
        {
            get { return properties.items.First(p => p.name == name).value; }
        }
    }

    public class InwSavedViewsColl
    {
        /// <summary>Appends a folder to the saved viewpoints of the active document.</summary>
        public void Add(object item)
        {
            var view = (InwOpFolderView)item;
            GroupItem root = Application.ActiveDocument.SavedViewpoints.RootItem;
            root.Insert(root.items.Count, new FolderItem { DisplayName = view.Name ?? string.Empty });
        }
    }

    public class InwOpState10
    {
        /// <summary>
        /// In this stub objectType, iid and bEdit are ignored and a new folder view is always
        /// returned, unlike the COM API, which creates an object of the requested type.
        /// </summary>
        public object ObjectFactory(nwEObjectType objectType, object iid = null, object bEdit = null)
        {
            return new InwOpFolderView();
        }

        public InwSavedViewsColl SavedViews()
        {
            return new InwSavedViewsColl();
        }

        /// <summary>The options of an export plugin; "lcodpimage" exports the view as an image.</summary>
        public InwOaPropertyVec GetIOPluginOptions(string pluginName)
        {
            var options = new InwOaPropertyVec();
            foreach (var option in new Dictionary<string, object> { { "export.image.format", "lcodpexpng" }, { "export.image.width", 800 }, { "export.image.height", 600 } })
                options.Properties().items.Add(new InwOaProperty { name = option.Key, value = option.Value });
            return options;
        }

        /// <summary>Writes the view to fileName; with no renderer the image is blank.</summary>
        public void DriveIOPlugin(string pluginName, string fileName, InwOaPropertyVec options)
        {
            using (var image = new Bitmap(System.Convert.ToInt32(options["export.image.width"]), System.Convert.ToInt32(options["export.image.height"])))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                    graphics.Clear(Color.White);
                image.Save(fileName, ImageFormat.Png);
            }
        }
    }
}

namespace Autodesk.Navisworks.Api.ComApi
{
    public static class ComApiBridge
    {
        private static readonly InwOpState10 state = new InwOpState10();
        public static InwOpState10 State { get { return state; } }
    }
}

namespace Autodesk.Navisworks.Api.Clash
{
    internal static class ClashNamespace { }
}

namespace Autodesk.Navisworks.Api.Data
{
    internal static class DataNamespace { }
}

namespace Autodesk.Navisworks.Api.DataTools
{
    internal static class DataToolsNamespace { }
}
