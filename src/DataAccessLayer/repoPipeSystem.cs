/*
 * Returns the pipe systems whose CompanyID is 1 or the configured company ID, sorted by name and
 * loaded into a list before the context is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaDex.Logic.Objects;

namespace ObvaDex.DataAccessLayer
{
    internal class repoPipeSystem
    {
        internal static List<pidSystem> GetRecords()
        {
            using (var db = new pnidEntities())
            {
                return db.pidSystem.Where(r => new[] { 1, csAppConfig.CompanyID }.Contains(r.CompanyID)).OrderBy(r => r.Name).ToList();
            }
        }
    }
}
