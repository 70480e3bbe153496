/*
 * Backs the special-offers list window. It loads every offer from the data service and overwrites
 * each offer's State with the value GetState computes from its stop flag, quantity and date and
 * time bounds. It exposes commands for add, open, delete, stop, close and state changes. It uses
 * the Messenger in both directions: it reloads when an UpdateSpecialOffersListMessage arrives, and
 * it sends the data service and the offer being edited before showing the detail dialog.
 * isDataLoading is shared between LoadData and the state-selection handler.
 */
using Valvovo.Net.Interop;
using Valvovo.Net.Component;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.PosSmartDeviceSpecialOffers.Messages;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Valvovo.PosSmartDeviceSpecialOffers.Utility;
using Valvovo.PosSmartDeviceSpecialOffers.View;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;
using System.Linq;
using System.Windows.Input;
using Valvovo.Net.Localization;
using System.Windows;

namespace Valvovo.PosSmartDeviceSpecialOffers.ViewModel
{
    public class SpecialOffersViewModel : Bindable
    {
        #region member
        private ISpecialOffersDataService specialOffersDataService;
        private ObservableCollection<SpecialOffer> specialOffers;
        private SpecialOffer selectedOffer;
        private SpecialOffer newOffer;
        private List<IDNameRecord> statesList;
        public ICommand AddNewCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand StopOfferCommand { get; set; }
        public ICommand dgSpecialOffers_MouseDoubleClickCommand { get; set; }
        public ICommand lstStates_SelectionChangedCommand { get; set; }


        /// <summary>
        /// True only while LoadData runs. During that time OnStatesSelectionChanged returns without
        /// acting, so selection changes raised while the list is rebuilt do not write to the data
        /// service.
        /// </summary>
        private bool isDataLoading = false;
        #endregion

        #region get\set
        public ObservableCollection<SpecialOffer> SpecialOffers
        {
            get { return specialOffers; }
            set
            {
                Set(ref specialOffers, value, "SpecialOffers");
            }
        }
        public bool IsStopOfferEanbled
        {
            get
            {
                if (selectedOffer != null)
                {
                    // Computed from selectedOffer and not stored. For example, a selected offer
                    // whose State equals the Active value gives true, and no selection gives
                    // false.
                    return selectedOffer.State == (int)SpecialOfferState.Active;
                }
                return false;
            }
        }
        public SpecialOffer SelectedOffer
        {
            get { return selectedOffer; }
            set
            {
                Set(ref selectedOffer, value, "SelectedOffer");
                // IsStopOfferEanbled depends on the selection, so its change notice is raised here
                // for bindings to read it again.
                OnPropertyChanged("IsStopOfferEanbled");
            }
        }
        public SpecialOffer NewOffer
        {
            get { return newOffer; }
            set
            {
                Set(ref newOffer, value, "NewOffer");
            }
        }
        public List<IDNameRecord> StatesList
        {
            get
            {
                return statesList;
            }
            set
            {
                Set(ref statesList, value, "StatesList");
            }
        }
        #endregion

        #region ctor
        public SpecialOffersViewModel()
        {
            //VC won't load data from VM during design time, if any instance of any critical objects in VM
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return;

            specialOffersDataService = new SpecialOffersDataService();

            // The handler reloads the list whenever any code sends an
            // UpdateSpecialOffersListMessage without a context.
            Messenger.Default.Register<UpdateSpecialOffersListMessage>
               (this,
               OnUpdateSpecialOffersListMessageReceived);

            // The state list is filled before the data so that the states shown for offers already
            // have named entries. The commands are created last, after the data is loaded.
            LoadStatesList();
            LoadData();
            LoadCommands();
        }

        private void LoadStatesList()
        {
            // Each Id is the integer value of a SpecialOfferState, matching the int State that
            // GetState assigns, and each Name is a localized label.
            StatesList = new List<IDNameRecord>()
            {
                new IDNameRecord(){Id =(int)SpecialOfferState.Inactive , Name = Localizer.GetString("Inactive") },
                new IDNameRecord(){Id =(int)SpecialOfferState.Active , Name = Localizer.GetString("Active") },
                new IDNameRecord(){Id =(int)SpecialOfferState.Expire , Name = Localizer.GetString("Expire") },
                new IDNameRecord(){Id =(int)SpecialOfferState.Stop , Name = Localizer.GetString("Stopped") },
            };
        }

