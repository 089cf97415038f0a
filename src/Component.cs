/*
 * Library component record: its type, name, serialized geometry in Data, an image, and showTo, the
 * company ID that decides who may update it.
 */
namespace ObvaDex
{
    using System;
    using System.Collections.Generic;
    
     public partial class Component
    {

        /// <summary>
        /// Starts projectComponent as an empty set, so new components never hold a null collection.
        /// </summary>
        public Component()
        {
            this.projectComponent = new HashSet<projectComponent>();
        }
    
        public int ID { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        public byte[] Image { get; set; }
        public int showTo { get; set; }
    
        public virtual pidCompany pidCompany { get; set; }
        public virtual ICollection<projectComponent> projectComponent { get; set; }
    }
}
