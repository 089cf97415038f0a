namespace ObvaDex
{
    using System;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Infrastructure;
    using System.Data.SQLite;
    using System.Data.SQLite.EF6;

    /// <summary>
    /// Entity Framework settings for the SQLite databases. A plug-in has no config file of its
    /// own, so the provider is registered here and the contexts name this class.
    /// </summary>
    public class csDbConfiguration : DbConfiguration
    {
        public csDbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderFactoryResolver(new csProviderFactoryResolver());
        }

        /// <summary>
        /// Gives the factory of a connection without looking it up in the machine's registered
        /// providers, where SQLite is not listed.
        /// </summary>
        private class csProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                if (connection is SQLiteConnection)
                    return SQLiteFactory.Instance;

                return EntityProviderFactory.Instance;
            }
        }
    }
}
