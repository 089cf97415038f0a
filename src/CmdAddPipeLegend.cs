/*
 * Draws a legend table at the world origin that grows downward: a header row, then one row per
 * layer whose full path contains "NPID" and has exactly two levels. Each row adds border lines and
 * two cells, a sample line on that layer (or the header text) and the layer name, and every object
 * is grouped at the end. addText passes the created id back through the static globalTextGuid,
 * which AddTableRow must read right after each call.
 */
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Input;
using Rhino.Commands;
using Rhino.UI;
using System.Linq;
using Rhino.DocObjects;
using ObvaDex.Logic.Handlers;

namespace ObvaDex
{
    public class CmdAddPipeLegend : Command
    {
        private static CmdAddPipeLegend _instance;
        public CmdAddPipeLegend()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdAddPipeLegend command.</summary>
        public static CmdAddPipeLegend Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidAddPipeLegend"; }
        }

        /// <summary>
        /// Written by every addText call and read straight after it; it holds only the latest
        /// object.
        /// </summary>
        internal static Guid globalTextGuid;

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {

            // E.g. "NPID::Water" splits into two parts and is kept, while "NPID::Water::Hot" has
            // three and is dropped.
            Layer[] layers = doc.Layers
                .Where(r => r.FullPath.Contains("NPID"))
                .Where(r => r.FullPath.Split(new string[] { "::" }, System.StringSplitOptions.RemoveEmptyEntries).Length == 2)
                .ToArray();

            addLineList(doc, layers.Select(r=>r.LayerIndex).ToArray());
            doc.Views.Redraw();


            return Result.Success;
        }

        /// <summary>
        /// this method generates legend table for all pipelayers in DB
        /// </summary>
        /// <param name="doc"></param>
        private void addLineList(RhinoDoc doc, int[] layerIndexes)
        {
            // Row tops start at y = 0, and each AddTableRow returns the next top, 45 units lower.
            int yOffset = 0;
            int xOffset = 0;
            List<Guid> tableGuids = new List<Guid>();
            var tp0 = AddTableRow("LINE", "NAME", yOffset, tableGuids, xOffset,30,false);
            yOffset = tp0.Item1;
            tableGuids = tp0.Item2;
            foreach (var layerIndex in layerIndexes)
            {
                // Layer rows pass the layer index as text with addLine set, so the first cell gets
                // a sample line on that layer.
                var tp1 = AddTableRow(layerIndex.ToString(), doc.Layers[layerIndex].Name, yOffset, tableGuids, xOffset,20,true);
                yOffset = tp1.Item1;
                tableGuids = tp1.Item2;
            }
            doc.Groups.Add(tableGuids);
        }

        /// <summary>
        /// row adding methodm return next yOffset based on away placement of lines and texts
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <param name="yOffset"></param>
        /// <param name="tableGuids"></param>
        /// <param name="xOffset"></param>
        /// <returns></returns>
        private (int, List<Guid>) AddTableRow(string s1, string s2, int yOffset,List<Guid> tableGuids,int _xOffset, int textHeight,bool addLine)
        {
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            int padding = 10;
            // A row is 45 high and 7 cells of 100 wide, 700 in all, with a divider after 2 cells
            // at x = 200; a row at yOffset 0 spans y 0 to -45.
            int cellHeight = 45;
            int cellWidth = 100;
            int colCntNoLineData = 2;
            int colCntNoLine = 5;
            int colCnt = colCntNoLineData + colCntNoLine;

            var h0 = new Line(new Point3d(_xOffset, yOffset, 0), new Point3d(_xOffset + (colCnt * (cellWidth)), yOffset, 0));
            tableGuids.Add(doc.Objects.AddLine(h0));

            var h1 = new Line(new Point3d(_xOffset, yOffset - (cellHeight), 0), new Point3d(_xOffset + (colCnt * (cellWidth)), yOffset - (cellHeight), 0));
            tableGuids.Add(doc.Objects.AddLine(h1));

            var v0 = new Line(new Point3d(_xOffset, yOffset, 0), new Point3d(_xOffset, yOffset - (cellHeight), 0));
            tableGuids.Add(doc.Objects.AddLine(v0));

            var v1 = new Line(new Point3d(_xOffset + (cellWidth * colCntNoLineData), yOffset, 0), new Point3d(_xOffset + (cellWidth * colCntNoLineData), yOffset - (cellHeight), 0));
            tableGuids.Add(doc.Objects.AddLine(v1));

            var v2 = new Line(new Point3d(_xOffset + (cellWidth * (colCntNoLineData + colCntNoLine)), yOffset, 0), new Point3d(_xOffset + (cellWidth * (colCntNoLineData + colCntNoLine)), yOffset - (cellHeight), 0));
            tableGuids.Add(doc.Objects.AddLine(v2));

            // h1 is the row's bottom line, so each cell starts from its bottom-left corner: x = 0
            // for the first cell and x = 200 for the second.
            addText(s1, h1, v0, textHeight, padding, addLine);
            tableGuids.Add(globalTextGuid);
            addText(s2, h1, v1, textHeight, padding, false);
            tableGuids.Add(globalTextGuid);

            return (yOffset - (cellHeight), tableGuids);

        }
        internal static TextEntity addText(string text, Line h1, Line v1, int textHeight, int padding,bool addLine=false)
        {
            double a, b;
            // The parameter on h1 where the vertical meets it gives the bottom-left corner, and
            // text starts 10 units right of it and 10 units up.
            Intersection.LineLine(h1, v1, out a, out b);
            Point3d pt = h1.PointAt(a);
            pt.X = pt.X + padding;
            pt.Y = pt.Y + padding;



            // The verticals run top to bottom, so negating v1's direction points the text's Y axis
            // up.
            Plane pln = new Plane(pt, h1.Direction, -v1.Direction);

            if (text == "") text = "-";
            if (text == null) text = "-";

            Guid textGuid;
            var doc = RhinoDoc.ActiveDoc;

            if (addLine)
            {
                pt = h1.PointAt(a);
                // The sample line runs from 20 to 180 units right of the corner at 20 units up;
                // text must hold a layer index here.
                var line = new Line(new Point3d(pt.X + 2*padding, pt.Y + 2*padding, 0), new Point3d(pt.X +18*padding, pt.Y + 2 * padding, 0));
                textGuid = doc.Objects.AddLine(line, new ObjectAttributes { LayerIndex = Convert.ToInt32(text) });
            }
            else
            {
                textGuid = RhinoDoc.ActiveDoc.Objects.AddText(text, pln, textHeight, "Arial", false, false, Rhino.Geometry.TextJustification.BottomLeft);
            }
            globalTextGuid = textGuid;
            var ent0 = RhinoDoc.ActiveDoc.Objects.FindId(textGuid);
            // For a sample line the cast gives null; AddTableRow ignores the return value.
            return ent0.Geometry as TextEntity;

        }


    }


}
