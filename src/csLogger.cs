/*
 * Writes "[ObvaDex]"-prefixed lines to the Rhino command line while printDevLog is true, and shows
 * modal message boxes owned by a temporary topmost form.
 */
using Rhino;

namespace ObvaDex
{
    class csLogger
    {
        internal static bool printDevLog = true;

        internal static void log(string log)
        {
            if (printDevLog) { RhinoApp.WriteLine("[ObvaDex] " + log); }
        }

        internal static void msgBox(string msg)
        {
            // The hidden topmost owner keeps the box above other windows and is disposed when the
            // box closes.
            using (var owner = new System.Windows.Forms.Form() { TopMost = true, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen })
                System.Windows.Forms.MessageBox.Show(
                    owner,
                    msg,
                    "ObvaDex");
        }
    }
}
