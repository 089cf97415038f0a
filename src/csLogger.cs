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
            System.Windows.Forms.MessageBox.Show(
                new System.Windows.Forms.Form() { TopMost = true, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen },
                msg,
                "ObvaDex");
        }
    }
}
