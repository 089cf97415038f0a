/*
 * Shows a bill of materials built from a dictionary of component records in a grid, and can copy
 * that grid to the clipboard or draw it into the active Rhino document as a table of lines and
 * text. The constructor stores the dictionary in a static field that both the grid loader and the
 * static drawing code read, so the most recently constructed form decides what a later
 * AddBOMTableToDoc call draws. Both the grid and the drawn table take records in four passes by
 * compID prefix, E, V, F, then H, each ordered by dictionary key and then dim. AddBOMTableToDoc
 * calls AddTableRow once per row, and AddTableRow calls addText once per cell, reading the id that
 * addText leaves in globalTextGuid. The finished table objects are tagged with user strings and
 * put into one group.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using static ObvaDex.CmdCreateBOM;

namespace ObvaDex
{
    public partial class FormCreateBOM : Form
    {
        #region Private Variables

        /// <summary>
        /// Component records keyed by string. The field is static, so each new form overwrites it,
        /// and the static drawing methods read it without a form instance.
        /// </summary>
        internal static Dictionary<string, CmdCreateBOM.componentInfo> compInfos;
        /// <summary>
        /// X distances from the table's left edge to the right border of each of the nine columns;
        /// col9X is also the full table width. AddTableRow uses them only when all nine are
        /// non-zero, otherwise it falls back to fixed unit widths. This class only reads them.
        /// </summary>
        internal static double col1X = 0;
        internal static double col2X = 0;
        internal static double col3X = 0;
        internal static double col4X = 0;
        internal static double col5X = 0;
        internal static double col6X = 0;
        internal static double col7X = 0;
        internal static double col8X = 0;
        internal static double col9X = 0;

        /// <summary>
        /// Id of the text object most recently added by addText. AddTableRow reads it right after
        /// each addText call to tag and collect that cell, so no other text may be added between
        /// the two. It starts as Guid.Empty.
        /// </summary>
        internal static Guid globalTextGuid = new Guid();

        /// <summary>
        /// Per-header DimensionScale overrides. addText applies one when a cell's text exactly
        /// equals the matching header word and the value is non-zero; zero means use the scale
        /// passed in. A data cell whose text is one of these words gets the same override.
        /// </summary>
        internal static double headerIDScale = 0;
        internal static double headerDESCRIPTIONScale = 0;
        internal static double headerQTYScale = 0;
        internal static double headerDIMENSIONScale = 0;
        internal static double headerCONNECTIONScale = 0;
        internal static double headerMATERIALScale = 0;
        internal static double headerBRANDScale = 0;
        internal static double headerMODELScale = 0;
        internal static double headerNOTESScale = 0;
        #endregion

        #region Constructor

        /// <summary>
        /// The grid is filled later in Load from the static dictionary, so the dictionary must be
        /// set here before the form is shown.
        /// </summary>
        public FormCreateBOM(Dictionary<string, CmdCreateBOM.componentInfo> _compInfos)
        {
            // Load the form
            InitializeComponent();
            this.Icon = ObvaDex.Properties.Resources.ico_PID;

            // Store the compInfos data
            compInfos = _compInfos;
        }

        #endregion

        #region Private functions


        /// <summary>
        /// Fills the grid in four passes, one per compID prefix in the order E, V, F, H; within a
        /// prefix, records sort by dictionary key and then by dim. Records whose compID starts with
        /// any other letter are not shown. For example, records keyed and identified as V1, E2, H1
        /// and E1 are listed as E1, E2, V1, H1.
        /// </summary>
        private void FormCreateBOM_Load(object sender, EventArgs e)
        {
            // The label shows the project name saved in settings.
            lblProjectName.Text = ObvaDex.Properties.Settings.Default.projectName;

            // Add all components to the DataGridView, sort on type then Index then on component dimension (small -> big)
            // Maintain the default row once for cloning purpose. 
            foreach (KeyValuePair<string, CmdCreateBOM.componentInfo> kp in compInfos.Where(r => r.Value.compID.StartsWith("E")).OrderBy(r => r.Key).ThenBy(r => r.Value.dim).ToList())
            {
                // use not the direct row as it is the maintenance row. Clone it.
                DataGridViewRow row = (DataGridViewRow)this.dgv.Rows[0].Clone();
                // Cell indexes 0 to 8 follow the designer's column order: ID, DESCRIPTION, QTY,
                // DIMENSION, CONNECTION, MATERIAL, BRAND, MODEL, NOTES. Rows[0] must exist when
                // Load runs; on a fresh grid it is the blank row users type into.
                row.Cells[0].Value = kp.Value.compID;
                row.Cells[1].Value = kp.Value.name;
                row.Cells[2].Value = kp.Value.count;
                row.Cells[3].Value = kp.Value.dim;
                row.Cells[4].Value = kp.Value.connType;
                row.Cells[5].Value = kp.Value.material;
                row.Cells[6].Value = kp.Value.brand;
                row.Cells[7].Value = kp.Value.model;
                row.Cells[8].Value = kp.Value.notes;
                dgv.Rows.Add(row);
            }

            // Same fill for V records, placed after all E rows.
            foreach (KeyValuePair<string, CmdCreateBOM.componentInfo> kp in compInfos.Where(r => r.Value.compID.StartsWith("V")).OrderBy(r => r.Key).ThenBy(r => r.Value.dim).ToList())
            {
                // use not the direct row as it is the maintenance row. Clone it.
                DataGridViewRow row = (DataGridViewRow)this.dgv.Rows[0].Clone();
                row.Cells[0].Value = kp.Value.compID;
                row.Cells[1].Value = kp.Value.name;
                row.Cells[2].Value = kp.Value.count;
                row.Cells[3].Value = kp.Value.dim;
                row.Cells[4].Value = kp.Value.connType;
                row.Cells[5].Value = kp.Value.material;
                row.Cells[6].Value = kp.Value.brand;
                row.Cells[7].Value = kp.Value.model;
                row.Cells[8].Value = kp.Value.notes;
                dgv.Rows.Add(row);
            }

            // Same fill for F records, placed after all V rows.
            foreach (KeyValuePair<string, CmdCreateBOM.componentInfo> kp in compInfos.Where(r => r.Value.compID.StartsWith("F")).OrderBy(r => r.Key).ThenBy(r => r.Value.dim).ToList())
            {
                // use not the direct row as it is the maintenance row. Clone it.
                DataGridViewRow row = (DataGridViewRow)this.dgv.Rows[0].Clone();
                row.Cells[0].Value = kp.Value.compID;
                row.Cells[1].Value = kp.Value.name;
                row.Cells[2].Value = kp.Value.count;
                row.Cells[3].Value = kp.Value.dim;
                row.Cells[4].Value = kp.Value.connType;
                row.Cells[5].Value = kp.Value.material;
                row.Cells[6].Value = kp.Value.brand;
                row.Cells[7].Value = kp.Value.model;
                row.Cells[8].Value = kp.Value.notes;
                dgv.Rows.Add(row);
            }

            // Same fill for H records, placed last.
            foreach (KeyValuePair<string, CmdCreateBOM.componentInfo> kp in compInfos.Where(r => r.Value.compID.StartsWith("H")).OrderBy(r => r.Key).ThenBy(r => r.Value.dim).ToList())
            {
                // use not the direct row as it is the maintenance row. Clone it.
                DataGridViewRow row = (DataGridViewRow)this.dgv.Rows[0].Clone();
                row.Cells[0].Value = kp.Value.compID;
                row.Cells[1].Value = kp.Value.name;
                row.Cells[2].Value = kp.Value.count;
                row.Cells[3].Value = kp.Value.dim;
                row.Cells[4].Value = kp.Value.connType;
                row.Cells[5].Value = kp.Value.material;
                row.Cells[6].Value = kp.Value.brand;
                row.Cells[7].Value = kp.Value.model;
                row.Cells[8].Value = kp.Value.notes;
                dgv.Rows.Add(row);
            }
        }

        /// <summary>
        /// Copies every cell of the grid to the clipboard in the formats the grid provides.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            // GetClipboardContent returns only selected cells, so the whole grid is selected
            // first.
            dgv.SelectAll();
            DataObject dataObj = dgv.GetClipboardContent();
            // With copy set to true the data stays on the clipboard after the application exits.
            Clipboard.SetDataObject(dataObj, true);
            csLogger.msgBox("Table copied to clipboard!");
        }

        /// <summary>
        /// Lets the user adjust six table settings at the Rhino command line, then asks for an
        /// insertion point and draws the table there. Each changed setting is saved at once, and
        /// the values the loop last loaded are the ones passed to AddBOMTableToDoc.
        /// </summary>
        private void btnAddtoDoc_Click(object sender, EventArgs e)
        {
            getPreDefinedBOMParameters();
            int verticalUnitLength = 0;
            int horizontalUnitLength = 0;
            double headerTextHeight = 0;
            double headerTextScale = 0;
            double rowTextHeight = 0;
            double rowTextScale = 0;

            Point3d position;

            // Each pass reloads the six values from saved settings, so the prompt always shows
            // current values. The loop ends on any result other than picking an option, such as
            // Enter or Escape.
            while (true)
            {
                verticalUnitLength = Properties.Settings.Default.createBOMVerticalUnitLength;
                horizontalUnitLength = Properties.Settings.Default.createBOMHorizontalUnitLength;
                headerTextHeight = Properties.Settings.Default.createBOMHeaderTextHeight;
                rowTextHeight = Properties.Settings.Default.createBOMRowTextHeight;
                headerTextScale = Properties.Settings.Default.createBOMHeaderTextScale;
                rowTextScale = Properties.Settings.Default.createBOMRowTextScale;


                GetOption go = new GetOption();
                go.SetCommandPrompt("BOM Table Customization");
                go.AddOption("VerticalUnitLength", verticalUnitLength.ToString());
                go.AddOption("HorizontalUnitLength", horizontalUnitLength.ToString());
                go.AddOption("HeaderTextHeight", headerTextHeight.ToString());
                go.AddOption("HeaderTextScale", headerTextScale.ToString());
                go.AddOption("RowTextHeight", rowTextHeight.ToString());
                go.AddOption("RowTextScale", rowTextScale.ToString());

                // perform the get operation. This will prompt the user for the
                // command line options defined above
                GetResult res = go.Get();

                if (res == GetResult.Option)
                {
                    // Rhino numbers options from 1 in the order AddOption was called, so case 1 is
                    // VerticalUnitLength and case 6 is RowTextScale.
                    switch (go.OptionIndex())
                    {
                        case 1:
                            // The Result of the prompt is not checked; whatever value the variable
                            // holds afterwards is stored.
                            RhinoGet.GetInteger("Enter vertical unit length", true, ref verticalUnitLength);
                            Properties.Settings.Default.createBOMVerticalUnitLength = verticalUnitLength;
                            break;
                        case 2:
                            RhinoGet.GetInteger("Enter horizontal unit length", true, ref horizontalUnitLength);
                            Properties.Settings.Default.createBOMHorizontalUnitLength = horizontalUnitLength;
                            break;
                        case 3:
                            RhinoGet.GetNumber("Enter header text height", true, ref headerTextHeight);
                            Properties.Settings.Default.createBOMHeaderTextHeight = headerTextHeight;
                            break;
                        case 4:
                            RhinoGet.GetNumber("Enter header text scale", true, ref headerTextScale);
                            Properties.Settings.Default.createBOMHeaderTextScale = headerTextScale;
                            break;
                        case 5:
                            RhinoGet.GetNumber("Enter row text height", true, ref rowTextHeight);
                            Properties.Settings.Default.createBOMRowTextHeight = rowTextHeight;
                            break;
                        case 6:
                            RhinoGet.GetNumber("Enter row text scale", true, ref rowTextScale);
                            Properties.Settings.Default.createBOMRowTextScale = rowTextScale;
                            break;
                    }
                    // Saving after every option keeps a chosen value even if the point pick that
                    // follows is cancelled.
                    Properties.Settings.Default.Save();
                }
                else
                {
                    break;
                }
            }

            Result positionRes = RhinoGet.GetPoint("Select BOM Table Position", true, out position);

            // Any outcome other than Success, such as a cancel, places the table at the world
            // origin.
            if (positionRes != Result.Success)
                position = Point3d.Origin;

            // Convert.ToInt32 rounds half to even, so a pick at X 12.5 becomes 12 and one at 13.5
            // becomes 14; the table corner always lands on whole units.
            AddBOMTableToDoc(Convert.ToInt32(position.X), Convert.ToInt32(position.Y), verticalUnitLength, horizontalUnitLength, headerTextHeight, headerTextScale, rowTextHeight, rowTextScale);
            csLogger.msgBox("BOM table added to document!");
        }

        #endregion

        #region Internal functions

        /// <summary>
        /// Draws the header row at (_xOffset, _yOffset), then one row per component below it, in
        /// the same prefix and key order as the grid. yOffset holds the top of the next row, and
        /// each AddTableRow call returns it lowered by verU. With _yOffset 100 and verU 10, the
        /// header spans 100 to 90 and the first data row spans 90 to 80. The zero defaults give
        /// zero-height rows and, in the fallback layout, zero-width columns.
        /// </summary>
        internal static void AddBOMTableToDoc(int _xOffset = 0, int _yOffset = 0, int verU = 0, int horU = 0, double headerTextHeight = 0, double headerTextScale = 0, double rowTextHeight = 0, double rowTextScale = 0)
        {
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            int yOffset = _yOffset;
            List<Guid> tableGuids = new List<Guid>();

            (yOffset, tableGuids) = AddTableRow("ID", "DESCRIPTION", "QTY", "DIMENSION", "CONNECTION", "MATERIAL", "BRAND", "MODEL", "NOTES", yOffset, tableGuids, _xOffset, headerTextHeight, headerTextScale, verU, horU, true);

            // Add all components to the table, sort on type then Index then on component dimension (small -> big)
            foreach (KeyValuePair<string, CmdCreateBOM.componentInfo> kp in compInfos.Where(r => r.Value.compID.StartsWith("E")).OrderBy(r => r.Key).ThenBy(r => r.Value.dim).ToList())
            {
                (yOffset, tableGuids) = AddTableRow(kp.Value.compID, kp.Value.name, kp.Value.count.ToString(), kp.Value.dim, kp.Value.connType,
                    kp.Value.material, kp.Value.brand, kp.Value.model, kp.Value.notes, yOffset, tableGuids, _xOffset, rowTextHeight, rowTextScale, verU, horU, false);
            }

            foreach (KeyValuePair<string, CmdCreateBOM.componentInfo> kp in compInfos.Where(r => r.Value.compID.StartsWith("V")).OrderBy(r => r.Key).ThenBy(r => r.Value.dim).ToList())
            {
                (yOffset, tableGuids) = AddTableRow(kp.Value.compID, kp.Value.name, kp.Value.count.ToString(), kp.Value.dim, kp.Value.connType,
                    kp.Value.material, kp.Value.brand, kp.Value.model, kp.Value.notes, yOffset, tableGuids, _xOffset, rowTextHeight, rowTextScale, verU, horU, false);
            }

            foreach (KeyValuePair<string, CmdCreateBOM.componentInfo> kp in compInfos.Where(r => r.Value.compID.StartsWith("F")).OrderBy(r => r.Key).ThenBy(r => r.Value.dim).ToList())
            {
                (yOffset, tableGuids) = AddTableRow(kp.Value.compID, kp.Value.name, kp.Value.count.ToString(), kp.Value.dim, kp.Value.connType,
                    kp.Value.material, kp.Value.brand, kp.Value.model, kp.Value.notes, yOffset, tableGuids, _xOffset, rowTextHeight, rowTextScale, verU, horU, false);
            }

            foreach (KeyValuePair<string, CmdCreateBOM.componentInfo> kp in compInfos.Where(r => r.Value.compID.StartsWith("H")).OrderBy(r => r.Key).ThenBy(r => r.Value.dim).ToList())
            {
                (yOffset, tableGuids) = AddTableRow(kp.Value.compID, kp.Value.name, kp.Value.count.ToString(), kp.Value.dim, kp.Value.connType,
                    kp.Value.material, kp.Value.brand, kp.Value.model, kp.Value.notes, yOffset, tableGuids, _xOffset, rowTextHeight, rowTextScale, verU, horU, false);
            }

            // Tagging runs only after all rows exist and depends on the header row's objects being
            // the first entries in the list.
            tableGuids = setUserStringsForTableLocation(tableGuids);

            // One group holds every line and text of the table, so it selects and moves as a unit.
            doc.Groups.Add(tableGuids);
            doc.Views.Redraw();
        }

        /// <summary>
        /// Marks every listed object as a table part, then tags certain header-row objects by their
        /// list position. Each AddTableRow call appends 12 lines (upper, lower, left, then the nine
        /// dividers) followed by 9 texts. For the header row, index 0 is therefore its top line and
        /// indexes 3 to 11 are the dividers at the right edge of columns 1 to 9. Changing the order
        /// of AddLine calls in AddTableRow shifts these indexes.
        /// </summary>
        private static List<Guid> setUserStringsForTableLocation(List<Guid> tableGuids)
        {
            // Set layout topmost line identified
            foreach (Guid guid in tableGuids)
            {
                var ro = new ObjRef(guid).Object();
                if (ro is null) continue; // it can be a deleted object, continue

                ro.Attributes.SetUserString("isNPIDTablePart", "true");
                // CommitChanges writes the changed attributes back to the document object.
                ro.CommitChanges();
            }

            var o0 = new ObjRef(tableGuids[0]).Object();
            o0.Attributes.SetUserString("NPIDTableTopmostLine", "true");
            o0.CommitChanges();

            // NPIDTableCol1 goes on the header's first divider, the right edge of the ID column;
            // each tag after it moves one divider to the right.
            var o0ID = new ObjRef(tableGuids[3]).Object();
            o0ID.Attributes.SetUserString("NPIDTableCol1", "true");
            o0ID.CommitChanges();

            var o0DESC = new ObjRef(tableGuids[4]).Object();
            o0DESC.Attributes.SetUserString("NPIDTableCol2", "true");
            o0DESC.CommitChanges();

            var o0Qty = new ObjRef(tableGuids[5]).Object();
            o0Qty.Attributes.SetUserString("NPIDTableCol3", "true");
            o0Qty.CommitChanges();

            var o0DIM = new ObjRef(tableGuids[6]).Object();
            o0DIM.Attributes.SetUserString("NPIDTableCol4", "true");
            o0DIM.CommitChanges();

            var o0CON = new ObjRef(tableGuids[7]).Object();
            o0CON.Attributes.SetUserString("NPIDTableCol5", "true");
            o0CON.CommitChanges();

            var o0MAT = new ObjRef(tableGuids[8]).Object();
            o0MAT.Attributes.SetUserString("NPIDTableCol6", "true");
            o0MAT.CommitChanges();

            var o0BRA = new ObjRef(tableGuids[9]).Object();
            o0BRA.Attributes.SetUserString("NPIDTableCol7", "true");
            o0BRA.CommitChanges();

            var o0MOD = new ObjRef(tableGuids[10]).Object();
            o0MOD.Attributes.SetUserString("NPIDTableCol8", "true");
            o0MOD.CommitChanges();

            var o0NOTE = new ObjRef(tableGuids[11]).Object();
            o0NOTE.Attributes.SetUserString("NPIDTableCol9", "true");
            o0NOTE.CommitChanges();

            return tableGuids;
        }

        /// <summary>
        /// Draws one row with its top edge at yOffset and its bottom at yOffset - verU. It appends
        /// 12 line ids and then 9 text ids to tableGuids, in a fixed order, and returns the bottom
        /// edge as the next row's top together with the same list. s1 to s9 fill the columns from
        /// left to right, and defineHeaders adds a header user string to each text.
        /// </summary>
        internal static (int, List<Guid>) AddTableRow(string s1, string s2, string s3, string s4, string s5, string s6, string s7, string s8,
            string s9, int yOffset, List<Guid> tableGuids, int _xOffset, double textHeight, double textScale, int verU, int horU, bool defineHeaders = false)
        {
            RhinoDoc doc = RhinoDoc.ActiveDoc;


            int padding = 10;

            // Column widths in horizontal units for the fallback layout. They total 40, so with
            // horU 10 the table is 400 wide and the dividers sit at 20, 130, 150, 190, 230, 260,
            // 290, 320 and 400.
            int t1 = 2;
            int t2 = 11;
            int t3 = 2;
            int t4 = 4;
            int t5 = 4;
            int t6 = 3;
            int t7 = 3;
            int t8 = 3;
            int t9 = 8;

            int totalLength = t1 + t2 + t3 + t4 + t5 + t6 + t7 + t8 + t9;

            Line horizLineUpper, horizLineLower, vertLineLeft, vertLine1, vertLine2, vertLine3, vertLine4, vertLine5, vertLine6, vertLine7, vertLine8, vertLine9;

            // The fallback layout runs whenever any stored column position is zero, including when
            // all nine still hold their initial value.
            if (new double[] { col1X, col2X, col3X, col4X, col5X, col6X, col7X, col8X, col9X }.Contains(0))
            {
                // Upper and lower borders span the full width; every line of the row runs from
                // yOffset down to yOffset - verU.
                horizLineUpper = new Line(new Point3d(_xOffset, yOffset, 0), new Point3d(_xOffset + (totalLength * horU), yOffset, 0));
                tableGuids.Add(doc.Objects.AddLine(horizLineUpper));
                horizLineLower = new Line(new Point3d(_xOffset, yOffset - verU, 0), new Point3d(_xOffset + (totalLength * horU), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(horizLineLower));
                vertLineLeft = new Line(new Point3d(_xOffset, yOffset, 0), new Point3d(_xOffset + (0), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLineLeft));
                vertLine1 = new Line(new Point3d(_xOffset + (horU * (t1)), yOffset, 0), new Point3d(_xOffset + (horU * (t1)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine1));
                vertLine2 = new Line(new Point3d(_xOffset + (horU * (t1 + t2)), yOffset, 0), new Point3d(_xOffset + (horU * (t1 + t2)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine2));
                vertLine3 = new Line(new Point3d(_xOffset + (horU * (t1 + t2 + t3)), yOffset, 0), new Point3d(_xOffset + (horU * (t1 + t2 + t3)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine3));
                vertLine4 = new Line(new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4)), yOffset, 0), new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine4));
                vertLine5 = new Line(new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4 + t5)), yOffset, 0), new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4 + t5)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine5));
                vertLine6 = new Line(new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4 + t5 + t6)), yOffset, 0), new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4 + t5 + t6)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine6));
                vertLine7 = new Line(new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4 + t5 + t6 + t7)), yOffset, 0), new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4 + t5 + t6 + t7)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine7));
                vertLine8 = new Line(new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4 + t5 + t6 + t7 + t8)), yOffset, 0), new Point3d(_xOffset + (horU * (t1 + t2 + t3 + t4 + t5 + t6 + t7 + t8)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine8));
                vertLine9 = new Line(new Point3d(_xOffset + (horU * (totalLength)), yOffset, 0), new Point3d(_xOffset + (horU * (totalLength)), yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine9));
            }
            else
            {
                // Stored positions are offsets from _xOffset; col9X serves as both the last
                // divider and the table width.
                horizLineUpper = new Line(new Point3d(_xOffset, yOffset, 0), new Point3d(_xOffset + col9X, yOffset, 0));
                tableGuids.Add(doc.Objects.AddLine(horizLineUpper));
                horizLineLower = new Line(new Point3d(_xOffset, yOffset - verU, 0), new Point3d(_xOffset + col9X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(horizLineLower));
                vertLineLeft = new Line(new Point3d(_xOffset, yOffset, 0), new Point3d(_xOffset, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLineLeft));
                vertLine1 = new Line(new Point3d(_xOffset + col1X, yOffset, 0), new Point3d(_xOffset + col1X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine1));
                vertLine2 = new Line(new Point3d(_xOffset + col2X, yOffset, 0), new Point3d(_xOffset + col2X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine2));
                vertLine3 = new Line(new Point3d(_xOffset + col3X, yOffset, 0), new Point3d(_xOffset + col3X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine3));
                vertLine4 = new Line(new Point3d(_xOffset + col4X, yOffset, 0), new Point3d(_xOffset + col4X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine4));
                vertLine5 = new Line(new Point3d(_xOffset + col5X, yOffset, 0), new Point3d(_xOffset + col5X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine5));
                vertLine6 = new Line(new Point3d(_xOffset + col6X, yOffset, 0), new Point3d(_xOffset + col6X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine6));
                vertLine7 = new Line(new Point3d(_xOffset + col7X, yOffset, 0), new Point3d(_xOffset + col7X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine7));
                vertLine8 = new Line(new Point3d(_xOffset + col8X, yOffset, 0), new Point3d(_xOffset + col8X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine8));
                vertLine9 = new Line(new Point3d(_xOffset + col9X, yOffset, 0), new Point3d(_xOffset + col9X, yOffset - verU, 0));
                tableGuids.Add(doc.Objects.AddLine(vertLine9));
            }




            // Each text is anchored where the row's lower line meets the column's left line, so s1
            // uses the left border and s9 uses divider 8.
            addText(s1, horizLineLower, vertLineLeft, textHeight, textScale, padding, verU);
            // globalTextGuid must be read here, before the next addText call overwrites it.
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableIDHeader", "true");
                ro.CommitChanges();
            }
            // The id is added in both header and data rows, which keeps the texts at positions 12
            // to 20 of each row's 21 entries.
            tableGuids.Add(globalTextGuid);
            addText(s2, horizLineLower, vertLine1, textHeight, textScale, padding, verU);
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableDESCRIPTIONHeader", "true");
                ro.CommitChanges();
            }
            tableGuids.Add(globalTextGuid);
            addText(s3, horizLineLower, vertLine2, textHeight, textScale, padding, verU);
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableQTYHeader", "true");
                ro.CommitChanges();
            }
            tableGuids.Add(globalTextGuid);
            addText(s4, horizLineLower, vertLine3, textHeight, textScale, padding, verU);
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableDIMENSIONHeader", "true");
                ro.CommitChanges();
            }
            tableGuids.Add(globalTextGuid);
            addText(s5, horizLineLower, vertLine4, textHeight, textScale, padding, verU);
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableCONNECTIONHeader", "true");
                ro.CommitChanges();
            }
            tableGuids.Add(globalTextGuid);
            addText(s6, horizLineLower, vertLine5, textHeight, textScale, padding, verU);
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableMATERIALHeader", "true");
                ro.CommitChanges();
            }
            tableGuids.Add(globalTextGuid);
            addText(s7, horizLineLower, vertLine6, textHeight, textScale, padding, verU);
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableBRANDHeader", "true");
                ro.CommitChanges();
            }
            tableGuids.Add(globalTextGuid);
            addText(s8, horizLineLower, vertLine7, textHeight, textScale, padding, verU);
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableMODELHeader", "true");
                ro.CommitChanges();
            }
            tableGuids.Add(globalTextGuid);
            addText(s9, horizLineLower, vertLine8, textHeight, textScale, padding, verU);
            if (defineHeaders)
            {
                RhinoObject ro = new ObjRef(globalTextGuid).Object();
                ro.Attributes.SetUserString("NPIDTableNOTESHeader", "true");
                ro.CommitChanges();
            }
            tableGuids.Add(globalTextGuid);

            // The row's bottom edge becomes the next row's top.
            return (yOffset - verU, tableGuids);
        }

        /// <summary>
        /// Creates one black text object for a cell and returns its geometry, leaving its id in
        /// globalTextGuid for the caller.
        /// </summary>
        internal static TextEntity addText(string text, Line h1, Line v1, double textHeight, double textScale, int padding, int verU)
        {
            // LineLine gives the parameter hx on h1 where the two lines meet. For a lower
            // horizontal line and a vertical divider, this point is the cell's lower-left corner.
            Rhino.Geometry.Intersect.Intersection.LineLine(h1, v1, out double hx, out double vy);
            Point3d pt = h1.PointAt(hx);
            // Integer division: with verU 10, 20 / 8 is 2 and 30 / 8 is 3, so the text starts 2
            // units right of and 3 units above the corner. For verU below 4 the X shift is 0, and
            // for verU below 3 the Y shift is 0.
            pt.X += verU * 2 / 8;
            pt.Y += verU * 3 / 8;
            // v1 is drawn from top to bottom, so negating its direction gives an upward Y axis.
            // With h1 running left to right, the plane is parallel to world XY.
            Plane plane = new Plane(pt, h1.Direction, -v1.Direction);

            // Empty or null cell text becomes a dash, so every cell produces a text object and
            // each row adds nine text ids.
            if (text == "") text = "-";
            if (text == null) text = "-";

            Guid txt_guid = RhinoDoc.ActiveDoc.Objects.AddText(text, plane, textHeight, "Arial", false, false, TextJustification.BottomLeft);
            // Kept for AddTableRow, which reads it right after this call returns.
            globalTextGuid = txt_guid;
            var txt = RhinoDoc.ActiveDoc.Objects.FindId(txt_guid);
            // Color and plot color come from the object rather than its layer, so the text shows
            // and prints black whatever the layer's color.
            txt.Attributes.ColorSource = Rhino.DocObjects.ObjectColorSource.ColorFromObject;
            txt.Attributes.ObjectColor = Color.Black;
            txt.Attributes.PlotColorSource = Rhino.DocObjects.ObjectPlotColorSource.PlotColorFromObject;
            txt.Attributes.PlotColor = Color.Black;

            // custom scale if headers
            double txtScale = 0;
            // The match is exact and case-sensitive; a data cell whose text is, for example, QTY
            // also gets the header override.
            switch (text)
            {
                case "ID":
                    if (headerIDScale != 0)
                        txtScale = headerIDScale;
                    break;
                case "DESCRIPTION":
                    if (headerDESCRIPTIONScale != 0)
                        txtScale = headerDESCRIPTIONScale;
                    break;
                case "QTY":
                    if (headerQTYScale != 0)
                        txtScale = headerQTYScale;
                    break;
                case "DIMENSION":
                    if (headerDIMENSIONScale != 0)
                        txtScale = headerDIMENSIONScale;
                    break;
                case "CONNECTION":
                    if (headerCONNECTIONScale != 0)
                        txtScale = headerCONNECTIONScale;
                    break;
                case "MATERIAL":
                    if (headerMATERIALScale != 0)
                        txtScale = headerMATERIALScale;
                    break;
                case "BRAND":
                    if (headerBRANDScale != 0)
                        txtScale = headerBRANDScale;
                    break;
                case "MODEL":
                    if (headerMODELScale != 0)
                        txtScale = headerMODELScale;
                    break;
                case "NOTES":
                    if (headerNOTESScale != 0)
                        txtScale = headerNOTESScale;
                    break;
                default:
                    break;
            }
            // A non-zero header override wins; otherwise the caller's textScale applies, which is
            // the header or row scale from settings.
            if (txtScale != 0)
                (txt.Geometry as TextEntity).DimensionScale = txtScale;
            else
                (txt.Geometry as TextEntity).DimensionScale = textScale;

            // Writes the color and scale changes back to the document object.
            txt.CommitChanges();

            // Callers in this class ignore the return value and use globalTextGuid instead.
            return (txt.Geometry as TextEntity);
        }

        #endregion

        /// <summary>
        /// Brings the form forward each time it is activated; the designer also sets it TopMost.
        /// </summary>
        private void FormCreateBOM_Activated(object sender, EventArgs e)
        {
            this.BringToFront();
        }
    }
}
