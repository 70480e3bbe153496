using System;
using System.Collections.ObjectModel;
using System.Data.Entity;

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
            this.context.Entry(entity).State = EntityState.Modified;
        }

        public void Delete(T entity)
        {
            this.context.Entry(entity).State = EntityState.Deleted;
        }

        public T Get(Guid guid)
        {
            return this.dbset.Find(guid);
        }

        public ObservableCollection<T> GetAll()
        {
            this.dbset.Load();
            return dbset.Local;
        }
    }
}
