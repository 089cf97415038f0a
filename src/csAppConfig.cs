/*
 * Holds process-wide values such as CompanyID and checks the plugin version against the server.
 * ControlVersion reads the ObvaDex FixedVersion parameter through generalEntities. If that version
 * differs from the local fixedVersion setting and is not the one stored in dontShowVersion, it
 * puts the version and its unescaped info text into ObvaDexPlugIn.version and versionInfo. Any
 * exception is logged as a connection failure and otherwise ignored.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using System.Drawing.Imaging;

namespace ObvaDex
{
    class csAppConfig
    {
        internal static int CompanyID;
        internal static string pidStr;
        internal static string generalStr;

        public static void ControlVersion()
        {
            string compVersion = Properties.Settings.Default.fixedVersion;

            using (generalEntities gDB = new generalEntities())
            {
                try
                {
                   var fixedVersionDB = gDB.PluginParameter.Where(r => r.Plugin == "ObvaDex" & r.Name == "FixedVersion").FirstOrDefault();

                    // With no parameter row on the server, the check ends silently and the plugin
                    // fields stay unchanged.
                    if (fixedVersionDB == null) return;

                    if (fixedVersionDB.Value == compVersion)
                    {
                        csLogger.log("ObvaDex is up to date.");
                        return;
                    }

                    // dontShowVersion holds a version the user chose to skip; a match ends the
                    // check without setting anything.
                    if (Properties.Settings.Default.dontShowVersion == fixedVersionDB.Value) return;

                    // Regex.Unescape turns escape sequences such as \n in the stored text into
                    // real characters.
                    string info = Regex.Unescape(fixedVersionDB.Info);

                    ObvaDexPlugIn.version = fixedVersionDB.Value;
                    ObvaDexPlugIn.versionInfo = info;
                }
                catch (Exception)
                {
                    csLogger.log("Failed to connect to server");
                    return;
                }
            }
        }
    }
}
