/*
 * Builds every repository on one SQLite database at construction. It first creates the schema with
 * a short-lived context, then hands the same options to each repository. Callers reach the
 * repositories through get-only properties for the factory's lifetime.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Data.Repositories;
using Valsadex.Services.Interfaces;

namespace Valsadex.Data
{
    /// <summary>
    /// The repositories on one SQLite database, given by its connection string, for example
    /// "Data Source=valsadex.db". The schema is created from the models where the file has none.
    /// </summary>
    public class RepositoryFactory : IRepositoryFactory
    {
        public RepositoryFactory(string connectionString)
        {
            // One options object carries the provider and the connection string, and every
            // repository except ExternalApplicationRepository gets this same instance.
            var options = new DbContextOptionsBuilder<ValsadexContext>().UseSqlite(connectionString).Options;
            // The using block disposes this context right after the schema check, so it keeps no
            // connection open.
            using (var db = new ValsadexContext(options))
            {
                // EnsureCreated does nothing when the database already exists, so model changes
                // never alter the tables of an existing file; it has to run before any repository
                // reads or writes.
                db.Database.EnsureCreated();
            }
            UserRepository = new UserRepository(options);
            // Constructed without arguments, so it takes none of the options above.
            ExternalApplicationRepository = new ExternalApplicationRepository();
            CarRepository = new CarRepository(options);
            SecurityCodeRespository = new SecurityCodeRespository(options);
            CompanyRepository = new CompanyRepository(options);
            CompanyUserRespoitory = new CompanyUserRespoitory(options);
            OrdersRepository = new OrdersRepository(options);
            OrderImageRepository = new OrderImageRepository(options);
            PickupGroupRepository = new PickupGroupRepository(options);
            PostNumberRepository = new PostNumberRepository(options);
            CompanyPostNumberRepository = new CompanyPostNumberRepository(options);
            PickupImageRepository = new PickupImageRepository(options);
            CompanyPickupGroupRepository = new CompanyPickupGroupRepository(options);
            PickupRouteRepository = new PickupRouteRepository(options);
            OrderIssueMessageRepository = new OrderIssueMessageRepository(options);
            OrderLogRepository = new OrderLogRepository(options);
            CompanySmsSettingRepository = new CompanySmsSettingRepository(options);
        }

        /// <summary>
        /// Each property is assigned once in the constructor, so a factory always hands out the
        /// same repository objects.
        /// </summary>
        public IUserRepository UserRepository { get; }
        public IExternalApplicationRepository ExternalApplicationRepository { get; }
        public ICarRepository CarRepository { get; }
        public ISecurityCodeRespository SecurityCodeRespository { get; }
        public ICompanyRepository CompanyRepository { get; }
        public ICompanyUserRespoitory CompanyUserRespoitory { get; }
        public IOrdersRepository OrdersRepository { get; }
        public IOrderImageRepository OrderImageRepository { get; }
        public IPickupGroupRepository PickupGroupRepository { get; }
        public IPostNumberRepository PostNumberRepository { get; }
        public ICompanyPostNumberRepository CompanyPostNumberRepository { get; }
        public IPickupImageRepository PickupImageRepository { get; }
        public ICompanyPickupGroupRepository CompanyPickupGroupRepository { get; }
        public IPickupRouteRepository PickupRouteRepository { get; }
        public IOrderIssueMessageRepository OrderIssueMessageRepository { get; }
        public IOrderLogRepository OrderLogRepository { get; }
        public ICompanySmsSettingRepository CompanySmsSettingRepository { get; }
    }
}
