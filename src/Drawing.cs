/*
 * Drawing record: names with Tr counterparts, a parent name and number, yacht type, length
 * condition, and the flags CE, RINA and BV.
 */
namespace ObvaDex
{
     public partial class Drawing
     {
        public int ID { get; set; }
        public string Name { get; set; }
        public string YachtType { get; set; }
        public string LengthCondition { get; set; }
        public string NameTr { get; set; }
        public string ParentName { get; set; }
        public string ParentNameTr { get; set; }
        public int ParentNumber { get; set; }
        public int Number { get; set; }
        public bool CE { get; set; }
        public bool RINA { get; set; }
        public bool BV { get; set; }
     }
}
