/*
 * A company row; its Component collection is the inverse of Component.showTo as mapped in
 * pnidEntities.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
    public partial class pidCompany
    {
        public pidCompany()
        {
            // Starts empty so a new instance never has a null collection.
            this.Component = new HashSet<Component>();
        }
    
        public int ID { get; set; }
        public string Name { get; set; }
    
        public virtual ICollection<Component> Component { get; set; }
    }
}
