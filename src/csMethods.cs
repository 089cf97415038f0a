/*
 * Shared helpers for the commands and handlers. They find or create a "Default" layer, turn a
 * block instance's sub-object geometry, attributes and insertion point into BinaryFormatter bytes,
 * and read such bytes back. They also take the dimension prefix from a layer name and tag an
 * object with the id of its nearest curve. Serialize produces the bytes CmdUpdateComponentGeometry
 * stores in Component.Data. DeserializeFromBytes returns a plain object, so callers must cast it
 * back to the serialized tuple.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace ObvaDex
{
    class csMethods
    {
        /// <summary>
        /// Gets first layer of active document /w index
        /// </summary>
        /// <returns>Active document first layer index</returns>
        internal static int getDefaultLayerIndex()
        {
            var doc = Rhino.RhinoDoc.ActiveDoc;
            // -2 is the value returned when no layer has that full path, and the next line tests
            // for it.
            int layerIndex = doc.Layers.FindByFullPath("Default", -2);
            if (layerIndex == -2) // No "Default" layer, so make one
                layerIndex = doc.Layers.Add("Default", System.Drawing.Color.Black);

            return layerIndex;
        }

        internal static byte[] Serialize(RhinoObject obj)
        {
            
            byte[] bytes = null;

            using (var ms = new System.IO.MemoryStream())
            {

                // Sub-objects are read twice, once for geometry and once for attributes; nulls are
                // then dropped from each array separately.
                var geos = ((InstanceObject)obj).GetSubObjects().Select(m => m.Geometry).ToArray();
                var atts = ((InstanceObject)obj).GetSubObjects().Select(m => m.Attributes).ToArray();

                geos = geos.Where(r => r != null).ToArray();
                atts = atts.Where(r => r != null).ToArray();
                // A block whose sub-objects have no geometry gives an empty array rather than
                // null.
                if(geos.Count() == 0)
                {
                    return new byte[0];
                }

                var formatter = new BinaryFormatter();
                try
                {
                    // Writes the tuple (geometry array, attribute array, insertion point); if that
                    // throws, the method returns null.
                    formatter.Serialize(ms, (geos, atts, ((InstanceObject)obj).InsertionPoint));
                    bytes = ms.ToArray();

                }
                catch (Exception)
                {
                    bytes = null;
                }
                
            }
            return bytes;
        }

        internal static object DeserializeFromBytes(byte[] bytes)
        {
            object result;
            var formatter = new BinaryFormatter();
            using (var ms = new System.IO.MemoryStream(bytes))
            {
                // Null bytes make the MemoryStream constructor throw. An empty array, as Serialize
                // returns for geometry-free blocks, makes Deserialize throw; nothing catches
                // either here.
                result = formatter.Deserialize(ms);
            }

            return result;
        }

        internal static string getDimensionFromLayer(string layerName)
        {
            // Returns the text before the first '-', for example "50-Supply" gives "50"; a name
            // with no dash is returned whole.
            return layerName.Split(new char[] { '-' }).First();
        }

        internal static string UpdatePipeGuidWithClosest(RhinoObject selObj, RhinoDoc doc)
        {
            // Every curve object in the document is treated as a candidate pipe.
            var pipes = doc.Objects.FindByObjectType(ObjectType.Curve).ToList();

            Point3d pt = selObj.Geometry.GetBoundingBox(true).Center;

            var listCrvDist = new List<(RhinoObject, double)>();
            foreach (var pipe in pipes)
            {
                var crv = pipe.Geometry as Rhino.Geometry.Curve;
                // ClosestPoint gives the curve parameter nearest the object's bounding-box center,
                // and PointAt turns it back into a point for the distance.
                crv.ClosestPoint(pt, out double crvResPt);
                var closestDist = pt.DistanceTo(crv.PointAt(crvResPt));
                listCrvDist.Add((pipe, closestDist));
            }

            // With no curve in the document there is no pipe: null.
            var res = listCrvDist.OrderBy(r => r.Item2).FirstOrDefault().Item1?.Id.ToString();
            // The id is stored on the object's NPIDOnPipeGuid tag and also returned.
            selObj.Attributes.SetUserString("NPIDOnPipeGuid", res);
            return res;

        }
    }
}
