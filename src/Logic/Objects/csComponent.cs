/*
 * Plain holder that pairs a component's ID with its name.
 */
namespace ObvaDex.Logic.Objects
{
    internal class csComponent
    {
        public csComponent() { }

        internal int ID { get; set; }
        internal string Name { get; set; }
    }
}
