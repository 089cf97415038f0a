/*
 * Opens the FormAddComponent window unless csFormHandler reports one already open, in which case
 * the command returns success without opening another.
 */
using Rhino;
using Rhino.Commands;
using ObvaDex.Logic.Handlers;

namespace ObvaDex
{
    public class CmdAddComponent : Command
    {
        private static CmdAddComponent _instance;
        public CmdAddComponent()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdAddComponent command.</summary>
        public static CmdAddComponent Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "npidAddComponent"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            bool exists;
            csFormHandler.CheckOpenForm(nameof(FormAddComponent), out exists);
            if (exists) { return Result.Success; }
            var form = new FormAddComponent(false);
            form.BringToFront();
            // Show opens the form modelessly, so the command ends while the form stays open.
            form.Show();
            return Result.Success;
        }
    }

}
