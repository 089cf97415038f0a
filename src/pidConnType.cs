/*
 * A connection type row of the pnid database: ID and name.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
    public partial class pidConnType
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
