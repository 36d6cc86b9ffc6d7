namespace Valsadex.Data.API
{
    /// <summary>
    /// Named by the repository factory; the services call none of its members.
    /// </summary>
    public interface IExternalApplicationRepository
    {
    }
}
