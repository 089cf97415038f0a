/*
 * A dimension row of the pnid database: ID and name.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
    public partial class pidDimension
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
