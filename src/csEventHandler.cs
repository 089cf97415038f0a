/*
 * Static handlers for Rhino document and command events that share static state between calls.
 * onBeginCommand records cmdName, and onAddObjects and controlInExplodeCmd read it to detect a
 * Copy or Explode in progress. onAddObjects strips label and table tags from new objects and,
 * during Copy, re-links a copied label text to the copied object. The selection handlers collect
 * selected objects tagged NPIDComponentID, open the ucBlockInfo panel if needed, store the objects
 * and their distinct block names in ucBlockInfo's static fields, then call updateData; when no
 * components remain, they call CompsReleased. Exploding tagged blocks sets undoExplode, so
 * onEndCommand shows a warning once.
 */
using Rhino.Commands;
using Rhino.DocObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaDex
{
    [CommandStyle(Style.ScriptRunner)]
    class csEventHandler
    {

        /// <summary>
        /// textGuid and objGuid hold the ids of a copied label text and a copied object between
        /// separate add events; Guid.Empty means that half has not arrived yet.
        /// </summary>
        static Guid textGuid = Guid.Empty;
        static Guid objGuid = Guid.Empty;

        /// <summary>
        /// Name of the last command started. It is not cleared when that command ends, so checks
        /// also call InCommand().
        /// </summary>
        internal static string cmdName;
        /// <summary>
        /// While false, onSelectObjects does nothing.
        /// </summary>
        internal static bool ListenOnSelect = true;
        /// <summary>
        /// Set when tagged blocks are exploded and cleared by onEndCommand after its message box.
        /// </summary>
        internal static bool undoExplode = false;


        internal static void onAddObjects(object sender, RhinoObjectEventArgs e)
        {
            // Objects added while a document is still initializing keep their tags, because the
            // method returns before any stripping.
            if (Rhino.RhinoDoc.ActiveDoc.IsInitializing) return;
            var obj = e.TheObject;

            var labelID = obj.Attributes.GetUserString("NPIDlabelID");
            if (labelID != null)
            {
                // When exactly two objects in the document carry this labelID, the new object
                // loses NPIDlabelID and NPIDlabel; with any other count both tags stay.
                var cntLabelParts = Rhino.RhinoDoc.ActiveDoc.Objects.FindByUserString("NPIDlabelID", labelID, true).Count();
                if (cntLabelParts == 2)
                {
                    obj.Attributes.DeleteUserString("NPIDlabelID");
                    obj.Attributes.DeleteUserString("NPIDlabel");
                    obj.CommitChanges();
                }
            }

            var isTableCellText = obj.Attributes.GetUserString("isNPIDTablePart");
            // Any non-blank isNPIDTablePart value means a table piece: every column, header and
            // topmost-line tag is removed along with the marker itself.
            if (!String.IsNullOrWhiteSpace(isTableCellText))
            {
                obj.Attributes.DeleteUserString("NPIDTableCol1");
                obj.Attributes.DeleteUserString("NPIDTableCol2");
                obj.Attributes.DeleteUserString("NPIDTableCol3");
                obj.Attributes.DeleteUserString("NPIDTableCol4");
                obj.Attributes.DeleteUserString("NPIDTableCol5");
                obj.Attributes.DeleteUserString("NPIDTableCol6");
                obj.Attributes.DeleteUserString("NPIDTableCol7");
                obj.Attributes.DeleteUserString("NPIDTableCol8");
                obj.Attributes.DeleteUserString("NPIDTableCol9");
                obj.Attributes.DeleteUserString("NPIDTableIDHeader");
                obj.Attributes.DeleteUserString("NPIDTableDESCRIPTIONHeader");
                obj.Attributes.DeleteUserString("NPIDTableQTYHeader");
                obj.Attributes.DeleteUserString("NPIDTableDIMENSIONHeader");
                obj.Attributes.DeleteUserString("NPIDTableCONNECTIONHeader");
                obj.Attributes.DeleteUserString("NPIDTableMATERIALHeader");
                obj.Attributes.DeleteUserString("NPIDTableBRANDHeader");
                obj.Attributes.DeleteUserString("NPIDTableMODELHeader");
                obj.Attributes.DeleteUserString("NPIDTableNOTESHeader");
                obj.Attributes.DeleteUserString("NPIDTableTopmostLine");
                obj.Attributes.DeleteUserString("isNPIDTablePart");
                obj.CommitChanges();
            }

            // Label re-linking happens only while Copy is running.
            if (Rhino.Commands.Command.InCommand() && cmdName == "Copy")
                controlCopyWithText(obj);
        }

        private static void controlCopyWithText(RhinoObject obj)
        {

            // causes infinite loop for below operations.
            Rhino.RhinoDoc.AddRhinoObject -= onAddObjects;

            // Pairing: if the copied block arrives first, objGuid takes its id and waits. When the
            // copied label text, still tagged with the old NPIDLabelFor, arrives next, its tag is
            // set to objGuid. If the text arrives first, the roles swap and the text found through
            // textGuid is updated. Both ids are then reset.
            var doc = Rhino.RhinoDoc.ActiveDoc;

            // Pairing runs only if some selected object is a text object; the loop body does not
            // use selectedObj itself, so the same check repeats per selected text until a pair
            // completes.
            var selectedObjs = doc.Objects.GetSelectedObjects(false, false).ToArray();
            foreach (var selectedObj in selectedObjs)
            {
                if (selectedObj is Rhino.DocObjects.TextObject)
                {
                    // Any added object that is not text counts as the object half of a pair.
                    if (obj as TextObject == null)
                    {
                        objGuid = obj.Id;

                        if (textGuid != Guid.Empty)
                        {
                            var objTemp = new ObjRef(textGuid).Object();
                            objTemp.Attributes.SetUserString("NPIDLabelFor", objGuid.ToString());
                            objTemp.CommitChanges();

                            textGuid = Guid.Empty;
                            objGuid = Guid.Empty;
                            break;
                        }
                    }
                    else if (obj is TextObject && obj.Attributes.GetUserString("NPIDLabelFor") != null)
                    {
                        textGuid = obj.Id;

                        if (objGuid != Guid.Empty)
                        {
                            obj.Attributes.SetUserString("NPIDLabelFor", objGuid.ToString());
                            obj.CommitChanges();

                            textGuid = Guid.Empty;
                            objGuid = Guid.Empty;
                            break;
                        }
                    }
                }
            }

            // Re-attached after the edits; every path reaches this line because the loop only
            // breaks and never returns.
            Rhino.RhinoDoc.AddRhinoObject += onAddObjects;
        }

        internal static void onSelectObjects(object sender, RhinoObjectSelectionEventArgs e)
        {
            if (!ListenOnSelect) return;

            // Only the objects in this event, not the whole selection, are checked at first.
            List<Rhino.DocObjects.RhinoObject> compObjs =
                e.RhinoObjects.Where(r => r.Attributes.GetUserString("NPIDComponentID") != null).ToList();

            var doc = Rhino.RhinoDoc.ActiveDoc;

            // The Explode check runs before the early return, so it sees this event's components.
            controlInExplodeCmd(compObjs);

            if (compObjs.Count == 0) return;

            Rhino.DocObjects.RhinoObject[] selObjs = doc.Objects.GetSelectedObjects(false, false).ToArray();

            ucBlockInfo.funcEntranceCounter = 1;

            // Recomputed from the whole selection, so the panel lists every selected component,
            // not only the ones just added.
            compObjs = selObjs.Where(r => r.Attributes.GetUserString("NPIDComponentID") != null).ToList();
            if (compObjs.Count == 0) return;

            Type ucBlockInfoType = typeof(ucBlockInfo);

            // If the panel is not open, it is registered and docked in the dock bar of the first
            // open panel. When no panel is open, panelIds[0] throws, and the catch opens it on its
            // own instead.
            Guid[] panelIds = Rhino.UI.Panels.GetOpenPanelIds();
            if (!panelIds.Contains(ucBlockInfo.PanelId))
            {
                Rhino.UI.Panels.RegisterPanel(ObvaDexPlugIn.Instance, ucBlockInfoType, "ObvaDex", Properties.Resources.ico_PID);

                try
                {
                    Rhino.UI.Panels.OpenPanel(Rhino.UI.Panels.PanelDockBar(panelIds[0]), ucBlockInfoType);
                }
                catch
                {
                    Rhino.UI.Panels.OpenPanel(ucBlockInfoType, true);
                }
            }

            // The cast means every tagged object is treated as a block instance; Distinct lists
            // each block name once.
            List<string> compNames = compObjs.Select(r => ((InstanceObject)r).InstanceDefinition.Name).Distinct().ToList();

            ucBlockInfo icPanel = Rhino.UI.Panels.GetPanel(ucBlockInfo.PanelId) as ucBlockInfo;
            // The panel receives its data through these static fields, which are set before
            // updateData is called.
            ucBlockInfo.selObjs = compObjs;
            ucBlockInfo.compNames = compNames.ToArray();
            ucBlockInfo.label = "testLabel";
            ucBlockInfo.type = "testTYPE";

            // A null panel only produces a log hint.
            if (icPanel == null)
                csLogger.log("Please open ObvaDex panel with 'ObvaDexCommand' command to see component details!");
            else
                icPanel.updateData();
        }

        private static void controlInExplodeCmd(List<RhinoObject> compObjs)
        {
            // Warns once per component selection made during Explode and sets the flag that
            // onEndCommand reports.
            if (Rhino.Commands.Command.InCommand() && cmdName == "Explode")
            {
                if (compObjs.Count > 0)
                {
                    csLogger.log("EXPLODED PID BLOCKS ARE NOT COUNTED FOR BOM TABLE!");
                    undoExplode = true;
                }       
            }
        }

        internal static void onEndCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandEnglishName == "Explode")
            {
                // The message box appears once per Explode, then the flag is cleared for the next
                // command.
                if (undoExplode)
                {
                    csLogger.msgBox("EXPLODED PID BLOCKS ARE NOT COUNTED FOR BOM TABLE!");
                    undoExplode = false;
                }
            }
        }

        internal static void onBeginCommand(object sender, CommandEventArgs e)
        {
            // Stored so onAddObjects and controlInExplodeCmd know which command is running.
            cmdName = e.CommandEnglishName;

            if (e.CommandEnglishName == "Explode")
            {
                var doc = Rhino.RhinoDoc.ActiveDoc;
                // This check reads the isNPIDBlock tag set to "true", while the selection path
                // reads NPIDComponentID.
                var compObjs = doc.Objects.GetSelectedObjects(false, false)
                    .Where(r => r is InstanceObject)
                    .Where(r => r.Attributes.GetUserString("isNPIDBlock") == "true").ToArray();
                if (compObjs.Count() > 0)
                {
                    undoExplode = true;
                    csLogger.log("EXPLODED PID BLOCKS ARE NOT COUNTED FOR BOM TABLE!");
                }

            }
        }

        internal static void onDeselectObjects(object sender, RhinoObjectSelectionEventArgs e)
        {

            // Uses what is still selected after the deselection, not the objects in the event.
            Rhino.DocObjects.RhinoObject[] selObjs = Rhino.RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).ToArray();
            List<RhinoObject> compObjs =
                 selObjs.Where(r => r.Attributes.GetUserString("NPIDComponentID") != null).ToList();


            // Only counts are compared: if the panel already holds as many components as remain
            // selected, nothing is updated.
            if (ucBlockInfo.selObjs.Count == compObjs.Count) return;


            ucBlockInfo icPanel = Rhino.UI.Panels.GetPanel(ucBlockInfo.PanelId) as ucBlockInfo;
            // With no component left selected, the panel is told to release its components.
            if (compObjs.Count == 0)
            {
                if (icPanel != null)
                    icPanel.CompsReleased();


                return;
            }

            Type ucBlockInfoType = typeof(ucBlockInfo);

            Guid[] panelIds = Rhino.UI.Panels.GetOpenPanelIds();
            // Same open-or-dock sequence as in onSelectObjects, with the same fallback when no
            // panel is open.
            if (!panelIds.Contains(ucBlockInfo.PanelId))
            {
                Rhino.UI.Panels.RegisterPanel(ObvaDexPlugIn.Instance, ucBlockInfoType, "ObvaDex", Properties.Resources.ico_PID);

                try
                {
                    Rhino.UI.Panels.OpenPanel(Rhino.UI.Panels.PanelDockBar(panelIds[0]), ucBlockInfoType);
                }
                catch
                {
                    Rhino.UI.Panels.OpenPanel(ucBlockInfoType, true);
                }
            }

            List<string> compNames = compObjs.Select(r => ((InstanceObject)r).InstanceDefinition.Name).Distinct().ToList();


            ucBlockInfo.selObjs = compObjs;
            ucBlockInfo.compNames = compNames.ToArray();
            ucBlockInfo.label = "testLabel";
            ucBlockInfo.type = "testTYPE";

            // icPanel was fetched before the open step, so a panel opened just above gets no
            // updateData call here.
            if (icPanel != null)
                icPanel.updateData();

        }

        internal static void onDeselectAllObjects(object sender, RhinoDeselectAllObjectsEventArgs e)
        {
            // Clearing the whole selection always releases the panel's components when the panel
            // exists.
            ucBlockInfo icPanel = Rhino.UI.Panels.GetPanel(ucBlockInfo.PanelId) as ucBlockInfo;
            if (icPanel != null)
                icPanel.CompsReleased();
        }
    }
}
