/*
 * Deletes every object with an NPIDLabelFor user string whose value does not equal the ObjectId
 * text of any object in pidObjs, so labels for components missing from that array are removed.
 */
using System;
using System.Linq;
using Rhino;
using Rhino.DocObjects;

namespace ObvaDex.Logic.Handlers
{
    internal class csLabelHandler
    {
        internal static void CleanNotLinkedLabels(RhinoDoc doc, RhinoObject[] pidObjs)
        {
            var labelObjs = doc.Objects.FindByObjectType(ObjectType.AnyObject).Where(r => r.Attributes.GetUserString("NPIDLabelFor") != null).ToList();
            // IDs are compared as Guid.ToString text, so label strings must be stored in that same
            // format to match.
            var pidObjIDs = pidObjs.Select(r => r.Attributes.ObjectId.ToString()).ToList();
            var labelToRemove = labelObjs.Where(r => !pidObjIDs.Contains(r.Attributes.GetUserString("NPIDLabelFor"))).ToList();
            foreach (var item in labelToRemove) doc.Objects.Delete(item, true, true);
        }
    }
}
