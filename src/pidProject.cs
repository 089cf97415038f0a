/*
 * A project row; CompanyID is a plain integer with no mapped navigation.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
    public partial class pidProject
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int CompanyID { get; set; }
    }
}
