using Valsadex.Data.API;

namespace Valsadex.Data.Repositories
{
    /// <summary>
    /// The factory hands it out; the services call none of its members.
    /// </summary>
    public class ExternalApplicationRepository : IExternalApplicationRepository
    {
    }
}
