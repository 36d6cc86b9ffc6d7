/*
 * Maps each domain model to a table of the SQLite database; RepositoryFactory builds its options
 * and gives the same options to the repositories.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Domain.Models;

namespace Valsadex.Data
{
    /// <summary>
    /// One set for each stored model; every model is keyed by its string Id.
    /// </summary>
    public class ValsadexContext : DbContext
    {
        /// <summary>
        /// The options carry the provider and the connection string; RepositoryFactory builds them
        /// with UseSqlite.
        /// </summary>
        public ValsadexContext(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        /// <summary>
        /// By EF Core convention each table takes the name of its set property, so renaming a
        /// property changes a table name that an existing database file will not have.
        /// </summary>
        public DbSet<User> Users { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<CompanyUser> CompanyUsers { get; set; }
        public DbSet<Car> Cars { get; set; }
        public DbSet<SecurityCode> SecurityCodes { get; set; }
        public DbSet<PostNumber> PostNumbers { get; set; }
        public DbSet<CompanyPostNumber> CompanyPostNumbers { get; set; }
        public DbSet<PickupGroup> PickupGroups { get; set; }
        public DbSet<CompanyPickupGroup> CompanyPickupGroups { get; set; }
        public DbSet<PickupRoute> PickupRoutes { get; set; }
        public DbSet<PickupOrder> PickupOrders { get; set; }
        public DbSet<OrderImage> OrderImages { get; set; }
        public DbSet<PickupImage> PickupImages { get; set; }
        public DbSet<OrderIssueMessage> OrderIssueMessages { get; set; }
        public DbSet<OrderLog> OrderLogs { get; set; }
        public DbSet<CompanySmsSetting> CompanySmsSettings { get; set; }
    }
}
