/*
 * A pipe line row whose system, project and dimension links are plain integer IDs.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
    public partial class pipeLine
    {
        public int ID { get; set; }
        public string Label { get; set; }
        public int SystemID { get; set; }
        public int ProjectID { get; set; }
        public int DimensionID { get; set; }
        /// <summary>
        /// Nullable, so a line may be stored without a material.
        /// </summary>
        public Nullable<int> MaterialID { get; set; }
    }
}
