/*
 * One component placed in a project: its library Component and brand, plus plain integer links to
 * the project, system, dimension, material and connection type.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
    public partial class projectComponent
    {
        public int ID { get; set; }
        public int ComponentID { get; set; }
        public int ProjectID { get; set; }
        public string Label { get; set; }
        public string Guid { get; set; }
        public double Scale { get; set; }
        public int SystemID { get; set; }
        public int DimensionID { get; set; }
        public int MaterialID { get; set; }
        public int ConnTypeID { get; set; }
        public int BrandID { get; set; }
        public string Model { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// onPipe is nullable, so a row may leave it empty.
        /// </summary>
        public Nullable<int> onPipe { get; set; }
    
        /// <summary>
        /// Both navigations are mapped as required in pnidEntities, through BrandID and
        /// ComponentID.
        /// </summary>
        public virtual pidBrand pidBrand { get; set; }
        public virtual Component Component { get; set; }
    }
}
