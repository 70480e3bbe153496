/*
 * Extends the SpecialOffer repository with a Get overload that takes a child-record flag,
 * GetNewNumber, name and latin-name checks for new and for existing offers, listings with states
 * or by expiry and stop state, a quantity check keyed by offer type, and a default-currency
 * string.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using System.Collections.ObjectModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public interface ISpecialOffersRepository : IBaseRepository<SpecialOffer>
    {
        SpecialOffer Get(System.Guid guid, bool withChilds);
        int? GetNewNumber();
        bool CheckNewSpecialOfferName(string newSOName);
        bool CheckExistSpecialOfferName(System.Guid soGuid, string soName);
        bool CheckNewSpecialOfferLatinName(string newSOLatinName);
        bool CheckExistSpecialOfferLatinName(System.Guid soGuid, string soLatinName);
        ObservableCollection<SpecialOffer> GetAllWithStates();
        ObservableCollection<SpecialOffer> GetAll_NotExpiredOrStoped();
        bool CheckExistAvailableOfferQty(System.Guid soGuid, Enum.SpecialOfferType soType);
        string GetSpecialOfferDefaultCurrency();
    }
}
