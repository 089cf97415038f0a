/*
 * A system row with name and code; CompanyID is a plain integer with no mapped navigation.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
    public partial class pidSystem
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int CompanyID { get; set; }
    }
}
