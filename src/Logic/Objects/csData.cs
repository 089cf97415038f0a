/*
 * Pairs inch size names with DN size names in a static dictionary. Keys must match exactly,
 * including the space in mixed sizes such as 1 1/2 and the closing inch mark.
 */
using System.Collections.Generic;

namespace ObvaDex.Logic.Objects
{
    internal class csData
    {
        public csData() { }

        internal static Dictionary<string, string> dimInchMMpairs = new Dictionary<string, string>()
        {
             {"1/4\"","DN8"},
             {"3/8\"","DN10"},
             {"1/2\"","DN15"},
             {"3/4\"","DN20"},
             {"1\"","DN25"},
             {"1 1/4\"","DN32"},
             {"1 1/2\"","DN40"},
             {"2\"","DN50"},
             {"2 1/2\"","DN65"},
             {"3\"","DN80"},
             {"4\"","DN100"},
             {"5\"","DN125"},
             {"6\"","DN150"}
        };
    }
}
