/*
 * Result codes for the data-access methods; the brand repository returns only Successful,
 * AlreadyExist and Failed.
 */
namespace ObvaDex.Logic.Objects
{
    internal class csEnums
    {
        public csEnums() { }

        internal enum DatabaseRecordDeleteResult { Successful, HasConnections, Failed, NotAllowed }
        internal enum DatabaseRecordUpdateResult { Successful, HasConnections, Failed, NotAllowed }
        internal enum DatabaseRecordCreateResult { Successful, AlreadyExist, Failed }
    }
}
