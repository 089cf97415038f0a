/*
 * One brand row of the pnid database, as listed by the settings form.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
    public partial class pidBrand
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int AddedBy { get; set; }
        public int ShowTo { get; set; }
    }
}
