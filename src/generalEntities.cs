namespace ObvaDex
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.ModelConfiguration.Conventions;
    using System.Data.SQLite;

    /// <summary>
    /// Plug-in parameters, read from the SQLite file named by csAppConfig.generalStr.
    /// </summary>
    [DbConfigurationType(typeof(csDbConfiguration))]
    public partial class generalEntities : DbContext
    {
        static generalEntities()
        {
            // The schema comes from Database/general.sql; the context never creates or checks it.
            Database.SetInitializer<generalEntities>(null);
        }

        public generalEntities()
            : base(new SQLiteConnection(csAppConfig.generalStr), true)
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Table names are the class names.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    
        public virtual DbSet<PluginParameter> PluginParameter { get; set; }
    }
}
