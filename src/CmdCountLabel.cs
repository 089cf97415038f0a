/*
 * Numbers the P&ID component blocks of the active Rhino document, places a text label next to each
 * and stores every newly labelled block as a project component row in the database. RunCommand
 * gathers the blocks sorted by definition name and numeric dimension, reads text and count
 * settings in an option loop, and can wipe all labels and their rows. Blocks that already carry a
 * label seed a per-group counter dictionary keyed by type initial, system code and part
 * attributes. Unlabelled blocks then extend those groups or open new ones. Label strings are
 * written only after the row is saved, and the BOM table is rebuilt at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaDex
{
    public class CmdCountLabel : Rhino.Commands.Command
    {
        static CmdCountLabel _instance;
        /// <summary>
        /// Cache from system name to system code, filled by setSysCode. It lives as long as the
        /// command object, so a code found once is reused in later runs without a new query, and a
        /// name with no library entry is cached with a null code.
        /// </summary>
        Dictionary<string, string> sysCodes = new Dictionary<string, string>();
        
        public CmdCountLabel()
        {
            // Records the most recently constructed instance for the static Instance property.
            _instance = this;            
        }

        ///<summary>The only instance of the CmdCountLabel command.</summary>
        public static CmdCountLabel Instance
        {
            get { return _instance;}
        }

        public override string EnglishName
        {
            // Name the command is invoked by in Rhino.
            get { return "npidCountLabel"; }
        }
        

        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            int projectID = Properties.Settings.Default.projectId;

            // -1 means no project is chosen, and the command stops before touching the document or
            // database.
            if (projectID == -1)
            {
                csLogger.msgBox("Please select a project!");
                return Rhino.Commands.Result.Cancel;
            }

            CmdControlCompDims.controlDimMismatches(doc);

            Dictionary<string, countLabelInfo> objCounts = new Dictionary<string, countLabelInfo>();

            // The blocks are sorted by definition name and then by dimension. This order decides
            // which block is met first, and so which group gets the lower number and which block
            // gets item 1. getPIDObjs throws when a dimension can't be read, which ends the
            // command before any label changes.
            var pipeCompObjs = getPIDObjs(doc);

            Logic.Handlers.csLabelHandler.CleanNotLinkedLabels(doc, pipeCompObjs);

            double textHeight;
            double textSpacing;
            double textScale;

            #region getOptions
            // The loop repeats until the user presses Enter or cancels. AcceptNothing makes Enter
            // return Nothing, which falls to the break. Each option pick changes a saved setting,
            // and the loop rebuilds the prompt so it shows the new value.
            while (true)
            {
                var go = new Rhino.Input.Custom.GetOption();
                go.SetCommandPrompt("Count settings");
                go.AcceptNothing(true);

                textSpacing = Properties.Settings.Default.countLabelCmdTextSpacing;
                textHeight = Properties.Settings.Default.countLabelCmdTextHeight;
                textScale = Properties.Settings.Default.countLabelCmdTextScale;                

                // Option indexes follow the order of the AddOption calls, starting at 1, which the
                // switch cases 1 to 4 in getOptions rely on.
                var typeId = go.AddOption("CountType", Properties.Settings.Default.countLabelCmdType);
                var tHeightId = go.AddOption("TextHeight", textHeight.ToString());
                var tSpacingId = go.AddOption("TextSpacing", textSpacing.ToString());
                var tScaleId = go.AddOption("TextScale", textScale.ToString());

                Rhino.Input.GetResult res = go.Get();

                if (res == Rhino.Input.GetResult.Option)
                    getOptions(go.OptionIndex(), ref textHeight, ref textSpacing, ref textScale);
                else if(res == Rhino.Input.GetResult.Cancel)
                    return Rhino.Commands.Result.Cancel;
                else
                    break;                
            }

            // Reset wipes every label and its database row, so it needs an explicit Yes. Any other
            // answer ends the command with Result.Nothing.
            if (Properties.Settings.Default.countLabelCmdType == "ResetLabels")
            {
                var popYN = System.Windows.Forms.MessageBox.Show("Are you sure to reset labels?", "Warning", System.Windows.Forms.MessageBoxButtons.YesNo);
                if (popYN != System.Windows.Forms.DialogResult.Yes) return Rhino.Commands.Result.Nothing;
            }
            #endregion

            using (pnidEntities db = new pnidEntities())
            {
                //delete preexisting pidLabels
                var pidLabels = doc.Objects.FindByUserString("isNPIDText", "true", true);

                foreach (var l in pidLabels)
                    doc.Objects.Delete(l, true, true);

                //if label reset requested, delete all labels and reset count
                if (Properties.Settings.Default.countLabelCmdType == "ResetLabels")
                {
                    // Any object that holds a stored row ID counts as labelled, whatever its type.
                    // Convert.ToInt32 in the next step throws if an ID is not numeric.
                    var pidObjsWithLabel = doc.Objects.FindByObjectType(Rhino.DocObjects.ObjectType.AnyObject).Where(r => r.Attributes.GetUserString("NPIDlabelID") != null).ToList();
                    
                    //delete related records in database
                    List<int> labelIDs = pidObjsWithLabel.Select(r => Convert.ToInt32(r.Attributes.GetUserString("NPIDlabelID"))).ToList();
                    // Rows are removed by the IDs held on the objects, so rows whose objects are
                    // no longer in the document stay untouched.
                    db.projectComponent.RemoveRange(db.projectComponent.Where(r => labelIDs.Contains(r.ID)));
                    db.SaveChanges();

                    foreach (var pidObj in pidObjsWithLabel)                    
                    {
                        // Clears both label strings so the block no longer carries a label or a
                        // row ID.
                        pidObj.Attributes.DeleteUserString("NPIDlabelID");
                        pidObj.Attributes.DeleteUserString("NPIDlabel");
                        pidObj.CommitChanges();
                    }
                }

                // First pass, over already-labelled blocks only. It rebuilds the group dictionary
                // so new blocks can join the right group. compID is the label text before the
                // first dash; for example, VHW11-3 gives VHW11.
                foreach (var pidObj in pipeCompObjs)
                {
                    if (pidObj.Attributes.GetUserString("NPIDlabel") != null)
                    {
                        string sdDefName = (pidObj as Rhino.DocObjects.InstanceObject).InstanceDefinition.Name;
                        string dimension = pidObj.Attributes.GetUserString("NPIDDimension");
                        string connType = pidObj.Attributes.GetUserString("NPIDConnType");                        
                        string material = pidObj.Attributes.GetUserString("NPIDMaterial");
                        string brand = pidObj.Attributes.GetUserString("NPIDBrand");
                        string model = pidObj.Attributes.GetUserString("NPIDModel");
                        string note = pidObj.Attributes.GetUserString("NPIDNote");
                        string certified = pidObj.Attributes.GetUserString("NPIDCertified");

                        // Certification is folded into the note so certified and uncertified parts
                        // fall into different groups. A note of - becomes Certified, and a note X
                        // becomes Certified, X.
                        if (certified == "Certified")
                            if (note == "-") note = "Certified";
                            else note = "Certified, " + note;

                        string sysCode = pidObj.Attributes.GetUserString("NPIDSysCode");
                        string type = pidObj.Attributes.GetUserString("NPIDType");
                        dashNullFix(ref brand, ref model, ref note, ref connType);

                        // The group key is the type initial and system code, a double semicolon,
                        // then definition, dimension, connection, material, brand, model and note.
                        // For example, type Valve, code HW, definition BallValve, DN50 and Steel,
                        // with dashes elsewhere, gives VHW;;BallValve;DN50;-;Steel;-;-;-. NPIDType
                        // must be non-empty, because First throws on an empty or null string.
                        string key = type.First()+sysCode+";;" + sdDefName + ";" + dimension + ";" + connType + ";" + material + ";" + brand + ";" + model + ";" + note;

                        int itemCount;

                        if (objCounts.ContainsKey(key))
                        {
                            objCounts[key].count++;
                            itemCount = objCounts[key].count;
                        }
                        else
                        {
                            objCounts.Add(key, new countLabelInfo()
                            {
                                compID = pidObj.Attributes.GetUserString("NPIDlabel").Split("-".ToArray())[0],
                                count = 1
                            });

                            itemCount = 1;
                        }                                              
                    }
                    
                    // This call runs after every block of this pass, not once at its end. Each
                    // group's count is set to the highest item number found among the document's
                    // labels with that prefix, so new blocks continue after the largest existing
                    // number.
                    objCounts = updateForPreDeleted(objCounts, doc);
                }

                var pipesWithNotes = doc.Objects.FindByUserString("isNPIDPipe", "true", true);

                // Second pass in the same order. Labelled blocks only get their text refreshed;
                // unlabelled ones get a number, a text, a database row and then their label
                // strings.
                foreach (var pidObj in pipeCompObjs)
                {
                    if (pidObj.Attributes.GetUserString("NPIDlabel") != null)
                    {
                        setText(pidObj.Attributes.GetUserString("NPIDlabel"), pidObj, textHeight, textSpacing, textScale);
                    }
                    else
                    {
                        string sdDefName = (pidObj as Rhino.DocObjects.InstanceObject).InstanceDefinition.Name;
                        string dimension = pidObj.Attributes.GetUserString("NPIDDimension");
                        string dimensionID = pidObj.Attributes.GetUserString("NPIDDimensionID");
                        string connType = pidObj.Attributes.GetUserString("NPIDConnType");
                        string connTypeID = pidObj.Attributes.GetUserString("NPIDConnTypeID");
                        string material = pidObj.Attributes.GetUserString("NPIDMaterial");
                        string materialID = pidObj.Attributes.GetUserString("NPIDMaterialID");
                        string brand = pidObj.Attributes.GetUserString("NPIDBrand");
                        string brandID = pidObj.Attributes.GetUserString("NPIDBrandID");
                        string model = pidObj.Attributes.GetUserString("NPIDModel");
                        string note = pidObj.Attributes.GetUserString("NPIDNote");
                        string certified = pidObj.Attributes.GetUserString("NPIDCertified");

                        double scale = 1;
                        // A missing or unreadable NPIDScale leaves the scale at 1. The invariant
                        // culture makes a dot decimal read the same under any system locale.
                        try { scale = double.Parse(pidObj.Attributes.GetUserString("NPIDScale"), System.Globalization.CultureInfo.InvariantCulture); } catch { }

                        if (certified == "Certified")
                            if (note == "-")
                                note = "Certified";
                            else
                                note = "Certified, " + note;

                        string sysCode = pidObj.Attributes.GetUserString("NPIDSysCode");
                        string sysID = pidObj.Attributes.GetUserString("NPIDSysID");

                        // A missing or dash system code is looked up from the system name, and
                        // setSysCode also stores it on the block. A null result adds nothing to
                        // the key or compID, because string concatenation treats null as empty.
                        if (sysCode == null || sysCode == "-")
                        {
                            sysCode = setSysCode(pidObj);
                        }

                        string type = pidObj.Attributes.GetUserString("NPIDType");

                        // Blanks are normalised after the certified check, the same way as in the
                        // first pass, so keys built in both passes match.
                        dashNullFix(ref brand, ref model, ref note, ref connType);

                        string key = type.First() + sysCode + ";;" + sdDefName + ";" + dimension + ";" + connType + ";" + material + ";" + brand + ";" + model + ";" + note;

                        int itemCount;

                        if (objCounts.ContainsKey(key))
                        {
                            objCounts[key].count++;
                            itemCount = objCounts[key].count;
                        }
                        else
                        {
                            // A new group is numbered after those of its type and system, so groups
                            // first seen here continue after the groups built from labelled objects.
                            int preCount = objCounts.Keys.Where(r => r.StartsWith(type.First().ToString() + sysCode + ";;")).Count();

                            // Numbering of new groups starts at 11. With two groups already under
                            // VHW;;, preCount is 2, so the new group becomes VHW13 and its first
                            // block VHW13-1. The ;; keeps groups with code H from being counted
                            // with groups with code HW.
                            objCounts.Add(key, new countLabelInfo()
                            {
                                compID = type.First() + sysCode + (10 + preCount + 1).ToString(),
                                count = 1
                            });

                            itemCount = 1;
                        }

                        // For example, group VHW13 with its count now at 2 gives VHW13-2.
                        string itemLabel = objCounts[key].compID + "-" + itemCount.ToString();

                        //creates text and update component infos for tables
                        setText(itemLabel, pidObj, textHeight, textSpacing, textScale);
                        
                        //add to db                             
                        int componentID = Convert.ToInt32(pidObj.Attributes.GetUserString("NPIDComponentID"));

                        projectComponent comp = new projectComponent()
                        {
                            ComponentID = componentID,
                            ProjectID = projectID,
                            Label = itemLabel,
                            Guid = pidObj.Id.ToString(),
                            Scale = scale,
                            SystemID = Convert.ToInt32(sysID),
                            DimensionID = Convert.ToInt32(dimensionID),
                            MaterialID = Convert.ToInt32(materialID),
                            ConnTypeID = Convert.ToInt32(connTypeID),
                            BrandID = Convert.ToInt32(brandID),
                            Model = model,
                            Notes = note
                        };

                        // onPipe is set only when the block carries NPIDOnPipe; otherwise it keeps
                        // its default.
                        if (pidObj.Attributes.GetUserString("NPIDOnPipe") != null)
                            comp.onPipe = Convert.ToInt32(pidObj.Attributes.GetUserString("NPIDOnPipe"));

                        projectComponent newComp;

                        // The object gets its label strings only after the database row is saved,
                        // so NPIDlabelID always holds a generated row ID. If saving fails, the
                        // object is skipped and stays unlabelled, so the next run counts it again;
                        // its row is dropped from the context so that later saves go on.
                        // The text placed by setText stays in the document.
                        try
                        {
                            newComp = db.projectComponent.Add(comp);
                            db.SaveChanges();
                        }
                        catch (Exception)
                        {
                            db.Entry(comp).State = System.Data.Entity.EntityState.Detached;
                            continue;
                        }                        

                        pidObj.Attributes.SetUserString("NPIDlabelID", newComp.ID.ToString());
                        pidObj.Attributes.SetUserString("NPIDlabel", itemLabel);
                        // NPIDTableID holds the group prefix without the item number.
                        pidObj.Attributes.SetUserString("NPIDTableID", objCounts[key].compID);

                        pidObj.CommitChanges();
                    }
                }
            }
            // The BOM check runs last, so it reads the document after all labels are assigned.
            doc.Views.Redraw();
            csLogger.log("Blocks are labeled.");
            checkTable(doc);

            return Rhino.Commands.Result.Success;
        }

        /// <summary>
        /// Replaces null, empty or whitespace-only values with -, so they compare equal inside
        /// group keys. For example, a null brand and a brand of a single space both become -.
        /// </summary>
        private void dashNullFix(ref string brand, ref string model, ref string note, ref string connType)
        {
            brand = string.IsNullOrWhiteSpace(brand) ? "-" : brand;
            model = string.IsNullOrWhiteSpace(model) ? "-" : model;
            note = string.IsNullOrWhiteSpace(note) ? "-" : note;
            connType = string.IsNullOrWhiteSpace(connType) ? "-" : connType;
        }

        /// <summary>
        /// Handles the option picked in RunCommand's loop and saves each change at once, so it
        /// persists even if the command is then cancelled. Case 1 toggles the count type:
        /// ResetLabels becomes OnlyNotLabeled, and any other value becomes ResetLabels.
        /// </summary>
        private void getOptions(int optionIndex, ref double textHeight, ref double textSpacing, ref double textScale)
        {
            switch (optionIndex)
            {
                case 1:
                    if (Properties.Settings.Default.countLabelCmdType == "ResetLabels")
                        Properties.Settings.Default.countLabelCmdType = "OnlyNotLabeled";
                    else
                        Properties.Settings.Default.countLabelCmdType = "ResetLabels";

                    Properties.Settings.Default.Save();
                    break;
                case 2:                    
                    Rhino.Input.RhinoGet.GetNumber("Enter text height", true, ref textHeight);
                    Properties.Settings.Default.countLabelCmdTextHeight = textHeight;
                    Properties.Settings.Default.Save();
                    break;
                case 3:                    
                    Rhino.Input.RhinoGet.GetNumber("Enter text spacing", true, ref textSpacing);
                    Properties.Settings.Default.countLabelCmdTextSpacing = textSpacing;
                    Properties.Settings.Default.Save();
                    break;                
                case 4:
                    Rhino.Input.RhinoGet.GetNumber("Enter text scale", true, ref textScale);
                    Properties.Settings.Default.countLabelCmdTextScale = textScale;
                    Properties.Settings.Default.Save();
                    break;
            }
        }

        /// <summary>
        /// Collects isNPIDBlock objects sorted by definition name and then by the number in
        /// NPIDDimension, with - sorting as 0. The number is the text before the first dash with
        /// DN, spaces, slashes, quotes, Ø and x stripped. For example, DN 50 gives 50, and 1/2"
        /// gives 12.
        /// </summary>
        private Rhino.DocObjects.RhinoObject[] getPIDObjs(Rhino.RhinoDoc doc)
        {
            Rhino.DocObjects.RhinoObject[] pipeCompObjs = null;

            List<Rhino.DocObjects.RhinoObject> cannotConvertToNumber = new List<Rhino.DocObjects.RhinoObject>();

            //controls wrong diameter parts
            try
            {
                // This pass only gathers the blocks whose dimension can't be parsed, so they can
                // be shown if the sort fails. A missing dimension also lands here, since null is
                // not equal to -.
                var pidBlocks = doc.Objects.FindByUserString("isNPIDBlock", "true", true).OrderBy(r => (r as Rhino.DocObjects.InstanceObject).InstanceDefinition.Name).Where(r => r.Attributes.GetUserString("NPIDDimension") != "-").ToList();

                foreach (var e in pidBlocks)
                {
                    try
                    {
                        Convert.ToInt32(e.Attributes.GetUserString("NPIDDimension").Split("-".ToArray())[0].Replace("DN", "").Replace(" ", "").Replace("/", "").Replace("\"", "").Replace("Ø", "").Replace("x", ""));
                    }
                    catch (Exception)
                    {
                        cannotConvertToNumber.Add(e);
                    }
                }

                // ToArray forces the lazy sort to run inside the try, so a parse failure in ThenBy
                // is caught below.
                pipeCompObjs = doc.Objects.FindByUserString("isNPIDBlock", "true", true).OrderBy(r => (r as Rhino.DocObjects.InstanceObject).InstanceDefinition.Name).
                    ThenBy(r => r.Attributes.GetUserString("NPIDDimension") == "-" ? 0 : Convert.ToInt32(r.Attributes.GetUserString("NPIDDimension").Split("-".ToArray())[0].Replace("DN", "").Replace(" ", "").Replace("/", "").Replace("\"", "").Replace("Ø", "").Replace("x", ""))).ToArray();
            }
            catch (Exception)
            {
                // Selection listening is off while the unreadable blocks are selected and is
                // turned back on afterwards. A bare exception is then thrown so RunCommand stops
                // without labelling.
                csEventHandler.ListenOnSelect = false;
                doc.Objects.UnselectAll();

                foreach (var e in cannotConvertToNumber)
                    doc.Objects.Select(e.Id, true, true);

                doc.Views.Redraw();
                csEventHandler.ListenOnSelect = true;
                csLogger.msgBox("PLEASE CHECK SELECTED COMPONENT DIMENSION FORMATS!");
                throw new Exception();
            }

            return pipeCompObjs;
        }

        /// <summary>
        /// Per-group state: compID is the label prefix such as VHW11, and count is the last item
        /// number used in that group.
        /// </summary>
        public class countLabelInfo
        {
            internal string compID { get; set; }
            internal int count { get; set; }
        }

        /// <summary>
        /// Returns the code for the block's NPIDSystem and writes it to NPIDSysCode. A system of -
        /// returns null without a query or a cache entry. Other names are looked up once among
        /// systems whose CompanyID is 1 or csAppConfig.CompanyID, then served from sysCodes.
        /// </summary>
        private string setSysCode(Rhino.DocObjects.RhinoObject pidObj)
        {
            string sys = pidObj.Attributes.GetUserString("NPIDSystem");
            string syscode = "";

            if (sys == "-") return null;

            if (!sysCodes.ContainsKey(sys))
            {
                using (pnidEntities db = new pnidEntities())
                {
                    // A system not in the library has no code either.
                    syscode = db.pidSystem.FirstOrDefault(r => new int[] { 1, csAppConfig.CompanyID }.Contains(r.CompanyID) & r.Name == sys)?.Code;
                    sysCodes.Add(sys, syscode);
                }
            }
            
            pidObj.Attributes.SetUserString("NPIDSysCode", sysCodes[sys]);
            pidObj.CommitChanges();
            
            return sysCodes[sys];
        }

        //controls max count of related sys dims, if an item is deleted, number should be decreased
        //According to calculated count value, count value changes. Existing count may have to decrease when an item is deleted. e.g count may be 5 then should be 4 after deletion
        private Dictionary<string, countLabelInfo> updateForPreDeleted(Dictionary<string, countLabelInfo> objCounts, Rhino.RhinoDoc doc)
        {
            // Works on the group prefixes of the groups found so far, not on the full keys.
            string[] keys = objCounts.Values.Select(r => r.compID).ToArray();

            //foreach unique dimension
            foreach (string key in keys)
            {
                //get all labels starting with dim
                var lbls = doc.Objects.FindByObjectType(Rhino.DocObjects.ObjectType.InstanceReference).Where(r => r.Attributes.GetUserString("NPIDlabel") != null).Where(r => r.Attributes.GetUserString("NPIDlabel").Split("-".ToArray())[0].Replace(" ", "") == key).ToArray();
                // max starts at 1. For example, labels VHW11-2 and VHW11-5 give a count of 5, so
                // the next block becomes VHW11-6; a prefix with no labels left keeps a count of 1.
                int max = 1;

                //find max number to assign
                foreach (var b in lbls)
                {
                    // Takes the text after the last dash; a non-numeric suffix makes
                    // Convert.ToInt32 throw.
                    int num = Convert.ToInt32(b.Attributes.GetUserString("NPIDlabel").Split("-".ToArray()).Last().Replace(" ", ""));

                    if (num > max)
                    {
                        max = num;
                    }
                }

                // Only the first group found with this prefix gets the new count.
                objCounts.Where(r => r.Value.compID == key).FirstOrDefault().Value.count = max;
            }

            return objCounts;
        }

        /// <summary>
        /// Rebuilds the BOM table only when a predefined position is set. Old table parts are
        /// deleted, component data is recounted from the document into FormCreateBOM.compInfos, and
        /// a new table is drawn at that point using the saved sizes. Convert.ToInt32 rounds the
        /// coordinates to whole numbers.
        /// </summary>
        private void checkTable(Rhino.RhinoDoc doc)
        {
            csLogger.log("Checking BOM table");
            var bomPosition = CmdCreateBOM.getPreDefinedBOMParameters();

            if (bomPosition == Rhino.Geometry.Point3d.Unset) return;

            //delete preexisting 
            var existBOM = doc.Objects.FindByUserString("isNPIDTablePart", "true", true);

            foreach (var obj in existBOM) doc.Objects.Delete(obj, true, true);

            FormCreateBOM.compInfos = CmdCreateBOM.countPIDComps(doc);
            FormCreateBOM.AddBOMTableToDoc(Convert.ToInt32(bomPosition.X), Convert.ToInt32(bomPosition.Y),
                Properties.Settings.Default.createBOMVerticalUnitLength,
                Properties.Settings.Default.createBOMHorizontalUnitLength,
                Properties.Settings.Default.createBOMHeaderTextHeight,
                Properties.Settings.Default.createBOMHeaderTextScale,
                Properties.Settings.Default.createBOMRowTextHeight,
                Properties.Settings.Default.createBOMRowTextScale);

            doc.Views.Redraw();
        }

        /// <summary>
        /// If a text tagged NPIDLabelFor with this block's ID exists, only its wording changes, and
        /// its position, height and scale stay as they were. Otherwise a new centred text is added
        /// on a world-XY plane at the bounding-box centre, shifted textSpacing along Y. It is
        /// coloured from the layer NPID::system and placed on the component's LABEL layer.
        /// </summary>
        private void setText(string label, Rhino.DocObjects.RhinoObject pidObj, double textSize, double textSpacing, double textScale)
        {
            Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
            var bb = pidObj.Geometry.GetBoundingBox(true);            

            var p1 = bb.ClosestPoint(new Rhino.Geometry.Point3d(-999999, 0, 0));
            var p2 = bb.ClosestPoint(new Rhino.Geometry.Point3d(999999, 0, 0));

            double length = p2.X - p1.X;

            var p3 = bb.ClosestPoint(new Rhino.Geometry.Point3d(0, -999999, 0));
            var p4 = bb.ClosestPoint(new Rhino.Geometry.Point3d(0, 999999, 0));

            double width = p4.Y - p3.Y;

            var plane = new Rhino.Geometry.Plane(bb.Center + new Rhino.Geometry.Point3d(0, textSpacing, 0),
                Rhino.Geometry.Vector3d.XAxis, Rhino.Geometry.Vector3d.YAxis);                      
            
            var labelColor = doc.Layers[doc.Layers.FindByFullPath("NPID::" + pidObj.Attributes.GetUserString("NPIDSystem"), -2)].Color;
            var textDim = doc.Objects.FindByUserString("NPIDLabelFor", pidObj.Id.ToString(), true);
            
            if (textDim.Count() != 0)
            {
                //change text of label client record
                (textDim[0] as Rhino.DocObjects.TextObject).TextGeometry.Text = label;
                textDim[0].CommitChanges();
            }
            else
            {
                var textDimID = doc.Objects.AddText(label, plane, textSize, "Arial",
                        false, false, Rhino.Geometry.TextJustification.Center | Rhino.Geometry.TextJustification.Middle
                        , new Rhino.DocObjects.ObjectAttributes() { ColorSource = Rhino.DocObjects.ObjectColorSource.ColorFromObject, ObjectColor = labelColor });

                var labelObj = new Rhino.DocObjects.ObjRef(textDimID).Object();

                labelObj.Attributes.SetUserString("NPIDLabelFor", pidObj.Id.ToString());

                (labelObj as Rhino.DocObjects.TextObject).TextGeometry.DimensionScale = textScale;

                labelObj.Attributes.LayerIndex = Logic.Handlers.csLayerHandler.getComponentLayerIndex(pidObj.Attributes.GetUserString("NPIDSystem"),
                                                        pidObj.Attributes.GetUserString("NPIDType"), "LABEL");

                labelObj.CommitChanges();
            }
        }
    }    
}
