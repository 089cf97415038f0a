/*
 * Rhino command that writes the geometry of a chosen block instance back to its library record. It
 * reads the instance's NPIDComponentID as an integer and loads the Component row with that ID. If
 * the row's showTo equals csAppConfig.CompanyID, it replaces Data with csMethods.Serialize of the
 * instance and saves. A non-component pick, a missing row or another company's row shows a message
 * and returns Failure.
 */
using System;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Geometry;
using Rhino.DocObjects;

namespace ObvaDex
{
    public class CmdUpdateComponentGeometry : Command
    {
        static CmdUpdateComponentGeometry _instance;
        public CmdUpdateComponentGeometry()
        {
            _instance = this;
        }

        public static CmdUpdateComponentGeometry Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidUpdateComponentGeometry"; }
        }


        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            int compID;
            Result res;
            ObjRef selObj;

            // Only block instances can be picked; a cancel or other non-success result is passed
            // back unchanged.
            res = Rhino.Input.RhinoGet.GetOneObject("Select object", false, ObjectType.InstanceReference, out selObj);
            if (res != Rhino.Commands.Result.Success) return res;

            string compIDStr = selObj.Object().Attributes.GetUserString("NPIDComponentID");
            if (compIDStr == null)
            {
                csLogger.msgBox("Please select PID component!");
                return Rhino.Commands.Result.Failure;
            }
            // A tag that is not an integer makes Convert.ToInt32 throw, and nothing here catches
            // it.
            compID = Convert.ToInt32(compIDStr);

            var obj = selObj.Object();
            obj.CommitChanges();


            using (pnidEntities db = new pnidEntities())
            {
                // FirstOrDefault gives null when no row has this ID.
                Component comp = db.Component.Where(r => r.ID == compID).FirstOrDefault();

                // A component no longer in the library is not this company's to update.
                if (comp?.showTo != csAppConfig.CompanyID)
                {
                    csLogger.msgBox("You don't have access to update this geometry!");
                    return Rhino.Commands.Result.Failure;
                }

                // Serialize can return an empty array for a block with no geometry, or null if
                // serialization fails; either value is stored as is.
                comp.Data = csMethods.Serialize(obj);
                db.SaveChanges();
                csLogger.msgBox("Component geometry updated!");
            }
            doc.Views.Redraw();
            return Rhino.Commands.Result.Success;
        }
    }
}
