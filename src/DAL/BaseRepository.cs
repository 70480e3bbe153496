/*
 * Generic repository over an Entity Framework DbContext. The constructor binds the DbSet for T
 * once, and Add, Update and Delete only change entity states in the context's change tracker;
 * nothing is written until the caller saves the shared context. The read overloads differ: one
 * returns the context's live local collection, the others return query results.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Valvovo.PosSmartDeviceSpecialOffers.Extensions;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public class BaseRepository<T> : IBaseRepository<T> where T : class
    {
        public DbContext context;
        public DbSet<T> dbset;

        public BaseRepository(DbContext context)
        {
            this.context = context;
            this.dbset = context.Set<T>();
        }

        public void Add(T entity)
        {
            this.dbset.Add(entity);
        }

        public void Update(T entity)
        {
            // Marking the entry Modified attaches an untracked entity and flags every column, so
            // the next save writes all of its values.
            this.context.Entry(entity).State = EntityState.Modified;
        }

        public void Delete(T entity)
        {
            // A row added since the last save (a slide added in the dialog) was never stored: it is
            // dropped, as marking it deleted would make the next save fail.
            var entry = this.context.Entry(entity);
            if (entry.State == EntityState.Added)
                entry.State = EntityState.Detached;
            else if (entry.State != EntityState.Detached)
                entry.State = EntityState.Deleted;
        }

        public T Get(Guid guid)
        {
            // Find looks at entities already tracked by the context before querying the database,
            // and gives null when the key matches nothing.
            return this.dbset.Find(guid);
        }

        public ObservableCollection<T> GetAll()
        {
            this.dbset.Load();
            // Local holds every tracked T, including ones added but not yet saved and excluding
            // ones marked deleted, so edits to this collection reach the context.
            return dbset.Local;
        }

        public ObservableCollection<T> GetAll(string[] include)
        {
            IQueryable<T> query = this.dbset;
            foreach (string path in include)
                query = query.Include(path);
            // Unlike the parameterless overload, this returns the results of a database query
            // rather than dbset.Local.
            return query.ToObservableCollection();
        }

        public ObservableCollection<T> GetAll(Expression<Func<T, bool>> predicate)
        {
            // The predicate is run as a database query, so entities added but not yet saved are
            // not in the result.
            return this.dbset.Where(predicate).ToObservableCollection();
        }
    }
}
