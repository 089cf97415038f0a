/*
 * Rhino command "npidAddSystemToLibrary". It only opens FormAddSystemToLibrary and reports success
 * at once, so all the work is done by that form after the command has finished.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;
using ObvaDex.Logic.Objects;
using ObvaDex.Logic;
using System.Windows.Forms;
using ObvaDex.Forms;

namespace ObvaDex
{
    public class CmdAddSystemToLibrary : Command
    {
        static CmdAddSystemToLibrary _instance;
        public CmdAddSystemToLibrary()
        {
            _instance = this;
        }

        ///<summary>The only instance of the CmdAddSystemToLibrary command.</summary>
        public static CmdAddSystemToLibrary Instance => _instance;

        public override string EnglishName
        {
            get { return "npidAddSystemToLibrary"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            var form = new FormAddSystemToLibrary();
            form.BringToFront();
            // Show is modeless, so RunCommand returns while the form stays open.
            form.Show();

            return Rhino.Commands.Result.Success;
        }
    }
}
