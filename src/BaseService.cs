/*
 * Stores the repository factory given at construction so derived services reach repositories
 * through one protected property.
 */
using Valsadex.Services.Interfaces;

namespace Valsadex.Services
{
    public abstract class BaseService
    {
        protected IRepositoryFactory RepositoryFactory { get; }

        public BaseService(IRepositoryFactory factory)
        {
            RepositoryFactory = factory;
        }
    }
}
