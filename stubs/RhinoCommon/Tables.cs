// A plain stand-in for Rhino's API (RhinoCommon), written for ObvaDex so that it builds and runs
// without Rhino. It is not Rhino: only what ObvaDex calls.
//
// The tables of a document: objects, layers, block definitions, groups, hatch patterns, views.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
    /// <summary>The document's objects, in the order they were added.</summary>
    public sealed class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly RhinoDoc doc;
        private readonly List<RhinoObject> objects = new List<RhinoObject>();
        private readonly Dictionary<Guid, RhinoObject> byId = new Dictionary<Guid, RhinoObject>();

        internal ObjectTable(RhinoDoc doc) { this.doc = doc; }

        public Guid AddPoint(Point3d point) { return AddNew(new Geometry.Point(point), null); }

        public Guid AddLine(Line line) { return AddLine(line, null); }
        public Guid AddLine(Line line, ObjectAttributes attributes) { return AddNew(new LineCurve(line), attributes); }

        /// <summary>A polyline curve through the points; Guid.Empty with fewer than two.</summary>
        public Guid AddPolyline(IEnumerable<Point3d> points)
        {
            var list = points == null ? new List<Point3d>() : points.ToList();
            return list.Count < 2 ? Guid.Empty : AddNew(new PolylineCurve(list), null);
        }

        /// <summary>Text in the plane; font, bold and italic are not kept (nothing is drawn).</summary>
        public Guid AddText(string text, Plane plane, double height, string fontName, bool bold, bool italic, TextJustification justification)
        {
            return AddText(text, plane, height, fontName, bold, italic, justification, null);
        }

        public Guid AddText(string text, Plane plane, double height, string fontName, bool bold, bool italic, TextJustification justification, ObjectAttributes attributes)
        {
            var entity = new TextEntity { Text = text, Plane = plane, TextHeight = height, Justification = justification };
            return AddNew(entity, attributes);
        }

        public Guid AddTextDot(string text, Point3d location, ObjectAttributes attributes)
        {
            return AddNew(new TextDot(text, location), attributes);
        }

        /// <summary>Places the block definition with the given index; Guid.Empty when there is none.</summary>
        public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform)
        {
            var def = doc.InstanceDefinitions.FindIndex(instanceDefinitionIndex);
            return def == null ? Guid.Empty : AddNew(new InstanceReferenceGeometry(def, instanceXform), null);
        }

        /// <summary>Adds a copy of the geometry with a copy of the attributes.</summary>
        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            if (geometry == null) return Guid.Empty;
            var reference = geometry as InstanceReferenceGeometry;
            if (reference != null)
            {
                // A block reference can only be added where its definition is.
                var def = reference.Definition(doc);
                if (def == null) return Guid.Empty;
                return AddNew(new InstanceReferenceGeometry(def, reference.Xform), attributes);
            }
            return AddNew(geometry.Duplicate(), attributes);
        }

        private Guid AddNew(GeometryBase geometry, ObjectAttributes attributes)
        {
            var atts = attributes == null ? new ObjectAttributes() : attributes.Duplicate();
            var obj = RhinoObject.Create(Guid.NewGuid(), geometry, atts);
            obj.Document = doc;
            objects.Add(obj);
            byId.Add(obj.Id, obj);
            RhinoDoc.OnAddRhinoObject(obj);
            return obj.Id;
        }

        /// <summary>
        /// Transforms the object. With deleteOriginal the object keeps its id and instance and gets
        /// the transformed geometry; otherwise a transformed copy is added. Returns the id of the
        /// result, Guid.Empty when the object is not found.
        /// </summary>
        public Guid Transform(Guid objectId, Transform xform, bool deleteOriginal)
        {
            var obj = FindId(objectId);
            if (obj == null || obj.Geometry == null) return Guid.Empty;
            var moved = obj.Geometry.Duplicate();
            if (!moved.Transform(xform)) return Guid.Empty;
            if (!deleteOriginal) return AddNew(moved, obj.Attributes);
            obj.Geometry = moved;
            return obj.Id;
        }

        /// <summary>Gives the object polyline curve geometry, keeping its id and attributes.</summary>
        public bool Replace(Guid objectId, Polyline polyline)
        {
            var obj = FindId(objectId);
            if (obj == null || polyline == null || polyline.Count < 2) return false;
            GeometryBase geometry = new PolylineCurve(polyline);
            if (obj.GetType() == typeof(RhinoObject))
            {
                obj.Geometry = geometry;
                return true;
            }
            // A text or block object cannot hold a curve: a plain object takes its place.
            var replacement = RhinoObject.Create(obj.Id, geometry, obj.Attributes);
            replacement.Document = doc;
            replacement.Selected = obj.Selected;
            obj.Document = null;
            objects[objects.IndexOf(obj)] = replacement;
            byId[obj.Id] = replacement;
            return true;
        }

        /// <summary>Removes the object from the document (it stops being selected).</summary>
        public bool Delete(RhinoObject obj, bool quiet, bool ignoreModes)
        {
            if (obj == null || !byId.ContainsKey(obj.Id) || byId[obj.Id] != obj) return false;
            objects.Remove(obj);
            byId.Remove(obj.Id);
            obj.Selected = false;
            obj.Document = null;
            return true;
        }

        /// <summary>Selects or deselects the object, raising the selection events on a change.</summary>
        public bool Select(Guid objectId, bool select, bool syncHighlight)
        {
            var obj = FindId(objectId);
            if (obj == null) return false;
            if (obj.Selected == select) return true;
            obj.Selected = select;
            RhinoDoc.OnSelection(doc, select, new[] { obj });
            return true;
        }

        /// <summary>Deselects everything; returns how many objects were selected.</summary>
        public int UnselectAll()
        {
            var selected = objects.Where(o => o.Selected).ToList();
            foreach (var o in selected) o.Selected = false;
            if (selected.Count > 0) RhinoDoc.OnDeselectAll(doc);
            return selected.Count;
        }

        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips)
        {
            return objects.Where(o => o.Selected).ToArray();
        }

        /// <summary>The object with this id, or null.</summary>
        public RhinoObject FindId(Guid id)
        {
            RhinoObject obj;
            return byId.TryGetValue(id, out obj) ? obj : null;
        }

        /// <summary>Objects whose user string key has exactly this value.</summary>
        public RhinoObject[] FindByUserString(string key, string value, bool caseSensitive)
        {
            var cmp = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            return objects.Where(o => o.Attributes.HasUserString(key, value, cmp)).ToArray();
        }

        public RhinoObject[] FindByLayer(Layer layer)
        {
            if (layer == null) return new RhinoObject[0];
            return objects.Where(o => o.Attributes.LayerIndex == layer.LayerIndex).ToArray();
        }

        /// <summary>Objects whose type is one of the flags in the filter.</summary>
        public RhinoObject[] FindByObjectType(ObjectType filter)
        {
            return objects.Where(o => (o.ObjectType & filter) != 0).ToArray();
        }

        /// <summary>Goes over a snapshot, so the table may change while it is enumerated.</summary>
        public IEnumerator<RhinoObject> GetEnumerator() { return ((IEnumerable<RhinoObject>)objects.ToArray()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Layers by index; names are unique among siblings (ignoring case).</summary>
    public sealed class LayerTable : IEnumerable<Layer>
    {
        private readonly List<Layer> layers = new List<Layer>();

        internal LayerTable() { }

        public Layer this[int index]
        {
            get
            {
                // As in Rhino, an index out of range gives the current layer (always the first here).
                return index < 0 || index >= layers.Count ? layers[0] : layers[index];
            }
        }

        /// <summary>The layer with this index, or null.</summary>
        public Layer FindIndex(int index) { return index >= 0 && index < layers.Count ? layers[index] : null; }

        internal Layer FindId(Guid id) { return id == Guid.Empty ? null : layers.FirstOrDefault(l => l.Id == id); }

        /// <summary>Index of the layer with this full path ("A::B::C"), or notFoundReturnValue.</summary>
        public int FindByFullPath(string layerPath, int notFoundReturnValue)
        {
            var layer = layers.FirstOrDefault(l => string.Equals(l.FullPath, layerPath, StringComparison.OrdinalIgnoreCase));
            return layer == null ? notFoundReturnValue : layer.LayerIndex;
        }

        /// <summary>Adds a top-level layer; -1 when the name is empty or taken.</summary>
        public int Add(string layerName, Color layerColor)
        {
            return Add(new Layer { Name = layerName, Color = layerColor });
        }

        /// <summary>
        /// Adds a copy of the layer (under ParentLayerId when set) and returns its index; -1 when
        /// the name is empty or contains "::", the parent is unknown or the full path is taken.
        /// </summary>
        public int Add(Layer layer)
        {
            if (layer == null || string.IsNullOrWhiteSpace(layer.Name) || layer.Name.Contains("::")) return -1;
            if (layer.ParentLayerId != Guid.Empty && FindId(layer.ParentLayerId) == null) return -1;
            var added = new Layer
            {
                Name = layer.Name,
                Color = layer.Color,
                ParentLayerId = layer.ParentLayerId,
                Id = layer.Id == Guid.Empty || FindId(layer.Id) != null ? Guid.NewGuid() : layer.Id,
                LayerIndex = layers.Count,
                Table = this,
            };
            if (FindByFullPath(added.FullPath, -1) >= 0) return -1;
            layers.Add(added);
            return added.LayerIndex;
        }

        public IEnumerator<Layer> GetEnumerator() { return ((IEnumerable<Layer>)layers.ToArray()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class InstanceDefinitionTable
    {
        private readonly RhinoDoc doc;
        private readonly List<InstanceDefinition> definitions = new List<InstanceDefinition>();

        internal InstanceDefinitionTable(RhinoDoc doc) { this.doc = doc; }

        /// <summary>
        /// Defines a block from copies of the geometry, moved so that basePoint becomes the
        /// definition's origin, each with the attributes at the same position (default ones when
        /// missing). Returns the new index, or -1 when the name exists (ignoring case) or there is
        /// no geometry. The description is not kept.
        /// </summary>
        public int Add(string name, string description, Point3d basePoint, IEnumerable<GeometryBase> geometry, IEnumerable<ObjectAttributes> attributes)
        {
            if (string.IsNullOrWhiteSpace(name) || Find(name) != null || geometry == null) return -1;
            var atts = attributes == null ? new List<ObjectAttributes>() : attributes.ToList();
            var shift = Geometry.Transform.Translation(Point3d.Origin - basePoint);
            var geos = new List<GeometryBase>();
            var geoAtts = new List<ObjectAttributes>();
            int i = 0;
            foreach (var g in geometry)
            {
                var a = i < atts.Count ? atts[i] : null;
                i++;
                if (g == null) continue;
                var copy = g.Duplicate();
                copy.Transform(shift);
                geos.Add(copy);
                geoAtts.Add(a == null ? new ObjectAttributes() : a.Duplicate());
            }
            if (geos.Count == 0) return -1;
            var def = new InstanceDefinition(definitions.Count, name, geos, geoAtts) { Document = doc };
            definitions.Add(def);
            return def.Index;
        }

        /// <summary>The definition with this name (ignoring case), or null.</summary>
        public InstanceDefinition Find(string instanceDefinitionName)
        {
            return definitions.FirstOrDefault(d => string.Equals(d.Name, instanceDefinitionName, StringComparison.OrdinalIgnoreCase));
        }

        internal InstanceDefinition FindIndex(int index) { return index >= 0 && index < definitions.Count ? definitions[index] : null; }
        internal InstanceDefinition FindId(Guid id) { return definitions.FirstOrDefault(d => d.Id == id); }
    }

    public sealed class GroupTable
    {
        private readonly RhinoDoc doc;
        private int count;

        internal GroupTable(RhinoDoc doc) { this.doc = doc; }

        /// <summary>Makes a new group of the objects with these ids and returns its index.</summary>
        public int Add(IEnumerable<Guid> objectIds)
        {
            int index = count++;
            if (objectIds != null)
                foreach (var id in objectIds)
                {
                    var obj = doc.Objects.FindId(id);
                    if (obj != null) obj.Attributes.AddToGroup(index);
                }
            return index;
        }
    }

    /// <summary>Hatch patterns; a new document has "Solid" at index 0.</summary>
    public sealed class HatchPatternTable : IEnumerable<HatchPattern>
    {
        private readonly List<HatchPattern> patterns = new List<HatchPattern>();

        internal HatchPatternTable() { patterns.Add(new HatchPattern(0, "Solid")); }

        /// <summary>The pattern with this name (ignoring case), or null.</summary>
        public HatchPattern FindName(string name)
        {
            return patterns.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<HatchPattern> GetEnumerator() { return ((IEnumerable<HatchPattern>)patterns.ToArray()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class ViewTable
    {
        internal ViewTable() { }

        /// <summary>There are no views to draw; nothing happens.</summary>
        public void Redraw() { }
    }
}
