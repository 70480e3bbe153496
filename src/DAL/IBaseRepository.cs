/*
 * Declares the generic data-access contract: add, delete and update an entity, fetch one by Guid,
 * or fetch all, either plain, with an include list, or filtered by an expression predicate.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public interface IBaseRepository<T>
    {
        void Add(T entity);
        void Delete(T entity);
        void Update(T entity);

        T Get(System.Guid guid);

        ObservableCollection<T> GetAll();

        ObservableCollection<T> GetAll(string[] include);

        ObservableCollection<T> GetAll(Expression<Func<T, bool>> predicate);

    }
}
