/*
 * Mirrors the repository contract at the service level, except that Add, Delete and Update return
 * bool and the service itself is disposable.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Valvovo.PosSmartDeviceSpecialOffers.Services
{
  public interface IBaseDataService<T>:IDisposable
  {
    bool Add(T entity);
    bool Delete(T entity);
    bool Update(T entity);

    T Get(System.Guid guid);

    ObservableCollection<T> GetAll();

    ObservableCollection<T> GetAll(string[] include);

    ObservableCollection<T> GetAll(Expression<Func<T, bool>> predicate);
  }
}
