/*
 * Draws a legend table in the active document that lists the block definitions used by block
 * instances carrying an "NPIDScale" user string. RunCommand first runs a command-line loop that
 * lets the user edit eight layout settings, saving each change to Settings.Default. It then passes
 * the distinct definition names to addSymbolList, which writes a header row and then one row per
 * name through AddTableRow. AddTableRow draws a row's cell borders and calls addText once per
 * column. addText places either a text entity or a centred, scaled block icon and reports the new
 * object's id through the static globalTextGuid, which AddTableRow reads right after each call.
 * All created objects are collected and grouped as one table.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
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
using Rhino.FileIO;
using ObvaDex.Properties;
using Rhino.DocObjects.Custom;

namespace ObvaDex
{
    public class CmdAddSymbolList : Command
    {
        static CmdAddSymbolList _instance;
        /// <summary>
        /// Id of the object most recently created by addText. AddTableRow reads it right after each
        /// addText call to add that object to the table group, so each call and its read must stay
        /// paired.
        /// </summary>
        internal static Guid globalTextGuid;
        public CmdAddSymbolList()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdAddSymbolList command.</summary>
        public static CmdAddSymbolList Instance => _instance;

        public override string EnglishName
        {
            get { return "npidAddSymbolList"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // An instance qualifies whenever the NPIDScale user string exists, whatever its value.
            var items = doc.Objects.FindByObjectType(ObjectType.InstanceReference).Where(r => r.Attributes.GetUserString("NPIDScale") != null);
            var comps = items.ToArray();

            int vertUnitLength;
            int horUnitLength;
            double headerTextHeight;
            double rowTextHeight;
            double headerTextScale;
            double rowTextScale;
            int textPadding;
            double iconScale;
            // Each pass rereads the settings so the option labels show the values saved on the
            // previous pass. Any result other than picking an option, such as Enter or Escape,
            // leaves the loop and the table is drawn with the current values.
            while (true)
            {
                vertUnitLength = Settings.Default.symbolListVerticalUnitLength;
                horUnitLength = Settings.Default.symbolListHorizontalUnitLength;
                headerTextHeight = Settings.Default.symbolListHeaderTextHeight;
                rowTextHeight = Settings.Default.symbolListRowTextHeight;
                headerTextScale = Settings.Default.symbolListHeaderTextScale;
                rowTextScale = Settings.Default.symbolListRowTextScale;
                textPadding = Settings.Default.symbolListTextPadding;
                iconScale = Settings.Default.symbolListIconScale;

                var go = new GetOption();
                go.SetCommandPrompt("Table Customization");
                go.AddOption("VerticalUnitLength", vertUnitLength.ToString());
                go.AddOption("HorizontalUnitLength", horUnitLength.ToString());
                go.AddOption("HeaderTextHeight", headerTextHeight.ToString());
                go.AddOption("HeaderTextScale", headerTextScale.ToString());
                go.AddOption("RowTextHeight", rowTextHeight.ToString());
                go.AddOption("RowTextScale", rowTextScale.ToString());
                go.AddOption("TextPadding", textPadding.ToString());
                go.AddOption("IconScale", iconScale.ToString());

                var result = go.Get();
                if (result == GetResult.Option)
                {
                    // OptionIndex counts from 1 in AddOption order, so case 1 is
                    // VerticalUnitLength and case 8 is IconScale. Adding or reordering options
                    // means renumbering these cases. The RhinoGet results are not checked, so each
                    // variable is saved with whatever value it holds after the prompt.
                    switch (go.OptionIndex())
                    {
                        case 1:
                            RhinoGet.GetInteger("Enter vertical unit length", true, ref vertUnitLength);
                            Settings.Default.symbolListVerticalUnitLength = vertUnitLength;
                            break;
                        case 2:
                            RhinoGet.GetInteger("Enter horizontal unit length", true, ref horUnitLength);
                            Settings.Default.symbolListHorizontalUnitLength = horUnitLength;
                            break;
                        case 3:
                            RhinoGet.GetNumber("Enter header text height", true, ref headerTextHeight);
                            Settings.Default.symbolListHeaderTextHeight = headerTextHeight;
                            break;
                        case 4:
                            RhinoGet.GetNumber("Enter header text scale", true, ref headerTextScale);
                            Settings.Default.symbolListHeaderTextScale = headerTextScale;
                            break;
                        case 5:
                            RhinoGet.GetNumber("Enter row text height", true, ref rowTextHeight);
                            Settings.Default.symbolListRowTextHeight = rowTextHeight;
                            break;
                        case 6:
                            RhinoGet.GetNumber("Enter row text scale", true, ref rowTextScale);
                            Settings.Default.symbolListRowTextScale = rowTextScale;
                            break;
                        case 7:
                            RhinoGet.GetInteger("Enter text padding", true, ref textPadding);
                            Settings.Default.symbolListTextPadding = textPadding;
                            break;
                        case 8:
                            RhinoGet.GetNumber("Enter icon scale", true, ref iconScale);
                            Settings.Default.symbolListIconScale = iconScale;
                            break;
                    }
                    // Saving after every edit keeps the values across sessions and for the next
                    // pass of the loop.
                    Settings.Default.Save();
                }
                else
                {
                    break;
                }
            }

            // Names are deduplicated in order of first appearance, so each symbol gets one row.
            // For example, three "Valve" instances and one "Pump" give two rows. If no instance
            // qualifies, only the header row is drawn.
            addSymbolList(doc, comps.Select(r => (r as InstanceObject).InstanceDefinition.Name).Distinct().ToArray(), vertUnitLength, horUnitLength, headerTextHeight, headerTextScale, rowTextHeight, rowTextScale, textPadding, iconScale);
            doc.Views.Redraw();

            return Rhino.Commands.Result.Success;
        }
        /// <summary>
        /// The table's top edge lies on y = 0 at x = 0, and each row moves down by verU. The header
        /// uses the header text sizes and no icon. Each data row puts the definition name in both
        /// columns and asks for an icon in the symbol column.
        /// </summary>
        void addSymbolList(RhinoDoc doc, string[] compNames, int verU, int horU, double headerTextHeight, double headerTextScale, double rowTextHeight, double rowTextScale, int textPadding, double iconScale)
        {
            int yOffset = 0;
            int _xOffset = 0;
            List<Guid> tableGuids = new List<Guid>();

            (yOffset, tableGuids) = AddTableRow("SYMBOL", "NAME", yOffset, tableGuids, _xOffset, headerTextHeight, headerTextScale, false, verU, horU, textPadding, iconScale);

            foreach (string node in compNames)
            {
                (yOffset, tableGuids) = AddTableRow(node, node, yOffset, tableGuids, _xOffset, rowTextHeight, rowTextScale, true, verU, horU, textPadding, iconScale);
            }

            // Grouping every line, text and icon lets the table be moved or deleted as one object.
            doc.Groups.Add(tableGuids);
        }
        /// <summary>
        /// Returns the next row's top y together with the same list, now holding the five border
        /// lines and two cell objects. Columns are symbolUL = 2 and nameUL = 11 units of horU. With
        /// horU = 10, verU = 8 and yOffset = 0, the borders run from x = 0 to 130, the dividers sit
        /// at x = 0, 20 and 130, the bottom line is at y = -8, and -8 is returned. Each row draws
        /// both its top and bottom lines, so a shared boundary is drawn by both rows.
        /// </summary>
        ValueTuple<int, List<Guid>> AddTableRow(string s1, string s2, int yOffset, List<Guid> tableGuids, int _xOffset, double textHeight, double textScale, bool addIcon, int verU, int horU, int textPadding, double iconScale)
        {
            var doc = RhinoDoc.ActiveDoc;
            int symbolUL = 2;
            int nameUL = 11;
            int lineLen = symbolUL + nameUL;

            var h1 = new Line(new Point3d(_xOffset, yOffset, 0), new Point3d(_xOffset + lineLen * horU, yOffset, 0));
            tableGuids.Add(doc.Objects.AddLine(h1));
            var h2 = new Line(new Point3d(_xOffset, yOffset - verU, 0), new Point3d(_xOffset + lineLen * horU, yOffset - verU, 0));
            tableGuids.Add(doc.Objects.AddLine(h2));
            var v1 = new Line(new Point3d(_xOffset, yOffset, 0), new Point3d(_xOffset, yOffset - verU, 0));
            tableGuids.Add(doc.Objects.AddLine(v1));
            var v2 = new Line(new Point3d(_xOffset + horU * symbolUL, yOffset, 0), new Point3d(_xOffset + horU * symbolUL, yOffset - verU, 0));
            tableGuids.Add(doc.Objects.AddLine(v2));
            var v3 = new Line(new Point3d(_xOffset + horU * (symbolUL + nameUL), yOffset, 0), new Point3d(_xOffset + horU * (symbolUL + nameUL), yOffset - verU, 0));
            tableGuids.Add(doc.Objects.AddLine(v3));

            // Each cell is anchored where the row's bottom line h2 meets the cell's left divider:
            // v1 for the symbol column, v2 for the name column. Only the symbol column can get an
            // icon.
            addText(s1, h2, v1, textHeight, textScale, textPadding, addIcon, iconScale);
            tableGuids.Add(globalTextGuid);
            addText(s2, h2, v2, textHeight, textScale, textPadding, false, iconScale);
            tableGuids.Add(globalTextGuid);

            return (yOffset - verU, tableGuids);
        }
        /// <summary>
        /// Finds where h1 and v1 cross and offsets that point by padding in +X and +Y. It builds a
        /// plane whose x axis follows h1 and whose y axis is v1 reversed; since v1 runs top to
        /// bottom, that y axis points up. The intersection's success flag is not checked, and only
        /// h1's parameter is used.
        /// </summary>
        internal static TextEntity addText(string text, Line h1, Line v1, double textHeight, double textScale, int padding, bool addIcon = false, double iconScale = 0)
        {
            double v1t, h1t;
            var intersect = Rhino.Geometry.Intersect.Intersection.LineLine(h1, v1, out h1t, out v1t);
            var iPt = h1.PointAt(h1t);
            iPt.X = iPt.X + padding;
            iPt.Y = iPt.Y + padding;
            var plane = new Plane(iPt, h1.Direction, -v1.Direction);

            // Null or empty text becomes "-". In icon mode that string is also the definition name
            // looked up below.
            if (text == "") text = "-";
            if (text == null) text = "-";

            Guid id;

            RhinoDoc doc = RhinoDoc.ActiveDoc;
            
            // Icons sit further in than text, at 10 × padding right and 3 × padding up; padding 2
            // gives 20 and 6. The identity transform inserts the block at its definition
            // coordinates. The three transforms then centre its bounding box on the origin, scale
            // it about that centre and move it to the cell point. Centring must come first, or the
            // scale would also shift the icon.
            if (addIcon)
            {
                iPt = h1.PointAt(h1t);
                iPt.X = iPt.X + 10 * padding;
                iPt.Y = iPt.Y + 3 * padding;
                plane = new Plane(iPt, h1.Direction, -v1.Direction);

                var idx = doc.InstanceDefinitions.Find(text).Index;
                id = doc.Objects.AddInstanceObject(idx, Transform.PlaneToPlane(Plane.WorldXY, Plane.WorldXY));

                // translate block to world origin
                var center = new ObjRef(id).Object().Geometry.GetBoundingBox(true).Center;
                doc.Objects.Transform(id, Transform.Translation(Point3d.Origin - center), true);

                // scale block to icon scale
                doc.Objects.Transform(id, Transform.Scale(Point3d.Origin, iconScale), true);

                // translate block to the cell position
                doc.Objects.Transform(id, Transform.Translation(plane.Origin - Point3d.Origin), true);
            }
            else
            {
                // Text is bottom-left justified at the padded corner, and the dimension scale is
                // applied afterwards and committed.
                id = RhinoDoc.ActiveDoc.Objects.AddText(text, plane, textHeight, "Arial", false, false, TextJustification.BottomLeft);
                var textObj = new ObjRef(id).Object();
                (textObj as TextObject).TextGeometry.DimensionScale = textScale;
                textObj.CommitChanges();
            }
            
            // Both branches set id, so the shared colouring below applies to texts and icons
            // alike.
            globalTextGuid = id;

            // Forces black for both display and print, whatever the layer colour.
            var obj = RhinoDoc.ActiveDoc.Objects.FindId(id);
            obj.Attributes.ColorSource = Rhino.DocObjects.ObjectColorSource.ColorFromObject;
            obj.Attributes.ObjectColor = System.Drawing.Color.Black;
            obj.Attributes.PlotColorSource = Rhino.DocObjects.ObjectPlotColorSource.PlotColorFromObject;
            obj.Attributes.PlotColor = System.Drawing.Color.Black;
            obj.CommitChanges();

            // For an icon the geometry is not a TextEntity, so the result is null. The callers
            // here ignore the return value.
            return (obj.Geometry as TextEntity);
        }
    }
}
