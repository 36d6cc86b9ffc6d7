namespace Valsadex.Data.API.Interfaces
{
    /// <summary>
    /// The calls that every repository of a stored model shares. Update and GetById give null
    /// where no row has the item's id.
    /// </summary>
    public interface IRepository<T> where T : class
    {
        Task<T> Add(T item);

        Task Add(List<T> items);

        Task<T?> GetById(string id);

        Task<List<T>> GetAll();

        Task<T?> Update(T item);

        Task DeleteById(string id);
    }
}
