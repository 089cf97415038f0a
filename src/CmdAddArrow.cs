/*
 * Places an arrow block on a picked curve and labels it with text taken from the curve's user
 * strings. The user first picks the curve while an option list edits values kept in Settings, then
 * picks a second point constrained to that curve. The vector from the pick point to that second
 * point orients both the arrow and the text. The block comes from the database component record
 * with ID 524 and is added to the instance table or reused by name. The instance is then rotated,
 * centred, scaled, shifted onto its leading face and moved to the second point, and the text is
 * placed beside it; both get layers from csLayerHandler using the curve's NPIDSystem string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Commands;
using Rhino;
using Rhino.Input.Custom;
using Rhino.DocObjects;
using ObvaDex.Properties;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Input;
    
namespace ObvaDex
{
    public class CmdAddArrow : Command
    {
        private static CmdAddArrow _instance;
        public CmdAddArrow()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdAddArrow command.</summary>
        public static CmdAddArrow Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidAddArrow"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {

            // PLUGIN SETTINGS IMPORT

            var textItemList = new List<string> { "Material", "PipeID" };
            // Labels for the ArrowScale option. The saved index points into this list, so its
            // order must stay fixed, and the factor is parsed from the label, e.g. "x25" becomes
            // 25.
            var txtArrowScaleBlockList = new List<string> { "x1", "x5", "x10", "x15", "x20", "x25", "x30", "x35", "x40", "x45", "x50", "x60", "x70", "x75", "x80" };

            Point3d pt=new Point3d();
            Curve ln=null;
            ObjRef objRef;
            GetResult res;
            int txtType, txtScale;
            double txtHeight, txtScaleDimension, txtSpacing;

            // Each pass builds a new GetObject from the saved settings, so the next prompt shows a
            // just-saved value; only a picked curve leaves the loop, and any other result cancels.
            while (true)
            {

                var get = new GetObject();
                txtType = Settings.Default.addArrowTypeIndex;
                txtScale = Settings.Default.addArrowScaleIndex;
                txtHeight = Settings.Default.addArrowTextHeight;
                txtScaleDimension = Settings.Default.addArrowTextScale;
                txtSpacing = Settings.Default.addArrowTextSpacing;
                get.SetCommandPrompt("Select line");
                get.GeometryFilter = ObjectType.Curve;
                get.AddOptionList("TextType", textItemList, txtType);
                get.AddOptionList("ArrowScale", txtArrowScaleBlockList, txtScale);
                get.AddOption("TextHeight", txtHeight.ToString());
                get.AddOption("TextScale", txtScaleDimension.ToString());
                get.AddOption("TextSpacing", txtSpacing.ToString());

                res = get.Get();
                if (res == GetResult.Object)
                {
                    objRef = get.Object(0);
                    pt = objRef.SelectionPoint();
                    ln = objRef.Geometry() as Curve;
                    break;
                }
                else if (res == GetResult.Option)
                {

                    // Option indices follow the order of the Add calls above, starting at 1:
                    // TextType, ArrowScale, TextHeight, TextScale, TextSpacing.
                    switch (get.OptionIndex())
                    {
                        case 1:
                            Settings.Default.addArrowTypeIndex = get.Option().CurrentListOptionIndex;
                            Settings.Default.Save();
                            break;
                        case 2:
                            Settings.Default.addArrowScaleIndex = get.Option().CurrentListOptionIndex;
                            Settings.Default.Save();
                            break;
                        case 3:
                            // The GetNumber result is not checked; whatever the variable holds
                            // after the call is saved.
                            RhinoGet.GetNumber("Enter text height", true, ref txtHeight);
                            Settings.Default.addArrowTextHeight =txtHeight;
                            Settings.Default.Save();
                            break;
                        case 4:
                            RhinoGet.GetNumber("Enter text scale", true, ref txtScaleDimension);
                            Settings.Default.addArrowTextScale = txtScaleDimension;
                            Settings.Default.Save();
                            break;
                        case 5:
                            RhinoGet.GetNumber("Enter text spacing", true, ref txtSpacing);
                            Settings.Default.addArrowTextSpacing = txtSpacing;
                            Settings.Default.Save();
                            break;
                    }
                }
                else
                    return Result.Cancel;

            }

            GetPoint gp = new GetPoint();
            gp.Constrain(ln, false);
            gp.SetCommandPrompt("Select direction point");
            res= gp.Get();

            Point3d xAxPt;
            if (res == GetResult.Point)
                xAxPt = gp.Point();
            else
                return Result.Cancel;

            // The direction vector runs from the curve's pick point to the second point, and a
            // copy turned a quarter turn about world Z gives the in-plane perpendicular used as
            // the Y axis.
            Vector3d xAxVector = xAxPt - pt;
            Vector3d yAxVector = new Vector3d(xAxVector);
            yAxVector.Rotate(Math.PI / 2, Vector3d.ZAxis);

            // From here on pt is the second point, which anchors both the arrow and the text.
            pt = new Point3d(xAxPt);
            // The plane sits at the origin, so PlaneToPlane from WorldXY only rotates the block,
            // and the move to the target comes last.
            Plane pln = new Plane(Point3d.Origin, xAxVector, yAxVector);

            using (pnidEntities Db = new pnidEntities())
            {

                // The component record with ID 524 must exist; its Data holds the serialized
                // geometry, attributes and base point.
                var comp = Db.Component.Where(r => r.ID == 524).FirstOrDefault();
                var outDef = csMethods.DeserializeFromBytes(comp.Data) as ValueTuple<GeometryBase[], ObjectAttributes[], Point3d>?;

                // Add returns -1 when the definition cannot be added, as when the name is already
                // in use; the existing definition of that name is then reused.
                var idxDef = doc.InstanceDefinitions.Add(comp.Name, "", Point3d.Origin, outDef.Value.Item1, outDef.Value.Item2);
                if (idxDef == -1) idxDef = doc.InstanceDefinitions.Find(comp.Name).Index;

                var guidInstance = doc.Objects.AddInstanceObject(idxDef, Transform.PlaneToPlane(Plane.WorldXY, pln));

                // Puts the rotated block's bounding-box centre on the origin, so the scale below,
                // taken about the origin, keeps it centred there.
                doc.Objects.Transform(guidInstance, Transform.Translation(Point3d.Origin - new ObjRef(guidInstance).Object().Geometry.GetBoundingBox(true).Center), true);
                doc.Objects.Transform(guidInstance, Transform.Scale(Point3d.Origin, Convert.ToDouble(txtArrowScaleBlockList[txtScale].Replace("x", ""))), true);

                // The bounding-box point nearest a distant point on the dominant axis is moved
                // onto the origin. For a direction along +X that is (max X, 0, 0), so the block's
                // +X face ends at the origin and the block lies behind it.
                Point3d refPt = getRefPt(xAxVector);
                Point3d closestPt = new ObjRef(guidInstance).Object().Geometry.GetBoundingBox(true).ClosestPoint(refPt);
                doc.Objects.Transform(guidInstance, Transform.Translation(new ObjRef(guidInstance).Object().Geometry.GetBoundingBox(true).Center - closestPt), true);

                // Moves the block so that leading face lands on the second point.
                doc.Objects.Transform(guidInstance, Transform.Translation(pt - Point3d.Origin), true);

                Plane planeText = new Plane(pt, xAxVector, yAxVector);
                // The plane's Y axis is unit length, so TextSpacing is a distance in model units
                // to the side of the direction line.
                planeText.Translate(pln.YAxis * txtSpacing);

                // Pipe data is read from the picked curve; one without a material code is no pipe.
                RhinoObject pipeObj = objRef.Object();
                string textCon = "";
                if (pipeObj.Attributes.GetUserString("NPIDMaterialCode") == null)
                {
                    csLogger.msgBox("PLEASE USE NPIDDRAWPIPE COMMAND TO DRAW PIPES! SELECTED PIPE IS MISSING NPID INFORMATION!");
                    return Result.Failure;
                }
                string system = pipeObj.Attributes.GetUserString("NPIDSystem");

                // CommitChanges is needed for the layer change on the attributes to take effect.
                RhinoObject inst = new ObjRef(guidInstance).Object();
                inst.Attributes.LayerIndex= Logic.Handlers.csLayerHandler.getComponentLayerIndex(system, comp.Type, comp.Name);
                inst.CommitChanges();
                // Index 0 is Material: it joins NPIDDimension and NPIDMaterialCode with a dash,
                // e.g. "100" and "PE" give "100-PE".
                if (txtType == 0)
                {
                    textCon= pipeObj.Attributes.GetUserString("NPIDDimension") + "-" + pipeObj.Attributes.GetUserString("NPIDMaterialCode");
                }
                else
                    textCon = pipeObj.Attributes.GetUserString("NPIDLabel");

                // Concatenation never yields null, so only the NPIDLabel branch reaches this
                // message; a missing dimension with code "PE" gives "-PE".
                if (textCon == null)
                {
                    csLogger.msgBox("Please label pipes first!");
                }
                else
                {
                    guidInstance = doc.Objects.AddText(textCon, planeText, txtHeight, "Arial", false, false, Rhino.Geometry.TextJustification.MiddleCenter, new ObjectAttributes());

                    RhinoObject pipeText = new ObjRef(guidInstance).Object();
                    (pipeText as TextObject).TextGeometry.DimensionScale = txtScaleDimension;
                    pipeText.Attributes.LayerIndex = Logic.Handlers.csLayerHandler.getComponentLayerIndex(system, comp.Type, "TEXT");
                    pipeText.CommitChanges();
                }
            }




            doc.Views.Redraw();

            return Result.Success;
        }

        /// <summary>
        /// Returns a distant point on the world direction (+X, -X, +Y or -Y) with the smallest
        /// angle to the vector, with ties going to the earlier one in that order. For (3, 1, 0) the
        /// angle to +X is about 18.4 degrees and to +Y about 71.6, so (999999, 0, 0) is returned.
        /// </summary>
        private Point3d getRefPt(Vector3d xAxVector)
        {
            double p0 = Vector3d.VectorAngle(xAxVector, Vector3d.XAxis);
            double p1 = Vector3d.VectorAngle(xAxVector, -Vector3d.XAxis);
            double p2 = Vector3d.VectorAngle(xAxVector, Vector3d.YAxis);
            double p3 = Vector3d.VectorAngle(xAxVector, -Vector3d.YAxis);

            double[] lst = new double[] { p0, p1, p2, p3 };
            if (lst.Min() == p0)
                return new Point3d(999999, 0, 0);
            else if (lst.Min() == p1)
                return new Point3d(-999999, 0, 0);
            else if (lst.Min() == p2)
                return new Point3d(0, 999999, 0);
            else if (lst.Min() == p3)
                return new Point3d(0, -999999, 0);
            else
                return new Point3d(0, 0, 0);
        }
    }

}