        private void OnUpdateSpecialOffersListMessageReceived(UpdateSpecialOffersListMessage obj)
        {
            // A full reload, so every offer's State is computed again.
            LoadData();

        }
        #endregion

        #region methods
        private void LoadData()
        {
            // Set first and cleared last, so the flag covers the property replacement and the loop
            // that sets each offer's State.
            isDataLoading = true;
            SpecialOffers = new ObservableCollection<SpecialOffer>();
            SpecialOffers = specialOffersDataService.GetAll();

            foreach (SpecialOffer so in SpecialOffers)
            {
                // The State loaded from storage is replaced by the computed one, so the displayed
                // state follows the current clock and the current quantities.
                so.State = GetState(so);
            }

            isDataLoading = false;
        }

        /// <summary>
        /// The order of checks sets the priority: a forced stop wins, then exhausted quantity, then
        /// a missing date range, then the exact date-time bounds, then date-only bounds; an offer
        /// that none of them holds back is Active.
        /// </summary>
        public static int? GetState(SpecialOffer so)
        {
            if (so.IsForcedToStop)
                return (int)SpecialOfferState.Stop;

            // The service is created per call because the method is static and cannot use the
            // instance field. It is queried for every offer that is not forcibly stopped.
            SpecialOffersDataService SOService = new SpecialOffersDataService();
            bool isExistAvailableQty = SOService.CheckExistAvailableOfferQty(so.GUID, (SpecialOfferType)so.Type.Value);
            // An ExpireQty of 0 skips the quantity check. Otherwise the offer expires once the
            // service reports no remaining quantity for its GUID and type.
            if (so.ExpireQty != 0 && !isExistAvailableQty)
                return (int)SpecialOfferState.Expire;

            // IsDateRange that is false or null both land here, so only offers with dates switched
            // on can become Active.
            if (so.IsDateRange != true)
                return (int)SpecialOfferState.Inactive;

            // Only the time of day from EndTime is used. For example, EndDate today with EndTime
            // 18:00 gives an end moment of today at 18:00, so at 18:30 the offer is Expire.
            if (so.EndDate != null && so.EndTime != null && so.EndDate.Value.Add(so.EndTime.Value.TimeOfDay) < DateTime.Now)
                return (int)SpecialOfferState.Expire;

            // With StartDate today, StartTime 20:00 and the time linked, an offer checked at 09:00
            // is Inactive. When the time is not linked, the offer falls through to the date-only
            // checks.
            if (so.StartDate != null && so.StartTime != null && so.IsTimeLinkedToDate.Value && so.StartDate.Value.Add(so.StartTime.Value.TimeOfDay) > DateTime.Now)
                return (int)SpecialOfferState.Inactive;

            // A past end date with no end time is left to the date-only check below.
            if (so.StartDate != null && so.StartTime != null && so.IsTimeLinkedToDate.Value && so.StartDate.Value.Add(so.StartTime.Value.TimeOfDay) < DateTime.Now && (so.EndDate == null || so.EndDate.Value.Date >= DateTime.Today))
                return (int)SpecialOfferState.Active;

            // Converting to the short date string and parsing it back drops the time, so only the
            // calendar day is compared. An EndDate of yesterday is Expire, and an EndDate of today
            // does not expire here.
            if (so.EndDate != null && DateTime.Parse(so.EndDate.Value.ToShortDateString()) < DateTime.Today)
                return (int)SpecialOfferState.Expire;

            // With no start date the offer has already begun.
            if (so.StartDate != null && DateTime.Parse(so.StartDate.Value.ToShortDateString()) > DateTime.Today)
                return (int)SpecialOfferState.Inactive;

            return (int)SpecialOfferState.Active;
        }

        #endregion

        #region commands
        private void LoadCommands()
        {
            // Most predicates return true, so those buttons stay enabled. Whether stopping makes
            // sense is exposed separately through IsStopOfferEanbled.
            AddNewCommand = new CustomCommand(AddNewSpecialOffer, CanAddNewSpecialOffer);
            DeleteCommand = new CustomCommand(DeleteSpecialOffer, CanDeleteSpecialOffer);
            StopOfferCommand = new CustomCommand(StopSpecialOffer, CanStopSpecialOffer);
            CloseCommand = new CustomCommand(CloseSpecialOffers, CanCloseSpecialOffers);
            dgSpecialOffers_MouseDoubleClickCommand = new CustomCommand(OpenExistSpecialOffer, CanOpenExistSpecialOffer);
            lstStates_SelectionChangedCommand = new CustomCommand(OnStatesSelectionChanged, (obj) => { return true; });
        }

