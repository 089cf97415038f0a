/*
 * Places a block at each crossing between curves whose user string isNPIDPipe is "true". A scale
 * is first chosen from an option list whose index is kept in Settings. Every ordered pair of
 * tagged curves is intersected: a crossing inside both curves is marked JUMP, one at an end of
 * exactly one curve JOIN, and one at ends of both is skipped. Crossings within tolerance of one
 * already recorded are dropped, then each point gets a JUMP or JOIN instance, found by that name
 * or built from a database component record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry.Intersect;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.Input;

namespace ObvaDex
{
    public class CmdAddIntersectionBlocks : Command
    {
        private static CmdAddIntersectionBlocks _instance;
        public CmdAddIntersectionBlocks()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdAddIntersectionBlocks command.</summary>
        public static CmdAddIntersectionBlocks Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidAddIntersectionBlocks"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Scale labels for this command; the saved index points into this list and the factor
            // is parsed from the label, e.g. "x50" becomes 50.
            var txtScaleBlockList = new List<string> { "x1", "x5", "x10", "x25", "x50", "x75" };
            int txtScaleIndex = 0;

            while (true)
            {
                // Read on every pass so the option list starts at the index just saved.
                txtScaleIndex= Properties.Settings.Default.addIntsctnScaleIndex;

                var get = new GetOption();
                get.SetCommandPrompt("Select scale");
                // Accepting nothing (Enter) ends the loop and keeps the last saved scale; Esc
                // cancels the command.
                get.AcceptNothing(true);
                get.AddOptionList("Scale", txtScaleBlockList, txtScaleIndex);

                var res = get.Get();
                if (res == GetResult.Option)
                {
                    Properties.Settings.Default.addIntsctnScaleIndex = get.Option().CurrentListOptionIndex;
                    Properties.Settings.Default.Save();
                }
                else if (res == GetResult.Cancel)
                    return Result.Cancel;
                else
                    break;
            }

            // Duplicates are found by a distance scan over the keys, not by key equality, so two
            // crossings closer than the tolerance count as one.
            var intsctns = new Dictionary<Point3d, string>();
            // Matching is case-sensitive, so only the exact value "true" counts.
            var allPipes = doc.Objects.FindByUserString("isNPIDPipe", "true", true);
            foreach (var ln0 in allPipes)
            {
                // Each pair is visited in both orders, so every crossing is found twice; the
                // distance check below removes the repeat.
                foreach (var ln1 in allPipes)
                {
                    if (ln0.Id == ln1.Id)
                    {
                        continue;
                    }
                    var lnCurve0 = ln0.Geometry as Curve;
                    var lnCurve1 = ln1.Geometry as Curve;
                    // PointA lies on lnCurve0, and the model's absolute tolerance serves for both
                    // the crossing and overlap tests.
                    var resXinters = Intersection.CurveCurve(lnCurve0, lnCurve1, doc.ModelAbsoluteTolerance, doc.ModelAbsoluteTolerance);
                    foreach (var item in resXinters)
                    {
                        string txt = "";
                        Point3d xinterPt = item.PointA;
                        // Curves that only touch at their ends are skipped, so pipes drawn end to
                        // end get no block.
                        if ((xinterPt.DistanceTo(lnCurve0.PointAtStart) < doc.ModelAbsoluteTolerance || xinterPt.DistanceTo(lnCurve0.PointAtEnd) < doc.ModelAbsoluteTolerance)
                            && (xinterPt.DistanceTo(lnCurve1.PointAtStart) < doc.ModelAbsoluteTolerance || xinterPt.DistanceTo(lnCurve1.PointAtEnd) < doc.ModelAbsoluteTolerance))
                        {
                            continue;
                        }
                        // Example: A from (0,0,0) to (10,0,0) and B from (5,-5,0) to (5,5,0) cross
                        // at (5,0,0), 5 units from every end, so it is JUMP; if B started at
                        // (5,0,0), the point would be B's start and inside A, giving JOIN.
                        if (xinterPt.DistanceTo(lnCurve0.PointAtStart) > doc.ModelAbsoluteTolerance
                            && xinterPt.DistanceTo(lnCurve0.PointAtEnd) > doc.ModelAbsoluteTolerance
                            && xinterPt.DistanceTo(lnCurve1.PointAtStart) > doc.ModelAbsoluteTolerance
                            && xinterPt.DistanceTo(lnCurve1.PointAtEnd) > doc.ModelAbsoluteTolerance)
                        {
                            txt = "JUMP";
                        }
                        else if ((xinterPt.DistanceTo(lnCurve0.PointAtStart) > doc.ModelAbsoluteTolerance
                            && xinterPt.DistanceTo(lnCurve0.PointAtEnd) > doc.ModelAbsoluteTolerance
                            && (xinterPt.DistanceTo(lnCurve1.PointAtStart) < doc.ModelAbsoluteTolerance || xinterPt.DistanceTo(lnCurve1.PointAtEnd) < doc.ModelAbsoluteTolerance))
                            || (xinterPt.DistanceTo(lnCurve1.PointAtStart) > doc.ModelAbsoluteTolerance
                            && xinterPt.DistanceTo(lnCurve1.PointAtEnd) > doc.ModelAbsoluteTolerance
                            && (xinterPt.DistanceTo(lnCurve0.PointAtStart) < doc.ModelAbsoluteTolerance || xinterPt.DistanceTo(lnCurve0.PointAtEnd) < doc.ModelAbsoluteTolerance)))
                        {
                            txt = "JOIN";
                        }


                        bool exit = false;
                        // The first label stored for a point is kept; later hits within tolerance
                        // add nothing.
                        foreach (var x in intsctns.Keys)
                            if (x.DistanceTo(xinterPt) < doc.ModelAbsoluteTolerance) exit = true;

                        if (!exit)
                            intsctns.Add(xinterPt, txt);

                    }

                }

            }

            Point3d instancePt;
            Plane pln = Plane.WorldXY;
            using (pnidEntities Db = new pnidEntities())
            {
                foreach (var item in intsctns)
                {
                    var pt = item.Key;
                    var txt = item.Value;

                    // The definition is looked up by the label text; the database is read only
                    // when no definition of that name exists, ID 523 for JUMP and 518 otherwise.
                    if (doc.InstanceDefinitions.Find(txt) == null)
                    {
                        Component comp;
                        if (txt == "JUMP")
                            comp = Db.Component.Where(r => r.ID == 523).FirstOrDefault();
                        else
                            comp = Db.Component.Where(r => r.ID == 518).FirstOrDefault();
                        var outDef = csMethods.DeserializeFromBytes(comp.Data) as ValueTuple<GeometryBase[], ObjectAttributes[], Point3d>?;

                        // Here the stored base point Item3 becomes the definition's base point; a
                        // -1 from Add makes the definition named comp.Name be reused.
                        var idxDef = doc.InstanceDefinitions.Add(comp.Name, "", outDef.Value.Item3, outDef.Value.Item1, outDef.Value.Item2);
                        if (idxDef == -1) idxDef = doc.InstanceDefinitions.Find(comp.Name).Index;

                        Guid guidInstance;

                        // The definition is made around the stored base point, so a new or a reused
                        // definition's instance has its insertion point at the origin; it is
                        // scaled there and then moved to the crossing.
                        guidInstance = doc.Objects.AddInstanceObject(idxDef, Transform.PlaneToPlane(Plane.WorldXY, pln));
                        instancePt = (new ObjRef(guidInstance).Object() as InstanceObject).InsertionPoint;

                        doc.Objects.Transform(guidInstance, Transform.Translation(Point3d.Origin - instancePt), true);
                        // Scaling about the origin after the insertion point is moved there keeps
                        // that point fixed, so a factor of 10 enlarges the block tenfold around
                        // its base before it moves to the crossing.
                        doc.Objects.Transform(guidInstance, Transform.Scale(Point3d.Origin, Convert.ToDouble(txtScaleBlockList[txtScaleIndex].Replace("x", ""))), true);
                        doc.Objects.Transform(guidInstance, Transform.Translation(pt - Point3d.Origin), true);

                    }
                    else
                    {
                        // Same placement as above, for a definition that already exists under the
                        // label name.
                        var idxDef = doc.InstanceDefinitions.Find(txt).Index;
                        var guidInstance = doc.Objects.AddInstanceObject(idxDef, Transform.PlaneToPlane(Plane.WorldXY, pln));
                        instancePt = (new ObjRef(guidInstance).Object() as InstanceObject).InsertionPoint;

                        doc.Objects.Transform(guidInstance, Transform.Translation(Point3d.Origin - instancePt), true);
                        doc.Objects.Transform(guidInstance, Transform.Scale(Point3d.Origin, Convert.ToDouble(txtScaleBlockList[txtScaleIndex].Replace("x", ""))), true);
                        doc.Objects.Transform(guidInstance, Transform.Translation(pt - Point3d.Origin), true);
                    }
                }
            }
            doc.Views.Redraw();
            return Result.Success;
        }
    }

}
