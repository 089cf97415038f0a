/*
 * Checks that each P&ID component block carries the same NPIDDimension user string as a pipe it
 * touches. getPIDCompsLines collects pipe curves and component objects by their flag user strings.
 * getDimMismatchObjs finds the first pipe touching each component and compares the two dimension
 * strings, either directly or through csData.dimInchMMpairs. highlightObjs then selects the
 * mismatches or logs that all is valid. A component that touches no pipe is never reported.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaDex.Logic.Objects;
using ObvaDex.Logic;
using System.Windows.Forms;
using ObvaDex.Forms;
using Rhino.DocObjects;

namespace ObvaDex
{
    public class CmdControlCompDims : Command
    {
        static CmdControlCompDims _instance;
        public CmdControlCompDims()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdControlCompDims command.</summary>
        public static CmdControlCompDims Instance => _instance;

        public override string EnglishName
        {
            get { return "npidControlCompDims"; }
        }

        /// <summary>
        /// Returns success once the check finishes. The exception thrown by getDimMismatchObjs for
        /// a flagged non-block is not caught here.
        /// </summary>
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {


            controlDimMismatches(doc);
            return Rhino.Commands.Result.Success;
        }


        internal static void controlDimMismatches(RhinoDoc doc)
        {
            (List<RhinoObject> compObjs, List<RhinoObject> lineObjs) = getPIDCompsLines(doc);
            var mismatchObj = getDimMismatchObjs(doc, compObjs, lineObjs);
            highlightObjs(doc, mismatchObj);
        }
        /// <summary>
        /// Sub-objects are tested in order, curves with CurveCurve and breps with CurveBrep.
        /// Sub-objects of any other geometry type never match. The first pipe hit stops both loops,
        /// so only one pipe is compared even when a component touches several.
        /// </summary>
        internal static List<RhinoObject> getDimMismatchObjs(RhinoDoc doc, List<RhinoObject> compObjs, List<RhinoObject> lineObjs)
        {
            List<RhinoObject> dimMismatchObjs = new List<RhinoObject>();

            // The model tolerance serves as both the intersection and the overlap tolerance.
            var tol = doc.ModelAbsoluteTolerance;
            foreach (RhinoObject compRObj in compObjs)
            {
                try
                {
                    // get subobjects
                    RhinoObject[] subObjs = (compRObj as InstanceObject).GetSubObjects();
                    RhinoObject connectedObj = null;
                    foreach (RhinoObject subObj in subObjs)
                    {
                        Curve curv = subObj.Geometry as Curve;
                        Brep brep = subObj.Geometry as Brep;

                        foreach (RhinoObject lRObj in lineObjs)
                        {
                            Curve lcurv = lRObj.Geometry as Curve;
                            if (curv != null)
                            {
                                var crvIntersections = Intersection.CurveCurve(lcurv, curv, tol, tol);
                                if (crvIntersections == null) continue;
                                if (crvIntersections.Count == 0) continue;
                                connectedObj = lRObj;
                                break;
                            }
                            if (brep != null)
                            {
                                Intersection.CurveBrep(lcurv, brep, tol, out var intCurv, out var intPt);
                                if ((intCurv.Count() != 0) || (intPt.Count() != 0))
                                {
                                    connectedObj = lRObj;
                                    break;
                                }
                            }
                        }
                        // Stops scanning the remaining sub-objects once a pipe was found.
                        if (connectedObj != null) break;
                    }
                    // A component touching no pipe is skipped and never reported.
                    if (connectedObj == null) continue;

                    // A match counts when the pipe's NPIDDimension equals the component's value.
                    // Failing that, the paired unit from dimInchMMpairs is tried. A pipe without a
                    // dimension is compared as null, not left to throw.
                    if (!string.Equals(connectedObj.Attributes.GetUserString("NPIDDimension"), compRObj.Attributes.GetUserString("NPIDDimension")))
                    {
                        try
                        {
                            // A missing pair key or a component without a dimension throws, and
                            // the inner catch then marks the component as mismatched.
                            if (!string.Equals(connectedObj.Attributes.GetUserString("NPIDDimension"), csData.dimInchMMpairs[compRObj.Attributes.GetUserString("NPIDDimension")])) dimMismatchObjs.Add(compRObj);
                        }
                        catch
                        {
                            dimMismatchObjs.Add(compRObj);
                        }
                        
                    }
                }
                catch
                {
                    doc.Objects.UnselectAll();
                    doc.Objects.Select(compRObj.Id, true, true);
                    doc.Views.Redraw();
                    csLogger.msgBox("SELECTED OBJECTS HAVE OBVADEX USER STRING BUT IT IS NOT A BLOCK INSTANCE!");
                    throw new Exception();
                }
            }

            return dimMismatchObjs;
        }
        internal static void highlightObjs(RhinoDoc doc, List<RhinoObject> mismatchObj)
        {
            if (mismatchObj.Count == 0) csLogger.log("All component dimensions are valid!");
            else
            {
                // The selection calls run while csEventHandler.ListenOnSelect is false, and the
                // flag is set back to true afterwards.
                csEventHandler.ListenOnSelect = false;
                doc.Objects.UnselectAll();
                foreach (var com in mismatchObj) doc.Objects.Select(com.Id, true, true);
                doc.Views.Redraw();
                csEventHandler.ListenOnSelect = true;
                csLogger.msgBox("Dimension mismatched components are selected!");
            }
        }
        internal static (List<RhinoObject> compObjs, List<RhinoObject> lineObjs) getPIDCompsLines(RhinoDoc doc)
        {
            // Pipes must be curves whose isNPIDPipe value is exactly "true". Components may be any
            // object type, which is why the block cast later can fail.
            var pidPipes = doc.Objects.FindByObjectType(ObjectType.Curve).Where(r => r.Attributes.GetUserString("isNPIDPipe") == "true").ToList();
            var pidComps = doc.Objects.FindByObjectType(ObjectType.AnyObject).Where(r => r.Attributes.GetUserString("isNPIDBlock") == "true").ToList();
            // Components come first in the tuple, matching the deconstruction in
            // controlDimMismatches.
            return (pidComps, pidPipes);
        }
    }
}
