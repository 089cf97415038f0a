/*
 * An Entity Framework context over the pnid SQLite file, with the same setup as generalEntities.
 * Each instance opens its own connection from csAppConfig.pidStr, so that string must be set, as
 * OnLoad does, before the first context is built. The context exposes ten tables. It maps by hand
 * the three relations whose key columns are not named the way the convention expects.
 */
namespace ObvaDex
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.ModelConfiguration.Conventions;
    using System.Data.SQLite;

    /// <summary>
    /// Library and project data, read from the SQLite file named by csAppConfig.pidStr.
    /// </summary>
    [DbConfigurationType(typeof(csDbConfiguration))]
    public partial class pnidEntities : DbContext
    {
        /// <summary>
        /// A static constructor runs once for the type, before the first instance is made, so the
        /// initializer is switched off before any query.
        /// </summary>
        static pnidEntities()
        {
            // The schema comes from Database/pnid.sql; the context never creates or checks it.
            Database.SetInitializer<pnidEntities>(null);
        }

        /// <summary>
        /// The true flag gives the connection to the context, which disposes of it along with
        /// itself.
        /// </summary>
        public pnidEntities()
            : base(new SQLiteConnection(csAppConfig.pidStr), true)
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Table names are the class names.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            // Foreign keys whose names do not follow the convention.
            modelBuilder.Entity<projectComponent>()
                .HasRequired(r => r.pidBrand)
                .WithMany()
                .HasForeignKey(r => r.BrandID);

            // Naming both ends makes Component.projectComponent the inverse of
            // projectComponent.Component, so it is not read as a second, separate relation.
            modelBuilder.Entity<projectComponent>()
                .HasRequired(r => r.Component)
                .WithMany(r => r.projectComponent)
                .HasForeignKey(r => r.ComponentID);

            // Component.showTo holds a pidCompany ID; HasRequired means each component must refer
            // to an existing company.
            modelBuilder.Entity<Component>()
                .HasRequired(r => r.pidCompany)
                .WithMany(r => r.Component)
                .HasForeignKey(r => r.showTo);
        }
    
        public virtual DbSet<Component> Component { get; set; }
        public virtual DbSet<pidBrand> pidBrand { get; set; }
        public virtual DbSet<pidDimension> pidDimension { get; set; }
        public virtual DbSet<pidSystem> pidSystem { get; set; }
        public virtual DbSet<pidMaterial> pidMaterial { get; set; }
        public virtual DbSet<pidConnType> pidConnType { get; set; }
        public virtual DbSet<pidCompany> pidCompany { get; set; }
        public virtual DbSet<projectComponent> projectComponent { get; set; }
        public virtual DbSet<pipeLine> pipeLine { get; set; }
        public virtual DbSet<pidProject> pidProject { get; set; }
    }
}
