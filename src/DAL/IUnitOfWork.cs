/*
 * Bundles nine repository properties behind one disposable object that has a single Save method,
 * so callers reach every repository through the same instance.
 */
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public interface IUnitOfWork:IDisposable
    {
        ISpecialOffersRepository SpecialOffersRepository { get; }
        ISpecialOfferGroupsRepository SpecialOfferGroupsRepository { get; }
        ISOMaterialConditionsRepository SOMaterialConditionsRepository { get; }
        IStationsSpecialOffersRepository StationsSpecialOffersRepository { get; }
        IGroupsRepository GroupsRepository { get; }
        IMaterialsRepository MaterialsRepository { get; }
        IGroupItemsRepository GroupItemsRepository { get; }
        IStationsRepository StationsRepository { get; }
        ISpecialOfferSlidesRepository SlidesRepository { get; }

        /// <summary>
        /// Save is declared only here, not on the repositories, whose Add, Delete and Update
        /// methods all return void.
        /// </summary>
        void Save();
    }
}
