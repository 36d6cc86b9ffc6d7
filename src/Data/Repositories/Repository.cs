using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API.Interfaces;

namespace Valsadex.Data.Repositories
{
    /// <summary>
    /// The calls that all repositories share, written once. Each call opens its own context, so
    /// calls that the services start without awaiting them can overlap.
    /// </summary>
    public class Repository<T> : IRepository<T> where T : class
    {
        private static readonly PropertyInfo IdProperty = typeof(T).GetProperty("Id")!;
        private readonly DbContextOptions<ValsadexContext> options;

        public Repository(DbContextOptions<ValsadexContext> options)
        {
            this.options = options;
        }

        protected ValsadexContext Open()
        {
            return new ValsadexContext(options);
        }

        public virtual async Task<T> Add(T item)
        {
            await Add(new List<T> { item });
            return item;
        }

        public async Task Add(List<T> items)
        {
            using var db = Open();
            foreach (T item in items.Where(i => string.IsNullOrEmpty((string?)IdProperty.GetValue(i))))
            {
                IdProperty.SetValue(item, Guid.NewGuid().ToString());
            }
            db.AddRange(items);
            await db.SaveChangesAsync();
        }

        public Task<T?> GetById(string id)
        {
            return First(e => EF.Property<string>(e, "Id") == id);
        }

        public virtual Task<List<T>> GetAll()
        {
            return Query(q => q);
        }

        /// <summary>
        /// Copies the item's values onto the stored row with its id; the item may be a detail
        /// type derived from the model.
        /// </summary>
        public async Task<T?> Update(T item)
        {
            using var db = Open();
            T? stored = await db.Set<T>().FindAsync(IdProperty.GetValue(item));
            if (stored == null)
            {
                return null;
            }
            db.Entry(stored).CurrentValues.SetValues(item);
            await db.SaveChangesAsync();
            return stored;
        }

        public Task DeleteById(string id)
        {
            return Delete(e => EF.Property<string>(e, "Id") == id);
        }

        protected async Task<List<TResult>> Query<TResult>(Func<IQueryable<T>, IQueryable<TResult>> query)
        {
            using var db = Open();
            return await query(db.Set<T>().AsNoTracking()).ToListAsync();
        }

        protected async Task<T?> First(Expression<Func<T, bool>> predicate)
        {
            using var db = Open();
            return await db.Set<T>().AsNoTracking().FirstOrDefaultAsync(predicate);
        }

        /// <summary>
        /// Applies the change to every matching row and tells whether there was one.
        /// </summary>
        protected async Task<bool> Change(Expression<Func<T, bool>> predicate, Action<T> change)
        {
            using var db = Open();
            List<T> items = await db.Set<T>().Where(predicate).ToListAsync();
            items.ForEach(change);
            await db.SaveChangesAsync();
            return items.Count > 0;
        }

        protected async Task<int> Delete(Expression<Func<T, bool>> predicate)
        {
            using var db = Open();
            return await db.Set<T>().Where(predicate).ExecuteDeleteAsync();
        }

        protected async Task<long> Count(Expression<Func<T, bool>> predicate)
        {
            using var db = Open();
            return await db.Set<T>().LongCountAsync(predicate);
        }
    }
}
