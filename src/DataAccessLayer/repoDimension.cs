/*
 * Loads every dimension record and returns them in display order. Names made only of digits and
 * the stripped marks are sorted by value in groups, and the rest follow alphabetically. Each group
 * is appended in turn to one list, and the later groups skip entries an earlier group already
 * took.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaDex.Logic.Objects;

namespace ObvaDex.DataAccessLayer
{
    internal class repoDimension
    {
        internal static object GetRecords()
        {
            using (var db = new pnidEntities())
            {
                var dimList = db.pidDimension.ToList();

                // After removing DN, spaces, slashes, inch marks, Ø and x, a name with any
                // non-digit left goes to the alphabetical tail: "DN 50" strips to "50" and stays
                // numeric, while "DN15.5" keeps the dot and does not.
                var dimList_alphabetical = dimList.Where(r => r.Name.Replace("DN", "").Replace(" ", "").Replace("/", "").Replace("\"", "").Replace("Ø", "").Replace("x", "").Any(c => !Char.IsDigit(c))).OrderBy(r => r.Name).ToList();
                // Except matches on the record instances themselves, which works because both
                // lists come from the same dimList.
                var dimList_numeric = dimList.Except(dimList_alphabetical).ToList();

                var cleanList = new List<pidDimension>();

                // DN sizes come first, ordered by the stripped number, so DN8 comes before DN100
                // instead of after it as text order would put it.
                cleanList.AddRange
                (
                    dimList_numeric.Where(r => r.Name.StartsWith("DN")).OrderBy(r => Double.Parse(r.Name.Replace("DN", "").Replace(" ", "").Replace("/", "").Replace("\"", "").Replace("Ø", "").Replace("x", ""))).ToList()
                );

                // Ø sizes come next. A name cannot start with both DN and Ø, so this group never
                // repeats the previous one.
                cleanList.AddRange
                (
                    dimList_numeric.Where(r => r.Name.StartsWith("Ø")).OrderBy(r => Double.Parse(r.Name.Replace("DN", "").Replace(" ", "").Replace("/", "").Replace("\"", "").Replace("Ø", "").Replace("x", ""))).ToList()
                ); 

                cleanList.AddRange
                (
                    // Inch sizes by value, "1 1/2\"" as 1.5; a reducer such as 1\"x3/4\" by its first size.
                    dimList_numeric.Except(cleanList).Where(r => r.Name.Contains("\"")).OrderBy(r => r.Name.Split('x')[0].Replace("\"", "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Sum(p => p.Split('/').Select(Double.Parse).Aggregate((a, b) => a / b))).ToList()
                );

                // The remaining names that contain an x are ordered by the digits of both sizes
                // joined together, so "10x2" sorts as 102.
                cleanList.AddRange
                (
                    dimList_numeric.Except(cleanList).Where(r => r.Name.Contains("x")).OrderBy(r => Double.Parse(r.Name.Replace("DN", "").Replace(" ", "").Replace("/", "").Replace("\"", "").Replace("Ø", "").Replace("x", ""))).ToList()
                );

                // Any numeric name not caught above, such as a bare number, is ordered by its
                // value.
                cleanList.AddRange
                (
                    dimList_numeric.Except(cleanList).OrderBy(r => Double.Parse(r.Name.Replace("DN", "").Replace(" ", "").Replace("/", "").Replace("\"", "").Replace("Ø", "").Replace("x", ""))).ToList()
                );

                // Names with non-digits left over close the list, in name order.
                cleanList.AddRange(dimList_alphabetical);
                

                return  cleanList;
            }
        }
    }
}
