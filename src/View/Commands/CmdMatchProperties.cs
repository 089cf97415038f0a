/*
 * Rhino command npidMatchProperties, which copies chosen NPID properties from one component block
 * to other blocks. The user picks a source instance reference flagged isNPIDBlock, then picks
 * targets while toggling nine options whose Yes/No states live in the application Settings. For
 * each target, the enabled groups of user strings are copied from the source, and scale is applied
 * last through csGeometryHandler.ApplyScale. csEventHandler.ListenOnSelect is off while targets
 * are picked and is turned back on at the end or on cancel.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using ObvaDex.Logic.Handlers;
using ObvaDex.Properties;

namespace ObvaDex.View.Commands
{
    public class CmdMatchProperties : Command
    {
        public CmdMatchProperties()
        {
            _instance = this;
        }

        static CmdMatchProperties _instance;
        public static CmdMatchProperties Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidMatchProperties"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ObjRef objRef;
            var rc = RhinoGet.GetOneObject("Select source object", false, ObjectType.InstanceReference, out objRef);
            if (rc != Result.Success) return rc;

            var objToMatch = objRef.Object();

            // Only an instance reference whose isNPIDBlock user string is exactly "true" is
            // accepted as the source; anything else shows a message and fails.
            if (objToMatch.Attributes.GetUserString("isNPIDBlock") != "true")
            {
                csLogger.msgBox("PLEASE SELECT A PID COMPONENT");
                return Result.Failure;
            }

            doc.Objects.UnselectAll();
            doc.Views.Redraw();

            csEventHandler.ListenOnSelect = false;
            ObjRef[] objsToMatch;
            // Each pass builds a fresh GetObject so the options show the current Settings values.
            // Choosing an option toggles it, saves it and loops; picking objects leaves the loop;
            // any other result restores ListenOnSelect and cancels.
            while (true)
            {
                var getObject = new GetObject();
                getObject.SetCommandPrompt("Select object(s) to set properties");
                getObject.AcceptNothing(false);
                getObject.GeometryFilter = ObjectType.InstanceReference;

                // AddOption shows each stored Yes/No string as the option's current value, and the
                // order of these calls sets the indexes getOptions reads.
                getObject.AddOption("Scale", Settings.Default.matchPropScale);
                getObject.AddOption("System", Settings.Default.matchPropSystem);
                getObject.AddOption("Dimension", Settings.Default.matchPropDimension);
                getObject.AddOption("Material", Settings.Default.matchPropMaterial);
                getObject.AddOption("ConnectionType", Settings.Default.matchPropConnType);

                getObject.AddOption("Brand", Settings.Default.matchPropBrand);
                getObject.AddOption("Model", Settings.Default.matchPropModel);
                getObject.AddOption("Notes", Settings.Default.matchPropNotes);
                getObject.AddOption("Certification", Settings.Default.matchPropCertification);

                // GetMultiple(1, 0) needs at least one object and sets no upper limit.
                var res = getObject.GetMultiple(1, 0);
                if (res == GetResult.Option) { getOptions(getObject); continue; }
                else if (res == GetResult.Object) { objsToMatch = getObject.Objects(); break; }
                else { csEventHandler.ListenOnSelect = true; return Result.Cancel; }
            }


            foreach (var objRefToBeMatched in objsToMatch)
            {
                var objToBeMatched = objRefToBeMatched.Object();

                // System copies three strings: the name, NPIDSysCode and NPIDSysID. Dimension,
                // Material, ConnectionType and Brand each copy a name and its ID string, and
                // Model, Notes and Certification copy one string each. Any setting other than
                // exactly "Yes" skips its group.
                if (Settings.Default.matchPropSystem    == "Yes") { objToBeMatched.Attributes.SetUserString("NPIDSystem", objToMatch.Attributes.GetUserString("NPIDSystem")); objToBeMatched.Attributes.SetUserString("NPIDSysCode", objToMatch.Attributes.GetUserString("NPIDSysCode")); objToBeMatched.Attributes.SetUserString("NPIDSysID", objToMatch.Attributes.GetUserString("NPIDSysID")); }
                if (Settings.Default.matchPropDimension == "Yes") { objToBeMatched.Attributes.SetUserString("NPIDDimension", objToMatch.Attributes.GetUserString("NPIDDimension")); objToBeMatched.Attributes.SetUserString("NPIDDimensionID", objToMatch.Attributes.GetUserString("NPIDDimensionID")); }
                if (Settings.Default.matchPropMaterial  == "Yes") { objToBeMatched.Attributes.SetUserString("NPIDMaterial", objToMatch.Attributes.GetUserString("NPIDMaterial")); objToBeMatched.Attributes.SetUserString("NPIDMaterialID", objToMatch.Attributes.GetUserString("NPIDMaterialID")); }
                if (Settings.Default.matchPropConnType  == "Yes") { objToBeMatched.Attributes.SetUserString("NPIDConnType", objToMatch.Attributes.GetUserString("NPIDConnType")); objToBeMatched.Attributes.SetUserString("NPIDConnTypeID", objToMatch.Attributes.GetUserString("NPIDConnTypeID")); }
                if (Settings.Default.matchPropBrand     == "Yes") { objToBeMatched.Attributes.SetUserString("NPIDBrand", objToMatch.Attributes.GetUserString("NPIDBrand")); objToBeMatched.Attributes.SetUserString("NPIDBrandID", objToMatch.Attributes.GetUserString("NPIDBrandID")); }

                if (Settings.Default.matchPropModel         == "Yes") objToBeMatched.Attributes.SetUserString("NPIDModel", objToMatch.Attributes.GetUserString("NPIDModel"));
                if (Settings.Default.matchPropNotes         == "Yes") objToBeMatched.Attributes.SetUserString("NPIDNote", objToMatch.Attributes.GetUserString("NPIDNote"));
                if (Settings.Default.matchPropCertification == "Yes") objToBeMatched.Attributes.SetUserString("NPIDCertified", objToMatch.Attributes.GetUserString("NPIDCertified"));

                // Attributes are committed before scaling. ApplyScale then replaces the object
                // with a transformed copy and writes NPIDScale on both the original and the copy.
                objToBeMatched.CommitChanges();

                // ApplyScale leaves targets without an NPIDOnPipeGuid unchanged, and does nothing
                // when the source has blank NPIDScale text.
                if (Settings.Default.matchPropScale == "Yes") csGeometryHandler.ApplyScale(objToBeMatched, objToMatch.Attributes.GetUserString("NPIDScale"));
            }

            csEventHandler.ListenOnSelect = true;
            csLogger.log("Properties matched.");
            return Result.Success;
        }

        /// <summary>
        /// Option indexes follow the AddOption order, from 1 for Scale to 9 for Certification, so
        /// adding or reordering options must be matched here. Yes flips to No and any other value
        /// flips to Yes, and each change is saved at once, so it persists into later runs of the
        /// command.
        /// </summary>
        private void getOptions(GetObject getObject)
        {
            var indexOption = getObject.OptionIndex();

            if      (indexOption == 1) { Settings.Default.matchPropScale           = (Settings.Default.matchPropScale == "Yes"          ? "No" : "Yes"); Settings.Default.Save(); }
            else if (indexOption == 2) { Settings.Default.matchPropSystem          = (Settings.Default.matchPropSystem == "Yes"         ? "No" : "Yes"); Settings.Default.Save(); }
            else if (indexOption == 3) { Settings.Default.matchPropDimension       = (Settings.Default.matchPropDimension == "Yes"      ? "No" : "Yes"); Settings.Default.Save(); }
            else if (indexOption == 4) { Settings.Default.matchPropMaterial        = (Settings.Default.matchPropMaterial == "Yes"       ? "No" : "Yes"); Settings.Default.Save(); }
            else if (indexOption == 5) { Settings.Default.matchPropConnType        = (Settings.Default.matchPropConnType == "Yes"       ? "No" : "Yes"); Settings.Default.Save(); }
            else if (indexOption == 6) { Settings.Default.matchPropBrand           = (Settings.Default.matchPropBrand == "Yes"          ? "No" : "Yes"); Settings.Default.Save(); }
            else if (indexOption == 7) { Settings.Default.matchPropModel           = (Settings.Default.matchPropModel == "Yes"          ? "No" : "Yes"); Settings.Default.Save(); }
            else if (indexOption == 8) { Settings.Default.matchPropNotes           = (Settings.Default.matchPropNotes == "Yes"          ? "No" : "Yes"); Settings.Default.Save(); }
            else if (indexOption == 9) { Settings.Default.matchPropCertification   = (Settings.Default.matchPropCertification == "Yes"  ? "No" : "Yes"); Settings.Default.Save(); }
        }
    }
}
