/*
 * Brings an already open Windows Forms window back into view, so the caller does not open a second
 * copy.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObvaDex.Logic.Handlers
{
    internal class csFormHandler
    {
        /// <summary>
        /// If a form named formName is open, it is centred on the screen under the mouse, restored,
        /// raised, made topmost and focused, and doReturn is set so the caller can return early.
        /// Otherwise doReturn stays false and nothing changes.
        /// </summary>
        internal static void CheckOpenForm(string formName, out bool doReturn)
        {
            doReturn = false;

            if (Application.OpenForms[formName] != null)
            {
                // The primary screen is the fallback when no screen's bounds touch the 10 by 10
                // box at the cursor position.
                System.Windows.Forms.Screen currentScreen = Screen.PrimaryScreen;

                foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
                {
                    if (screen.Bounds.IntersectsWith(new Rectangle(System.Windows.Forms.Cursor.Position, new Size(10, 10))))
                    {
                        currentScreen = screen; break;
                    }
                }

                // Centring uses the form's PreferredSize: on a screen at X 1920 that is 1920 wide,
                // an 800 wide form gets x = 1920 + (1920 - 800) / 2 = 2480.
                int x = currentScreen.Bounds.X + (currentScreen.Bounds.Width - Application.OpenForms[formName].PreferredSize.Width) / 2;
                int y = currentScreen.Bounds.Y + (currentScreen.Bounds.Height - Application.OpenForms[formName].PreferredSize.Height) / 2;
                Application.OpenForms[formName].Location = new Point(x, y);

                Application.OpenForms[formName].WindowState = FormWindowState.Normal;
                Application.OpenForms[formName].BringToFront();
                Application.OpenForms[formName].TopMost = true;
                Application.OpenForms[formName].Focus();
                doReturn = true;
            }
        }
    }
}
