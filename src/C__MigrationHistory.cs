/*
 * Plain record of one migration entry: an id, a context key, model bytes and a product version
 * string.
 */
namespace ObvaDex
{
     public partial class C__MigrationHistory
    {

        public string MigrationId { get; set; }
        public string ContextKey { get; set; }
        public byte[] Model { get; set; }
        public string ProductVersion { get; set; }
    }
}