        private void OnStatesSelectionChanged(object obj)
        {
            // The parameter must be a boxed SpecialOfferState. A null parameter, or any call made
            // while a reload is running, is ignored.
            if (isDataLoading || obj == null)
                return;

            switch ((SpecialOfferState)obj)
            {
                case SpecialOfferState.Active:
                    // Any answer other than No confirms. Activating turns on the date range with
                    // today as the start date and leaves the other bounds as they are.
                    if (ValvovoMessageBox.WarnNoYes(Localizer.GetString("SOActivateOffer")) != MessageBoxResult.No)
                    {
                        SelectedOffer.IsDateRange = true;
                        SelectedOffer.StartDate = DateTime.Today;
                        specialOffersDataService.Update(SelectedOffer);
                    }
                    break;
                case SpecialOfferState.Expire:
                    if (ValvovoMessageBox.WarnNoYes(Localizer.GetString("SOEndOffer")) != MessageBoxResult.No)
                    {
                        // Ending an offer sets its end date to today and leaves the rest of the
                        // date range as it is.
                        SelectedOffer.EndDate = DateTime.Today;
                        specialOffersDataService.Update(SelectedOffer);

                    }
                    break;
            }
            // The reload runs in every case, including a No answer or a state with no case. The
            // shown states are therefore recomputed by GetState and are not taken from the
            // selection.
            LoadData();

        }

        private bool CanDeleteSpecialOffer(object obj)
        {
            return true;
        }
        private void DeleteSpecialOffer(object obj)
        {
            // Nothing is deleted unless the delete confirmation returns true. The offer deleted is
            // the command parameter, not SelectedOffer.
            if (!ValvovoMessageBox.CheckDelete())
                return;
            specialOffersDataService.Delete((SpecialOffer)obj);
            LoadData();
        }

        private void StopSpecialOffer(object obj)
        {
            selectedOffer.RecordState = RecordState.Updated;
            // GetState checks IsForcedToStop first, so after the reload this offer reports Stop
            // whatever its dates and quantity are.
            selectedOffer.IsForcedToStop = true;
            specialOffersDataService.Update(SelectedOffer);

            LoadData();
        }

        private bool CanStopSpecialOffer(object obj)
        {
            return true;
        }

        private bool CanCloseSpecialOffers(object obj)
        {
            return true;
        }
        private void CloseSpecialOffers(object obj)
        {
            // Any other parameter, including null, leaves the window open.
            if (obj is Window)
            {
                (obj as Window).Close();
            }
        }

        private bool CanOpenExistSpecialOffer(object obj)
        {
            return true;
        }
        private void OpenExistSpecialOffer(object obj)
        {

            // The order matters. The view is created before the two Sends, and Send reaches only
            // handlers registered at that moment. ShowDialog then blocks until the dialog closes.
            SpecialOfferDetailView detailOffer = new SpecialOfferDetailView();
            Messenger.Default.Send<ISpecialOffersDataService>(specialOffersDataService);
            // The field is assigned directly, so no property change is raised. It is then replaced
            // by the record the service returns for the same GUID, and that record is the one sent
            // to the dialog.
            selectedOffer = (SpecialOffer)obj;
            selectedOffer.RecordState = RecordState.Updated;
            selectedOffer = specialOffersDataService.Get(selectedOffer.GUID, true);
            Messenger.Default.Send<SpecialOffer>(selectedOffer);
            detailOffer.ShowDialog();
        }

        private bool CanAddNewSpecialOffer(object obj)
        {
            return true;
        }
        private void AddNewSpecialOffer(object obj)
        {
            SpecialOfferDetailView detailOffer = new SpecialOfferDetailView();
            Messenger.Default.Send<ISpecialOffersDataService>(specialOffersDataService);
            // The blank offer goes through the same Messenger path as an existing one, so the
            // dialog receives a SpecialOffer in both cases.
            newOffer = new SpecialOffer();
            Messenger.Default.Send<SpecialOffer>(newOffer);
            detailOffer.ShowDialog();
        }
        #endregion


    }
}
