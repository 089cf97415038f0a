/*
 * Reads and writes brand records through the pnidEntities context, and each call opens and
 * disposes its own context. Lookups and the duplicate check see only brands whose ShowTo is 1 or
 * the configured company ID, while new brands are stamped with that company ID alone. Failures
 * come back as result codes, not exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaDex.Logic.Objects;

namespace ObvaDex.DataAccessLayer
{
    internal class repoBrand
    {
        internal static csEnums.DatabaseRecordCreateResult Create(string name)
        {
            using (var db = new pnidEntities())
            {
                // A name already visible to this company, under ShowTo 1 or its own ID, counts as
                // a duplicate; names of brands shown to other companies can be reused.
                var rec = db.pidBrand.Where(r => r.Name == name & new[] {1, csAppConfig.CompanyID }.Contains(r.ShowTo)).FirstOrDefault();
                
                if (rec != null)
                    return csEnums.DatabaseRecordCreateResult.AlreadyExist;

                try
                {
                    // AddedBy and ShowTo both take the company ID, so GetRecords lists the new
                    // brand for this company.
                    db.pidBrand.Add(new pidBrand { Name = name, AddedBy= csAppConfig.CompanyID, ShowTo= csAppConfig.CompanyID });
                    db.SaveChanges();
                    return csEnums.DatabaseRecordCreateResult.Successful;
                }

                catch { return csEnums.DatabaseRecordCreateResult.Failed; }
            }
        }

        /// <summary>
        /// Deletes every brand whose ID is in recIDs. IDs that match nothing are ignored, so an
        /// empty list still yields Successful; any exception from SaveChanges becomes Failed.
        /// </summary>
        internal static csEnums.DatabaseRecordDeleteResult Delete(List<int> recIDs)
        {
            using (var db = new pnidEntities())
            {
                try
                {
                    db.pidBrand.RemoveRange(db.pidBrand.Where(r => recIDs.Contains(r.ID)));
                    db.SaveChanges();
                    return csEnums.DatabaseRecordDeleteResult.Successful;
                }

                catch { return csEnums.DatabaseRecordDeleteResult.Failed; }
            }
        }

        internal static List<pidBrand> GetRecords()
        {
            using(var db = new pnidEntities())
            {
                // ToList runs the query before the context is disposed, so callers get a loaded
                // list.
                return db.pidBrand.Where(r => new[] {1, csAppConfig.CompanyID }.Contains(r.ShowTo)).OrderBy(r => r.Name).ToList();
            }
        }
    }
}
