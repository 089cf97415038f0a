/*
 * Labels every pipe in the document that has no label yet. RunCommand first lets the user pick an
 * arrow scale, kept in the labelPipeScaleIndex setting. It then reads the project's highest pipe
 * number once and numbers unlabeled pipes upward from it. For each pipe, the dimension and system
 * come from its layer path and are looked up in the database. A pipeLine row is inserted, and the
 * label and row ID are written onto the object. A FLOW block instance is then placed on the middle
 * segment as an arrow, with the label text beside it; the definition is built from a stored
 * component when the document lacks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.FileIO;
using Rhino.DocObjects.Tables;


namespace ObvaDex
{
    public class CmdLabelPipes : Command
    {
        static CmdLabelPipes _instance;
        public CmdLabelPipes()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdLabelPipes command.</summary>
        public static CmdLabelPipes Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidLabelPipes"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Pipe arrow scale selection
            List<string> scaleStrs = new List<string>() { "x1", "x5", "x10", "x25", "x50", "x75" };
            // The text after "x" in the chosen option is parsed as the scale factor below.
            // Example: "x25" becomes 25.0.
            int scaleIndex;
            // The loop repeats while the user changes the option, saving each pick, and any other
            // result ends it. scaleIndex is reread at the top of each pass, so after the loop it
            // holds the saved setting.
            while (true)
            {
                GetOption getOptionGo = new GetOption();
                getOptionGo.AcceptNothing(true);
                scaleIndex = Properties.Settings.Default.labelPipeScaleIndex;
                getOptionGo.SetCommandPrompt("Select arrow scale");
                getOptionGo.AddOptionList("Scale", scaleStrs, scaleIndex);
                // perform the get operation. This will prompt the user to pick an option
                // from the command line options defined above
                GetResult getResult = getOptionGo.Get();
                if (getResult == GetResult.Option)
                {
                    Properties.Settings.Default.labelPipeScaleIndex = getOptionGo.Option().CurrentListOptionIndex;
                    Properties.Settings.Default.Save();
                }
                else
                {
                    break;
                }
            }
            // -----------------------------------------------

            // Find all pipes in the document
            RhinoObject[] objPipes = doc.Objects.FindByUserString("isNPIDPipe", "true", true);

            // Get current project id
            int projId;
            pipeLine maxPipe;
            int maxIndex;
            using (pnidEntities db = new pnidEntities())
            {
                // The highest number is read once. Pipes in this run then take consecutive numbers
                // counted locally in maxIndex.
                projId = Properties.Settings.Default.projectId;

                // Get the largest pipe label index 
                maxPipe = db.pipeLine.Where(r => r.ProjectID == projId).AsEnumerable().OrderByDescending(r => Convert.ToInt32(r.Label.Split("-".ToArray())[0])).FirstOrDefault();
                maxIndex = 0;
                // This is the same parse as in labelPipe: the integer before the label's first
                // '-'. Example: "12-DN50" gives 12.
                if (maxPipe != null) maxIndex = Convert.ToInt32(maxPipe.Label.Split("-".ToArray())[0]);
            }


            foreach (RhinoObject rObj in objPipes)
            {
                // Skip pipes which already have a label
                string _label = rObj.Attributes.GetUserString("NPIDLabel");
                // Pipes that already have a label, including those finished by npidDrawPipe, get
                // no new number, arrow or text.
                if (_label != null) continue;

                // Increase max label id
                maxIndex++;

                // New label is staring from
                int labelId = maxIndex;
                // The number was taken before the dimension and system checks, so a pipe skipped
                // below leaves its number unused.
                var label = labelId.ToString();

                string dimFullPath = doc.Layers.FindIndex(rObj.Attributes.LayerIndex).FullPath;
                // Splitting on ':' leaves empty entries between the colons. Example:
                // "Proj::Water::DN50" gives ["Proj", "", "Water", "", "DN50"], so the last entry
                // is the leaf layer name and index 2 is the second path level.
                string[] dimPathArr = dimFullPath.Split("::".ToArray());
                int pathCount = dimPathArr.Count();
                string dimStr = dimPathArr[pathCount - 1];
                pidDimension firstDim;
                using (pnidEntities db = new pnidEntities())
                {
                    // The dimension is the layer name's part before "-", as the pipe commands
                    // name it, so "DN15" is not taken for "DN150-SS".
                    string dimName = csMethods.getDimensionFromLayer(dimStr);
                    firstDim = db.pidDimension.FirstOrDefault(r => r.Name == dimName);
                }

                // A dimension missing from the library skips the pipe with a log entry. The pipe
                // stays unlabeled and is tried again on a later run.
                if (firstDim == null)
                {
                    csLogger.log("Failed to find dimension for '" + dimStr + "'");
                    continue;
                }
                int defaultDimID = firstDim.ID;

                // A layer path too short for a system level, or a system not in the library,
                // skips the pipe as a dimension not found does.
                string sysStr = pathCount > 2 ? dimPathArr[2] : "";
                pidSystem firstSys;
                using (pnidEntities db = new pnidEntities())
                {
                    firstSys = (from r in db.pidSystem where r.Name == sysStr select r).FirstOrDefault();
                }
                if (firstSys == null)
                {
                    csLogger.log("Failed to find system for '" + sysStr + "'");
                    continue;
                }
                int defaultSysID = firstSys.ID;
                // Label pipe name
                label = labelId.ToString() + "-" + dimStr;

                // Add attribute to rhino object
                rObj.Attributes.SetUserString("NPIDLabel", label);

                // Insert label to database
                pipeLine newPipe;
                // Each database step opens its own context. newPipe.ID is filled by SaveChanges
                // and is still readable after the context is disposed.
                int newPipeID;
                using (pnidEntities db = new pnidEntities())
                {
                    newPipe = db.pipeLine.Add(new pipeLine { Label = label, SystemID = defaultSysID, ProjectID = projId, DimensionID = defaultDimID });
                    db.SaveChanges();
                }

                newPipeID = newPipe.ID;
                rObj.Attributes.SetUserString("isNPIDPipe", "true");
                rObj.Attributes.SetUserString("NPIDPipeID", newPipeID.ToString());
                rObj.CommitChanges();

                // Get all segments from pipe and settle label only to the middle segment
                PolylineCurve pCurve = rObj.Geometry as PolylineCurve;
                PolyCurve polyCurve = rObj.Geometry as PolyCurve;
                Curve curve = rObj.Geometry as Curve;
                PolylineCurve pCurvePoly = curve.ToPolyline(0, 0, 0, 0, 0, 0, 0, 0, true);

                Polyline pline;
                if (pCurve != null)
                {
                    pline = pCurve.ToPolyline().Duplicate();
                }
                else if (polyCurve != null)
                {
                    List<Point3d> newPts = new List<Point3d>();

                    for (int i = 0; i < polyCurve.SegmentCount; i++)
                    {
                        Curve seg = polyCurve.SegmentCurve(i);

                        if (!newPts.Contains(seg.PointAtStart))
                            newPts.Add(seg.PointAtStart);
                        if (!newPts.Contains(seg.PointAtEnd))
                            newPts.Add(seg.PointAtEnd);
                    }

                    pline = (new Polyline(newPts));
                }
                else if (pCurvePoly != null)
                {
                    pline = pCurvePoly.ToPolyline().Duplicate();
                }
                else if (curve != null)
                {
                    pline = new Polyline(new Point3d[] { curve.PointAtStart, curve.PointAtEnd });
                }


                // The arrow goes on a single segment. Polyline curves and polycurves are split
                // into segments, and any other curve is used whole, as is a curve whose split
                // yields nothing.
                Curve[] curves = null;
                //Break to segments, only the middle one is taken into account
                if (pCurve != null)
                    curves = pCurve.DuplicateSegments();
                else if (polyCurve != null)
                    curves = polyCurve.DuplicateSegments();
                if (curves == null)
                {
                    curves = new Curve[] { curve };
                }
                if (curves.Count() == 0) // If there is no segments we still label the curve
                {
                    curves = new Curve[] { curve };
                }

                // midIndex is half the segment count rounded down. Example: 5 segments give index
                // 2, the middle one; 4 give index 2, the third; 1 gives 0.
                int midIndex = Convert.ToInt32(Math.Floor((double)curves.Count() / 2));
                Curve midSeg = curves[midIndex];
                // The arrow and the text are anchored at the midpoint, by length, of that segment.
                Point3d centerPt = midSeg.PointAtNormalizedLength(0.5);

                // Create and tranform flow instance
                Rhino.DocObjects.InstanceDefinition instDef = doc.InstanceDefinitions.Find("FLOW");
                // When the document has no FLOW definition, one is built from the component row
                // with the ID below. Its Data deserializes to geometry and attributes, which
                // become the definition's objects with the base point at the origin.
                int defIndex = -1;
                if (instDef != null) defIndex = instDef.Index;
                if (defIndex == -1)
                {
                    // Add new definition
                    Component comp;
                    using (pnidEntities db = new pnidEntities())
                    {
                        comp = db.Component.Where(r => r.ID == 524).FirstOrDefault();
                    }

                    (GeometryBase[], ObjectAttributes[], Rhino.Geometry.Point3d)? value = csMethods.DeserializeFromBytes(comp.Data) as (GeometryBase[], ObjectAttributes[], Rhino.Geometry.Point3d)?;
                    BoundingBox objBb = value.Value.Item1[0].GetBoundingBox(true);
                    foreach (GeometryBase g in value.Value.Item1)
                        objBb.Union(g.GetBoundingBox(true));
                    Point3d bbCtr = objBb.Center;
                    defIndex = doc.InstanceDefinitions.Add(comp.Name, "", Point3d.Origin, value.Value.Item1, value.Value.Item2);
                }

                // Orient the arrow along line
                Vector3d dir = midSeg.PointAtEnd - midSeg.PointAtStart;
                // The arrow plane's X axis runs along the segment, and its Y axis is that
                // direction turned 90 degrees about world Z. PlaneToPlane thus turns the block's X
                // axis to follow the pipe.
                Vector3d yDir = new Vector3d(dir);
                yDir.Rotate(RhinoMath.ToRadians(90), Vector3d.ZAxis);
                Plane targetPlane = new Plane(centerPt, dir, yDir);
                var objectGuid = doc.Objects.AddInstanceObject(defIndex, Transform.PlaneToPlane(Plane.WorldXY, targetPlane));

                // The next three transforms center the arrow on centerPt at the chosen scale. They
                // move its bounding-box center to the origin, scale about the origin (x10 gives
                // factor 10), then move it to centerPt.
                Point3d objCenter = new ObjRef(objectGuid).Object().Geometry.GetBoundingBox(true).Center;
                doc.Objects.Transform(objectGuid, Transform.Translation(Point3d.Origin - objCenter), true);
                doc.Objects.Transform(objectGuid, Transform.Scale(Point3d.Origin, Convert.ToDouble(scaleStrs[scaleIndex].Replace("x", ""))), true);
                doc.Objects.Transform(objectGuid, Transform.Translation(centerPt - Point3d.Origin), true);

                // Label the pipe
                Plane pipeLabelPlane = new Plane(targetPlane);
                // The label text sits 30 units to the side along the plane's unit Y axis, with
                // height 10 and middle-center justification, turned the same way as the arrow.
                pipeLabelPlane.Translate(targetPlane.YAxis * 30);
                doc.Objects.AddText(label, pipeLabelPlane, 10, "Arial", false, false, Rhino.Geometry.TextJustification.MiddleCenter, new Rhino.DocObjects.ObjectAttributes());
            }

            // One redraw after all pipes shows the new arrows and labels together.
            doc.Views.Redraw();
            csLogger.log("All pipes are labeled!");
            // Return Rhino command.
            return Result.Success;
        }
    }
}
