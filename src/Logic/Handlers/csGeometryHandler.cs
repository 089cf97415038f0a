/*
 * Rescales a placed component about its pipe and records the new scale in the object's NPIDScale
 * user string.
 */
using System;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace ObvaDex.Logic.Handlers
{
    internal class csGeometryHandler
    {
        /// <summary>
        /// Blank text returns false, and an object without an NPIDOnPipeGuid user string returns
        /// true unchanged. The object is scaled by the ratio of the new scale to the stored one, so
        /// going from 2 to 3 applies a factor of 1.5. The centre is the point on the pipe curve
        /// nearest the object's bounding-box centre, or that centre itself if the pipe object is
        /// not found.
        /// </summary>
        internal static bool ApplyScale(RhinoObject obj, string newScaleText)
        {
            if (String.IsNullOrWhiteSpace( newScaleText )) return false;

            var pipeGuid = obj.Attributes.GetUserString("NPIDOnPipeGuid");

            if (pipeGuid == null) return true;

            var currentScale        = getScale(obj);
            // The scale is read and written in the invariant culture, as getScale reads it back.
            var newScale            = Convert.ToDouble(newScaleText, System.Globalization.CultureInfo.InvariantCulture);
            var differenceInScale   = newScale / currentScale;

            var objID = obj.Id;
            var pt = new ObjRef(objID).Object().Geometry.GetBoundingBox(true).Center;
            var pipeCurve = new ObjRef(new Guid(pipeGuid)).Object();

            Point3d ptOnPipe;
            if (pipeCurve != null ) { var pipe = pipeCurve.Geometry as Curve; double t; pipe.ClosestPoint(pt, out t); ptOnPipe = pipe.PointAt(t); } else ptOnPipe = pt;
            var doc = RhinoDoc.ActiveDoc;
            // Transform with deleteOriginal true replaces the object and returns the new ID, so
            // the scale string is written again on the object behind that ID.
            objID = doc.Objects.Transform(objID, Transform.Scale(ptOnPipe, differenceInScale), true);


            obj.Attributes.SetUserString("NPIDScale", newScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
            obj.CommitChanges();


            var newItem = new ObjRef(objID).Object();

            newItem.Attributes.SetUserString("NPIDScale", newScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
            newItem.CommitChanges();

            return true;
        }


        /// <summary>
        /// A stored scale of 0 reads as 1, so the ratio in ApplyScale never divides by zero.
        /// </summary>
        private static double getScale(RhinoObject obj)
        {
            var scaleAsDouble = Double.Parse( obj.Attributes.GetUserString("NPIDScale"), System.Globalization.CultureInfo.InvariantCulture);
            if (scaleAsDouble == 0) return  1 ; else return scaleAsDouble;
        }

    }
}
