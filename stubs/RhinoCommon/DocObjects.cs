// A plain stand-in for Rhino's API (RhinoCommon), written for ObvaDex so that it builds and runs
// without Rhino. It is not Rhino: only what ObvaDex calls.
//
// Document objects, layers, block definitions and object attributes. A document object is one
// RhinoObject instance for its whole life: its Attributes and Geometry are the live ones, so
// changes made through them are in the document at once (CommitChanges has nothing left to do).
//
// Serialized field names of ObjectAttributes are part of the stored library data: do not rename.

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    [Flags]
    public enum ObjectType
    {
        None = 0,
        Point = 1,
        Curve = 4,
        Brep = 0x10,
        Annotation = 0x200,
        InstanceReference = 0x1000,
        TextDot = 0x2000,
        Hatch = 0x10000,
        AnyObject = Point | Curve | Brep | Annotation | InstanceReference | TextDot | Hatch,
    }

    public enum ObjectColorSource { ColorFromLayer, ColorFromObject }
    public enum ObjectPlotColorSource { PlotColorFromLayer, PlotColorFromObject }
    public enum ObjectPlotWeightSource { PlotWeightFromLayer, PlotWeightFromObject }

    /// <summary>An object of a document (or a part of a block, see InstanceObject.GetSubObjects).</summary>
    public class RhinoObject
    {
        private readonly ObjectAttributes attributes;

        internal RhinoObject(Guid id, GeometryBase geometry, ObjectAttributes attributes)
        {
            Id = id;
            Geometry = geometry;
            this.attributes = attributes;
            attributes.ObjectId = id;
        }

        /// <summary>The right kind of object for the geometry: text, block instance or plain.</summary>
        internal static RhinoObject Create(Guid id, GeometryBase geometry, ObjectAttributes attributes)
        {
            if (geometry is TextEntity) return new TextObject(id, geometry, attributes);
            if (geometry is InstanceReferenceGeometry) return new InstanceObject(id, geometry, attributes);
            return new RhinoObject(id, geometry, attributes);
        }

        /// <summary>The document holding the object; null for block parts and deleted objects.</summary>
        internal RhinoDoc Document { get; set; }
        internal bool Selected { get; set; }

        public Guid Id { get; private set; }
        public ObjectAttributes Attributes { get { return attributes; } }
        public GeometryBase Geometry { get; internal set; }
        public ObjectType ObjectType { get { return Geometry == null ? ObjectType.None : Geometry.ObjectType; } }

        /// <summary>
        /// Changes to Attributes and Geometry are live already; true while the object is in a
        /// document.
        /// </summary>
        public bool CommitChanges() { return Document != null; }

        /// <summary>0 when not selected, 2 when selected.</summary>
        public int IsSelected(bool checkSubObjects) { return Selected ? 2 : 0; }
    }

    /// <summary>A placed block.</summary>
    public class InstanceObject : RhinoObject
    {
        internal InstanceObject(Guid id, GeometryBase geometry, ObjectAttributes attributes) : base(id, geometry, attributes) { }

        private InstanceReferenceGeometry Reference { get { return (InstanceReferenceGeometry)Geometry; } }

        public InstanceDefinition InstanceDefinition { get { return Reference.Definition(Document); } }

        /// <summary>Where the definition's base point (its origin) lands.</summary>
        public Point3d InsertionPoint { get { return Reference.Xform.Apply(Point3d.Origin); } }

        /// <summary>
        /// The definition's objects placed as this instance is placed: copies of their geometry
        /// under the instance transform, with copies of their attributes. They are not in the
        /// document.
        /// </summary>
        public RhinoObject[] GetSubObjects()
        {
            var def = InstanceDefinition;
            if (def == null) return new RhinoObject[0];
            var geometry = Reference.PlacedGeometry(Document).ToList();
            var parts = new RhinoObject[geometry.Count];
            for (int i = 0; i < parts.Length; i++)
                parts[i] = Create(Guid.NewGuid(), geometry[i], def.Attributes[i].Duplicate());
            return parts;
        }
    }

    public class TextObject : RhinoObject
    {
        internal TextObject(Guid id, GeometryBase geometry, ObjectAttributes attributes) : base(id, geometry, attributes) { }

        /// <summary>The live text of the object.</summary>
        public TextEntity TextGeometry { get { return Geometry as TextEntity; } }
    }

    /// <summary>A block definition: named geometry (with attributes) around its base point, the origin.</summary>
    public class InstanceDefinition
    {
        internal InstanceDefinition(int index, string name, List<GeometryBase> geometry, List<ObjectAttributes> attributes)
        {
            Index = index;
            Name = name;
            Id = Guid.NewGuid();
            Geometry = geometry;
            Attributes = attributes;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
        internal Guid Id { get; private set; }
        internal List<GeometryBase> Geometry { get; private set; }
        internal List<ObjectAttributes> Attributes { get; private set; }
        internal RhinoDoc Document { get; set; }
    }

    public class Layer
    {
        public Layer()
        {
            Name = "";
            Color = Color.Black;
            LayerIndex = -1;
        }

        internal Tables.LayerTable Table { get; set; }

        public string Name { get; set; }
        public Guid Id { get; internal set; }
        public Guid ParentLayerId { get; set; }
        public Color Color { get; set; }
        public int LayerIndex { get; internal set; }
        public int Index { get { return LayerIndex; } }

        /// <summary>Names from the top layer down to this one, joined by "::".</summary>
        public string FullPath
        {
            get
            {
                var names = new List<string> { Name };
                var seen = new HashSet<Guid> { Id };
                var parent = Table == null ? null : Table.FindId(ParentLayerId);
                while (parent != null && seen.Add(parent.Id))
                {
                    names.Insert(0, parent.Name);
                    parent = Table.FindId(parent.ParentLayerId);
                }
                return string.Join("::", names);
            }
        }
    }

    public class HatchPattern
    {
        internal HatchPattern(int index, string name) { Index = index; Name = name; }
        public int Index { get; private set; }
        internal string Name { get; private set; }
    }

    /// <summary>An object's properties: layer, colours, plot settings, groups and user strings.</summary>
    [Serializable]
    public class ObjectAttributes
    {
        private List<KeyValuePair<string, string>> userStrings = new List<KeyValuePair<string, string>>();
        private int layerIndex;
        private ObjectColorSource colorSource = ObjectColorSource.ColorFromLayer;
        private int objectColorArgb = Color.Black.ToArgb();
        private int objectColorKnown = (int)KnownColor.Black;
        private ObjectPlotColorSource plotColorSource = ObjectPlotColorSource.PlotColorFromLayer;
        private int plotColorArgb = Color.Black.ToArgb();
        private int plotColorKnown = (int)KnownColor.Black;
        private ObjectPlotWeightSource plotWeightSource = ObjectPlotWeightSource.PlotWeightFromLayer;
        private double plotWeight;
        private int displayOrder;
        private Guid objectId;
        private List<int> groups = new List<int>();

        public int LayerIndex { get { return layerIndex; } set { layerIndex = value; } }
        public ObjectColorSource ColorSource { get { return colorSource; } set { colorSource = value; } }
        public Color ObjectColor
        {
            get { return ToColor(objectColorArgb, objectColorKnown); }
            set { FromColor(value, out objectColorArgb, out objectColorKnown); }
        }
        public ObjectPlotColorSource PlotColorSource { get { return plotColorSource; } set { plotColorSource = value; } }
        public Color PlotColor
        {
            get { return ToColor(plotColorArgb, plotColorKnown); }
            set { FromColor(value, out plotColorArgb, out plotColorKnown); }
        }
        public ObjectPlotWeightSource PlotWeightSource { get { return plotWeightSource; } set { plotWeightSource = value; } }
        public double PlotWeight { get { return plotWeight; } set { plotWeight = value; } }
        public int DisplayOrder { get { return displayOrder; } set { displayOrder = value; } }

        /// <summary>Id of the object these attributes belong to.</summary>
        public Guid ObjectId { get { return objectId; } internal set { objectId = value; } }

        /// <summary>Sets a user string; a null value removes the key.</summary>
        public bool SetUserString(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) return false;
            int i = userStrings.FindIndex(kv => kv.Key == key);
            if (value == null)
            {
                if (i >= 0) userStrings.RemoveAt(i);
                return true;
            }
            var entry = new KeyValuePair<string, string>(key, value);
            if (i >= 0) userStrings[i] = entry; else userStrings.Add(entry);
            return true;
        }

        /// <summary>The value, or null when the key is not set.</summary>
        public string GetUserString(string key)
        {
            foreach (var kv in userStrings) if (kv.Key == key) return kv.Value;
            return null;
        }

        internal bool HasUserString(string key, string value, StringComparison comparison)
        {
            return userStrings.Any(kv => string.Equals(kv.Key, key, comparison) && string.Equals(kv.Value, value, comparison));
        }

        public bool DeleteUserString(string key) { return userStrings.RemoveAll(kv => kv.Key == key) > 0; }

        public NameValueCollection GetUserStrings()
        {
            var all = new NameValueCollection();
            foreach (var kv in userStrings) all.Add(kv.Key, kv.Value);
            return all;
        }

        /// <summary>Indexes of the groups holding the object, or null when none.</summary>
        public int[] GetGroupList() { return groups.Count == 0 ? null : groups.ToArray(); }

        internal void AddToGroup(int groupIndex) { if (!groups.Contains(groupIndex)) groups.Add(groupIndex); }

        public ObjectAttributes Duplicate()
        {
            var copy = (ObjectAttributes)MemberwiseClone();
            copy.userStrings = new List<KeyValuePair<string, string>>(userStrings);
            copy.groups = new List<int>(groups);
            return copy;
        }

        // Colours are kept as numbers so that stored attributes do not depend on how a runtime
        // serializes System.Drawing.Color; named colours come back as the same named colour.
        private static Color ToColor(int argb, int known) { return known != 0 ? Color.FromKnownColor((KnownColor)known) : Color.FromArgb(argb); }
        private static void FromColor(Color c, out int argb, out int known)
        {
            argb = c.ToArgb();
            known = c.IsKnownColor ? (int)c.ToKnownColor() : 0;
        }
    }

    /// <summary>
    /// A reference to a document object by its id, looked up each time (so Object() is null once
    /// the object is deleted); objects picked at a prompt also carry the picked point.
    /// </summary>
    public class ObjRef
    {
        private readonly Guid id;
        private readonly RhinoDoc doc;
        private readonly Point3d selectionPoint = Point3d.Unset;

        public ObjRef(Guid id) { this.id = id; }

        internal ObjRef(RhinoObject obj, Point3d selectionPoint)
        {
            id = obj.Id;
            doc = obj.Document;
            this.selectionPoint = selectionPoint;
        }

        public RhinoObject Object()
        {
            var d = doc ?? RhinoDoc.ActiveDoc;
            return d == null ? null : d.Objects.FindId(id);
        }

        public GeometryBase Geometry() { var o = Object(); return o == null ? null : o.Geometry; }
        public Curve Curve() { return Geometry() as Curve; }

        /// <summary>The point typed to pick the object; Unset when it was not picked.</summary>
        public Point3d SelectionPoint() { return selectionPoint; }
    }

    public class RhinoObjectEventArgs : EventArgs
    {
        internal RhinoObjectEventArgs(RhinoObject obj) { TheObject = obj; }
        public RhinoObject TheObject { get; private set; }
    }

    public class RhinoObjectSelectionEventArgs : EventArgs
    {
        internal RhinoObjectSelectionEventArgs(RhinoDoc doc, bool selected, RhinoObject[] objects)
        {
            Document = doc;
            Selected = selected;
            RhinoObjects = objects;
        }

        public RhinoDoc Document { get; private set; }
        /// <summary>True for a selection, false for a deselection.</summary>
        public bool Selected { get; private set; }
        public RhinoObject[] RhinoObjects { get; private set; }
    }

    public class RhinoDeselectAllObjectsEventArgs : EventArgs
    {
        internal RhinoDeselectAllObjectsEventArgs() { }
    }
}

namespace Rhino.DocObjects.Custom
{
    // ObvaDex only names this namespace in a using line; this keeps that line valid.
    internal static class UsedOnlyInUsingLines { }
}
