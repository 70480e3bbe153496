/*
 * Groups the special-offer repositories around one SODbContext so that they share a single change
 * tracker. The constructor creates the context and hands that same instance to all nine
 * repositories; the properties only return those instances. Changes made through any repository
 * reach the database only when Save runs. Dispose releases the context and sets it to null, so the
 * unit of work must not be used after that.
 */
using System;
using Valvovo.PosSmartDeviceSpecialOffers.Data;
using System.Data.Entity;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public class UnitOfWork : IUnitOfWork
    {
        /// <summary>
        /// This context is shared by every repository below. Once disposed it is set to null, so a
        /// second Dispose call does nothing.
        /// </summary>
        private DbContext context;
        private ISpecialOffersRepository specialOffersRepository;
        private ISpecialOfferGroupsRepository specialOfferGroupsRepository;
        private ISOMaterialConditionsRepository sOMaterialConditionsRepository;
        private IGroupsRepository groupsRepository;
        private IStationsSpecialOffersRepository stationsSpecialOffersRepository;
        private IMaterialsRepository materialsRepository;
        private IGroupItemsRepository groupItemsRepository;
        private IStationsRepository stationsRepository;
        private ISpecialOfferSlidesRepository slidesRepository;

        public UnitOfWork()
        {
            // The context has to exist before the repositories are built, because each one
            // receives this same instance.
            context = new SODbContext();
            specialOffersRepository = new SpecialOffersRepository(context);
            specialOfferGroupsRepository = new SpecialOfferGroupsRepository(context);
            sOMaterialConditionsRepository = new SOMaterialConditionsRepository(context);
            stationsSpecialOffersRepository = new StationsSpecialOffersRepository(context);
            groupsRepository = new GroupsRepository(context);
            materialsRepository = new MaterialsRepository(context);
            groupItemsRepository = new GroupItemsRepository(context);
            stationsRepository = new StationsRepository(context);
            slidesRepository = new SpecialOfferSlidesRepository(context);
        }

        public ISpecialOffersRepository SpecialOffersRepository
        {
            get
            {
                return specialOffersRepository;
            }
        }

        public IGroupsRepository GroupsRepository
        {
            get
            {
                return groupsRepository;
            }
        }

        public IStationsRepository StationsRepository
        {
            get
            {
                return stationsRepository;
            }
        }

        public IMaterialsRepository MaterialsRepository
        {
            get
            {
                return materialsRepository;
            }
        }

        public IGroupItemsRepository GroupItemsRepository
        {
            get
            {
                return groupItemsRepository;
            }
        }

        public ISpecialOfferGroupsRepository SpecialOfferGroupsRepository
        {
            get
            {
                return specialOfferGroupsRepository;
            }
        }

        public ISOMaterialConditionsRepository SOMaterialConditionsRepository
        {
            get
            {
                return sOMaterialConditionsRepository;
            }
        }

        public IStationsSpecialOffersRepository StationsSpecialOffersRepository
        {
            get
            {
                return stationsSpecialOffersRepository;
            }
        }

        public ISpecialOfferSlidesRepository SlidesRepository
        {
            get
            {
                return slidesRepository;
            }
        }

        /// <summary>
        /// Writes every pending change tracked by the shared context in one SaveChanges call, no
        /// matter which repository made the change. After Dispose, context is null and this call
        /// throws.
        /// </summary>
        public void Save()
        {
            context.SaveChanges();
        }
        
        public void Dispose()
        {
            Dispose(true);
            // GC.SuppressFinalize tells the runtime not to run a finalizer for this object, since
            // its resources are already released.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // With disposing false nothing is released; the only caller in this class passes true.
            if (disposing)
            {
                if (context != null)
                {
                    context.Dispose();
                    context = null;
                }
            }
        }

    }
}
