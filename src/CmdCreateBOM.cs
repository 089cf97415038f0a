/*
 * Builds a bill of materials from component block instances that carry NPID user strings, as the
 * npidCreateBOM Rhino command. RunCommand first has CmdControlCompDims check dimension mismatches.
 * It then passes the grouped counts from countPIDComps to a modeless FormCreateBOM. countPIDComps
 * turns instances into one componentInfo row per table ID. getPreDefinedBOMParameters reads the
 * layout of an existing table from marker-tagged lines and header texts in the active document. It
 * writes column offsets and header scales into FormCreateBOM's static fields and returns the table
 * origin.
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

namespace ObvaDex
{
    public class CmdCreateBOM : Command
    {
        /// <summary>
        /// Holds the last constructed instance. Rhino constructs the command itself, and Instance
        /// returns whatever this field was last set to.
        /// </summary>
        static CmdCreateBOM _instance;
        public CmdCreateBOM()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdCreateBOM command.</summary>
        public static CmdCreateBOM Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// EnglishName is the name typed at the Rhino command line to run this command.
        /// </summary>
        public override string EnglishName
        {
            get { return "npidCreateBOM"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Check whether form is already launched.
            bool isAnyFormOpen;
            // When the BOM form is already open, the command returns Success without recounting,
            // so no second form is opened.
            ObvaDex.Logic.Handlers.csFormHandler.CheckOpenForm("FormCreateBOM", out isAnyFormOpen);
            if (isAnyFormOpen) return Result.Success;

            // First control all PID components dims
            CmdControlCompDims.controlDimMismatches(doc);

            // Count PID components
            FormCreateBOM form = new FormCreateBOM(countPIDComps(doc));
            // Show is modeless, so RunCommand returns at once while the form stays open with the
            // counts taken at this moment.
            form.BringToFront();
            form.Show();
            return Result.Success;
        }

        //=========================================================================================
        // All-hands functions
        //=========================================================================================

        internal static Dictionary<string, componentInfo> countPIDComps(RhinoDoc doc)
        {
            // Dictionary for BOM parts
            Dictionary<string, componentInfo> BOMParts = new Dictionary<string, componentInfo>();

            // Find all pid identifiable objects from doc            
            List<RhinoObject> objects = doc.Objects.FindByObjectType(ObjectType.AnyObject).Where(r => r.Attributes.GetUserString("NPIDlabel") != null).ToList();

            // The first instance seen for a table ID supplies every descriptive field of its row,
            // so a differing brand, dimension or note on a later instance with the same ID is
            // dropped. Later instances only add one to the count. Example: three instances sharing
            // table ID "12" give one row with count 3.
            foreach (RhinoObject r in objects)
            {
                // Only handle instances 
                if (r as InstanceObject == null) continue;

                // Only the instance definition name comes from the block. Every other field is
                // read from the object's user strings and is null where a key is absent.
                string name = (r as InstanceObject).InstanceDefinition.Name;
                string dim = r.Attributes.GetUserString("NPIDDimension");
                string connType = r.Attributes.GetUserString("NPIDConnType");
                string material = r.Attributes.GetUserString("NPIDMaterial");
                string brand = r.Attributes.GetUserString("NPIDBrand");
                string model = r.Attributes.GetUserString("NPIDModel");
                string notes = r.Attributes.GetUserString("NPIDNote");
                string certified = r.Attributes.GetUserString("NPIDCertified");

                // Certified
                if (certified == "Certified")
                {
                    // Example: notes "-" becomes "Certified", and notes "Fragile" becomes
                    // "Certified, Fragile". A null note gives "Certified, " because string
                    // concatenation treats null as empty.
                    if (notes == "-") notes = "Certified"; else notes = "Certified, " + notes;
                }

                string sysCode = r.Attributes.GetUserString("NPIDSysCode");
                string type = r.Attributes.GetUserString("NPIDType");
                // tableId is the grouping key; a missing NPIDTableID is the label's group, the
                // part before "-" that npidCountLabel writes as the table ID.
                string tableId = r.Attributes.GetUserString("NPIDTableID") ?? r.Attributes.GetUserString("NPIDlabel").Split("-".ToArray())[0];

                // Count BOM parts with table ID, this is the most uniquely defined
                if (BOMParts.ContainsKey(tableId))
                {
                    // Count +1 for this component
                    BOMParts[tableId].count += 1;
                }
                else
                {
                    // Generate new component entry and set it to count = 1                    
                    BOMParts.Add(tableId, new componentInfo { compID = tableId, name = name, type = type, dim = dim, material = material, brand = brand, model = model, notes = notes, connType = connType, count = 1 });
                }
            }
            // Keys are table IDs, and each value's compID equals its key.
            return BOMParts;
        }

        /// <summary>
        /// Returns the start point of the curve marked NPIDTableTopmostLine as the table origin,
        /// after filling the column offsets and header scales. Returns Point3d.Unset when no such
        /// line exists or any later lookup fails.
        /// </summary>
        internal static Point3d getPreDefinedBOMParameters()
        {
            // Columns, set defaults to locate outside of cad.
            FormCreateBOM.col1X = 0.0;
            // Everything is zeroed first, so values read for an earlier table never survive into
            // this call.
            FormCreateBOM.col2X = 0.0;
            FormCreateBOM.col3X = 0.0;
            FormCreateBOM.col4X = 0.0;
            FormCreateBOM.col5X = 0.0;
            FormCreateBOM.col6X = 0.0;
            FormCreateBOM.col7X = 0.0;
            FormCreateBOM.col8X = 0.0;
            FormCreateBOM.col9X = 0.0;
            // Header
            FormCreateBOM.headerIDScale = 0.0;
            FormCreateBOM.headerDESCRIPTIONScale = 0.0;
            FormCreateBOM.headerQTYScale = 0.0;
            FormCreateBOM.headerDIMENSIONScale = 0.0;
            FormCreateBOM.headerCONNECTIONScale = 0.0;
            FormCreateBOM.headerMATERIALScale = 0.0;
            FormCreateBOM.headerBRANDScale = 0.0;
            FormCreateBOM.headerMODELScale = 0.0;
            FormCreateBOM.headerNOTESScale = 0.0;

            RhinoDoc rActiveDoc = RhinoDoc.ActiveDoc;
            // If several lines carry the marker, the first object returned is taken as the topmost
            // line.
            RhinoObject[] objectsTopmostLine = rActiveDoc.Objects.FindByUserString("NPIDTableTopmostLine", "true", true);
            if (objectsTopmostLine.Count() == 0)
            {
                csLogger.log("Failed to find linked BOM table in the active document");
                return Point3d.Unset;
            }
            else
            {
                Point3d pointLoc = Point3d.Unset;
                // This is needed only if user is using custom table and tables location. We need then to calculate columns distances.
                try
                {
                    // A topmost line whose geometry is not a Curve makes the cast null and throws,
                    // which lands in the catch.
                    pointLoc = (objectsTopmostLine[0].Geometry as Curve).PointAtStart;
                    // Each offset is the absolute horizontal distance from the origin to the start
                    // of that column's marker line. Example: an origin at X 100 and NPIDTableCol3
                    // starting at X 160 give col3X 60. A column line at X 40 also gives 60.
                    FormCreateBOM.col1X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol1", "true", true)[0].Geometry as Curve).PointAtStart.X);
                    FormCreateBOM.col2X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol2", "true", true)[0].Geometry as Curve).PointAtStart.X);
                    FormCreateBOM.col3X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol3", "true", true)[0].Geometry as Curve).PointAtStart.X);
                    FormCreateBOM.col4X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol4", "true", true)[0].Geometry as Curve).PointAtStart.X);
                    FormCreateBOM.col5X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol5", "true", true)[0].Geometry as Curve).PointAtStart.X);
                    FormCreateBOM.col6X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol6", "true", true)[0].Geometry as Curve).PointAtStart.X);
                    FormCreateBOM.col7X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol7", "true", true)[0].Geometry as Curve).PointAtStart.X);
                    FormCreateBOM.col8X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol8", "true", true)[0].Geometry as Curve).PointAtStart.X);
                    FormCreateBOM.col9X = Math.Abs(pointLoc.X - (rActiveDoc.Objects.FindByUserString("NPIDTableCol9", "true", true)[0].Geometry as Curve).PointAtStart.X);

                    // Header scales come from each header text's DimensionScale. A missing marker
                    // throws on [0], and an object that is not a TextObject makes the cast null;
                    // both end in the catch.
                    FormCreateBOM.headerIDScale = (rActiveDoc.Objects.FindByUserString("NPIDTableIDHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;
                    FormCreateBOM.headerDESCRIPTIONScale = (rActiveDoc.Objects.FindByUserString("NPIDTableDESCRIPTIONHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;
                    FormCreateBOM.headerQTYScale = (rActiveDoc.Objects.FindByUserString("NPIDTableQTYHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;
                    FormCreateBOM.headerDIMENSIONScale = (rActiveDoc.Objects.FindByUserString("NPIDTableDIMENSIONHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;
                    FormCreateBOM.headerCONNECTIONScale = (rActiveDoc.Objects.FindByUserString("NPIDTableCONNECTIONHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;
                    FormCreateBOM.headerMATERIALScale = (rActiveDoc.Objects.FindByUserString("NPIDTableMATERIALHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;
                    FormCreateBOM.headerBRANDScale = (rActiveDoc.Objects.FindByUserString("NPIDTableBRANDHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;
                    FormCreateBOM.headerMODELScale = (rActiveDoc.Objects.FindByUserString("NPIDTableMODELHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;
                    FormCreateBOM.headerNOTESScale = (rActiveDoc.Objects.FindByUserString("NPIDTableNOTESHeader", "true", true)[0] as TextObject).TextGeometry.DimensionScale;

                    return pointLoc;
                }
                catch
                {

                    // Failure returns Unset without logging. Offsets and scales assigned before
                    // the failing lookup keep their read values, and the rest stay 0.
                    return Point3d.Unset;
                }
            }
        }

        // Component information class
        public class componentInfo
        {
            /// <summary>
            /// One BOM row per table ID: compID is that table ID, and the other strings come from
            /// the first instance grouped under it.
            /// </summary>
            internal string compID { get; set; }
            internal string name { get; set; }
            internal string dim { get; set; }
            internal string material { get; set; }
            internal string brand { get; set; }
            internal string type { get; set; }
            internal string model { get; set; }
            internal string notes { get; set; }
            internal string connType { get; set; }
            /// <summary>
            /// Starts at 1 for the first instance and grows by one for each further instance with
            /// the same table ID.
            /// </summary>
            internal int count { get; set; }
        }
    }
}
