// Stand-in for the Navisworks .NET API (Autodesk.Navisworks.Api.*), which only exists inside the
// Navisworks host. It holds only the members the FenriZo add-in calls and keeps real state: one
// active document with its tree of saved viewpoints and folders, the plugin records found from the
// [Plugin] attributes of the loaded classes, and dock panes shown in plain forms. There is no
// renderer: an image export writes a blank PNG of the asked size.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Navisworks.Api.ApplicationParts;
using Autodesk.Navisworks.Api.DocumentParts;

namespace Autodesk.Navisworks.Api
{
    public static class Application
    {
        private static readonly Document activeDocument = new Document();
        private static readonly ApplicationPlugins plugins = new ApplicationPlugins();

        public static Document ActiveDocument { get { return activeDocument; } }
        public static ApplicationPlugins Plugins { get { return plugins; } }
    }

    public class Document
    {
        public DocumentSavedViewpoints SavedViewpoints { get; private set; }
        public DocumentCurrentViewpoint CurrentViewpoint { get; private set; }
        public string CurrentFileName { get; private set; }
        public string Title { get; private set; }

        public Document()
        {
            SavedViewpoints = new DocumentSavedViewpoints();
            CurrentViewpoint = new DocumentCurrentViewpoint();
            CurrentFileName = string.Empty;
            Title = string.Empty;
        }

        /// <summary>Opens a model file in place of the current one; its saved viewpoints start empty.</summary>
        public bool OpenFile(string fileName)
        {
            if (!System.IO.File.Exists(fileName))
                throw new System.IO.FileNotFoundException("No such model file", fileName);
            CurrentFileName = fileName;
            Title = System.IO.Path.GetFileName(fileName);
            SavedViewpoints = new DocumentSavedViewpoints();
            CurrentViewpoint = new DocumentCurrentViewpoint();
            return true;
        }
    }

    /// <summary>A camera position; the stand-in has no camera, so a viewpoint carries only its identity.</summary>
    public class Viewpoint
    {
    }

    /// <summary>A read-only snapshot of a folder's items, as the API hands them out.</summary>
    public class SavedItemCollection : IEnumerable<SavedItem>
    {
        private readonly List<SavedItem> items;
        internal SavedItemCollection(IEnumerable<SavedItem> items) { this.items = items.ToList(); }
        public int Count { get { return items.Count; } }
        public IEnumerator<SavedItem> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class SavedItem
    {
        public string DisplayName { get; set; }
        public Guid Guid { get; set; }
        public GroupItem Parent { get; internal set; }
        public virtual bool IsGroup { get { return false; } }

        protected SavedItem()
        {
            DisplayName = string.Empty;
            Guid = Guid.NewGuid();
        }

        /// <summary>A detached copy with the same name and Guid.</summary>
        public abstract SavedItem CreateCopy();
    }

    public class GroupItem : SavedItem
    {
        internal readonly List<SavedItem> items = new List<SavedItem>();
        public override bool IsGroup { get { return true; } }
        public SavedItemCollection Children { get { return new SavedItemCollection(items); } }

        internal void Insert(int index, SavedItem item)
        {
            item.Parent = this;
            items.Insert(index, item);
        }

        public override SavedItem CreateCopy()
        {
            var copy = new FolderItem { DisplayName = DisplayName, Guid = Guid };
            foreach (SavedItem child in items)
                copy.Insert(copy.items.Count, child.CreateCopy());
            return copy;
        }
    }

    public class FolderItem : GroupItem
    {
    }

    public class SavedViewpoint : SavedItem
    {
        public SavedViewpoint(Viewpoint viewpoint)
        {
        }

        public override SavedItem CreateCopy()
        {
            return new SavedViewpoint(null) { DisplayName = DisplayName, Guid = Guid };
        }
    }
}

namespace Autodesk.Navisworks.Api.DocumentParts
{
    public class DocumentSavedViewpoints
    {
        private readonly GroupItem root = new FolderItem();

        public GroupItem RootItem { get { return root; } }
        public SavedItemCollection Value { get { return root.Children; } }
        public SavedItem CurrentSavedViewpoint { get; set; }

        public SavedItem ResolveGuid(Guid guid)
        {
            return Find(root, guid);
        }

        private static SavedItem Find(GroupItem group, Guid guid)
        {
            foreach (SavedItem item in group.items)
            {
                if (item.Guid == guid)
                    return item;
                GroupItem inner = item as GroupItem;
                SavedItem found = inner == null ? null : Find(inner, guid);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Appends a copy of the item to the root.</summary>
        public void AddCopy(SavedItem item)
        {
            root.Insert(root.items.Count, item.CreateCopy());
        }

        /// <summary>Moves the item at oldIndex of oldParent to newIndex of newParent.</summary>
        public void Move(GroupItem oldParent, int oldIndex, GroupItem newParent, int newIndex)
        {
            SavedItem item = oldParent.items[oldIndex];
            oldParent.items.RemoveAt(oldIndex);
            newParent.Insert(Math.Min(newIndex, newParent.items.Count), item);
        }

        public void Remove(GroupItem parent, SavedItem item)
        {
            if (!parent.items.Remove(item))
                throw new ArgumentException("The item is not in that folder");
            if (CurrentSavedViewpoint == item)
                CurrentSavedViewpoint = null;
        }
    }

    public class DocumentCurrentViewpoint
    {
        private readonly Viewpoint current = new Viewpoint();

        public Viewpoint ToViewpoint()
        {
            return current;
        }
    }
}
