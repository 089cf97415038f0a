/*
 * Draws a pipe as a polyline picked segment by segment and labels it in the project database.
 * RunCommand adds a placeholder point and asks for a system and dimension through the modal
 * FormSelSystem. It then loops on GetLine, chaining each segment from the previous end point. Each
 * pass replaces the placeholder's geometry with the growing polyline under the same Guid, and a
 * zero-length segment undoes the last vertex. When picking ends, a polyline of at least two points
 * keeps its pipe attributes and gets a database label from labelPipe; otherwise the placeholder is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;

namespace ObvaDex
{
    public class CmdDrawPipe : Command
    {
        static CmdDrawPipe _instance;
        public CmdDrawPipe()
        {
            _instance = this;
        }

        public static CmdDrawPipe Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidDrawPipe"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Get points user input
            List<Point3d> pointList = new List<Point3d>();

            // Creates polyline and returns Guid
            Guid polylineGuid = doc.Objects.AddPoint(Point3d.Origin);
            // The point at the origin only reserves a document object and its Guid. The loop below
            // replaces its geometry, so every later lookup goes through this one Guid.
            RhinoObject polyline = null;
            polyline = new ObjRef(polylineGuid).Object();


            // Select correct system and dimension
            FormSelSystem form = new FormSelSystem();
            form.BringToFront();
            // ShowDialog blocks until the form closes, and its choice is then read from
            // FormSelSystem's static fields.
            form.ShowDialog();
            form.Dispose();

            // A cancelled form leaves no placeholder point behind.
            if (!FormSelSystem.addClicked)
            {
                doc.Objects.Delete(polyline, true, true);
                return Rhino.Commands.Result.Cancel;
            }


            // Loop to add points
            Point3d lastPoint = Point3d.Unset;
            string dim = "";
            // Each pass asks for one segment, and any result other than Success from GetLine ends
            // drawing.
            while (true)
            {
                // Get single line
                Rhino.Input.Custom.GetLine getLine = new Rhino.Input.Custom.GetLine();
                // Zero-length lines must be accepted because a click on the current start point is
                // the undo gesture handled below.
                getLine.AcceptZeroLengthLine = true;
                // After the first segment, the start point is fixed to the last end point, so the
                // user only picks the next vertex.
                if (lastPoint != Point3d.Unset) getLine.SetFirstPoint(lastPoint);
                Line line;
                Rhino.Commands.Result res = getLine.Get(out line);

                if (res != Result.Success)
                {
                    break;
                }
                // Add fisrt point if not defined already
                if (lastPoint == Point3d.Unset)
                {
                    // The first segment supplies two vertices. Later segments supply only their
                    // end point, since their start equals the previous end.
                    pointList.Add(line.From);
                    pointList.Add(line.To);
                }
                else
                {
                    pointList.Add(line.To);
                }

                // Update new startpoint
                lastPoint = line.To;

                // Edit if user clicked the startpoint as end point -> delete both added pointst
                if (line.From.DistanceTo(line.To) < doc.ModelAbsoluteTolerance)
                {
                    // The two removals drop the point just added and the vertex before it, which
                    // undoes one segment. Example: with vertices A, B, C, a click on C adds C',
                    // then C' and C are removed, leaving A, B; the next segment starts at B.
                    pointList.RemoveAt(pointList.Count - 1);
                    pointList.RemoveAt(pointList.Count - 1);
                    // Undoing the first segment empties the list: the next line starts anew.
                    lastPoint = pointList.Count > 0 ? pointList.Last() : Point3d.Unset;
                }

                // Finally add or update polyline
                polyline = new ObjRef(polylineGuid).Object();
                // Replace swaps the object's geometry for the current polyline while keeping its
                // Guid, so the placeholder point becomes the pipe itself.
                if (polylineGuid == Guid.Empty)
                    polylineGuid = doc.Objects.AddPolyline(pointList);
                else
                    doc.Objects.Replace(polylineGuid, new Polyline(pointList));

                // Set pipe attributes
                polyline = new ObjRef(polylineGuid).Object();
                // Once there are two vertices, the attributes are rewritten on every pass, so the
                // object carries the layer and selection values. With fewer points they are not
                // touched.
                if (pointList.Count >= 2)
                {
                    RhinoObject pipeObj = doc.Objects.FindId(polylineGuid);
                    pipeObj.Attributes.PlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject;
                    // Plot weight is set on the object itself rather than taken from its layer.
                    pipeObj.Attributes.PlotWeight = 0.30;
                    pipeObj.Attributes.LayerIndex = FormSelSystem.layerIndex;
                    pipeObj.Attributes.ColorSource = ObjectColorSource.ColorFromLayer;
                    pipeObj.Attributes.SetUserString("isNPIDPipe", "true");
                    // This uses the same leaf-name rule as npidDefineLine. Example:
                    // "Proj::Water::DN50" gives "DN50" before getDimensionFromLayer, and the value
                    // from the last pass goes into the label.
                    dim = csMethods.getDimensionFromLayer(doc.Layers.FindIndex(FormSelSystem.layerIndex).FullPath.Split("::".ToArray()).Last());
                    pipeObj.Attributes.SetUserString("NPIDDimension", dim);
                    pipeObj.Attributes.SetUserString("NPIDDimID", FormSelSystem.selDimID.ToString());
                    pipeObj.Attributes.SetUserString("NPIDSystemID", FormSelSystem.selSysID.ToString());
                    pipeObj.Attributes.SetUserString("NPIDMaterial", FormSelSystem.selMaterial);
                    pipeObj.Attributes.SetUserString("NPIDMaterialCode", FormSelSystem.selMaterialCode);
                    pipeObj.Attributes.SetUserString("NPIDSysCode", FormSelSystem.selSystemCode);
                    pipeObj.Attributes.SetUserString("NPIDSystem", FormSelSystem.selSystem);
                    pipeObj.CommitChanges();
                }
            }

            // Final label; with fewer than two points no pipe is left, nor the placeholder.
            if (pointList.Count >= 2)
                labelPipe(dim, polyline);
            else
                doc.Objects.Delete(polyline, true, true);

            // Return Rhino command.
            return Result.Success;
        }


        //=========================================================================================
        // All-hands functions
        //=========================================================================================
        private void labelPipe(string dim, RhinoObject pipeObj)
        {
            // Gives the finished pipe the next numeric label of the current project and stores it
            // as a pipeLine row. The label and the new row ID are then written back onto the
            // object.
            using (pnidEntities db = new pnidEntities())
            {
                // Get current project id
                int projId = Properties.Settings.Default.projectId;
                // A projectId of -1 means no project is selected. The pipe then stays drawn but
                // unlabeled.
                if (projId == -1)//something wrong
                {
                    csLogger.log("Failed to save pipe to the database! Please select a project.");
                    return;
                }

                // Get the largest index 
                pipeLine maxPipe = db.pipeLine.Where(r => r.ProjectID == projId).AsEnumerable().OrderByDescending(r => Convert.ToInt32(r.Label.Split("-".ToArray())[0])).FirstOrDefault();
                // The query above sorts in memory after AsEnumerable because each label's prefix
                // before the first '-' is parsed with Convert.ToInt32. Every project label must
                // start with an integer. Numeric sorting puts "12-DN50" above "9-DN80".
                int maxIndex = 0;
                if (maxPipe != null) maxIndex = Convert.ToInt32(maxPipe.Label.Split("-".ToArray())[0]);

                // New label is staring from
                var label = (maxIndex + 1).ToString() + "-" + dim;

                // Insert label to database; the pipe carries its label and row ID, so
                // npidLabelPipes does not label it again.
                var newPipe = db.pipeLine.Add(new pipeLine { Label = label, SystemID = FormSelSystem.selSysID, ProjectID = projId, DimensionID = FormSelSystem.selDimID, MaterialID = FormSelSystem.selMaterialID });
                // SaveChanges inserts the row and fills newPipe.ID, which is read on the next
                // lines. Example: a highest label "12-DN50" with dim "DN25" gives "13-DN25".
                db.SaveChanges();
                pipeObj.Attributes.SetUserString("NPIDLabel", label);
                pipeObj.Attributes.SetUserString("NPIDPipeID", newPipe.ID.ToString());
                pipeObj.CommitChanges();
                csLogger.log("Pipe labeled successfully");
            }
        }
    }
}
