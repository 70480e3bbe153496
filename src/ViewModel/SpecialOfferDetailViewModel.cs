/*
 * Backs the editor window for a single special offer: it loads the offer by GUID, or receives the
 * offer, the data service and the group and condition lists as Messenger messages, then keeps
 * captions, notes and control visibility in step with the offer's type and discount type. The
 * shared specialOffer field is read and written by almost every method, and
 * specialOffersDataService must be set before an offer is received, because the received offer's
 * stations are named from StationsList. Saving runs a fixed chain of checks, compares the offer
 * with the other offers that overlap it in time and stations, then adds or updates it and closes
 * the window. Both closing paths unregister the four message handlers and send
 * UpdateSpecialOffersListMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Valvovo.PosSmartDeviceSpecialOffers.Utility;

using Valvovo.Net.Localization;
using Valvovo.Net.Interop;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.PosSmartDeviceSpecialOffers.Messages;
using Valvovo.PosSmartDeviceSpecialOffers.Extensions;
using Valvovo.PosSmartDeviceSpecialOffers.Comparer;
using Valvovo.PosSmartDeviceSpecialOffers.View;

namespace Valvovo.PosSmartDeviceSpecialOffers.ViewModel
{
    /// <summary>
    /// Holds one offer being edited, the visual state derived from it, and the station links
    /// removed during this session; its lifetime is one open editor window.
    /// </summary>
    public class SpecialOfferDetailViewModel : SOBindable
    {

        #region Ctor

        /// <summary>
        /// Only registers handlers and builds the fixed lists, so specialOffer stays null until a
        /// SpecialOffer message arrives. Methods called here guard against that null; the two
        /// collection handlers do not, so they need an offer to have been received first.
        /// </summary>
        public SpecialOfferDetailViewModel()
        {
            this.Initialize();
        }

        /// <summary>
        /// Loads the offer straight from a new SpecialOffersDataService instead of waiting for
        /// messages, then runs the same handlers a message would trigger. With isPreview set, the
        /// record state is forced to Updated, so a later save goes through Update rather than Add.
        /// </summary>
        public SpecialOfferDetailViewModel(Guid specialOfferGUID, bool isPreview = false)
        {
            // Initialize runs first, so its early DiscountType_SelectedItemChanged call still sees
            // a null offer and only sets the percentage note.
            this.Initialize();

            this.specialOffersDataService = new SpecialOffersDataService();
            this.SpecialOffer = specialOffersDataService.Get(specialOfferGUID, true);
            // When not previewing, the state read from the store is kept, and SaveSpecialOffer
            // then picks Add or Update from it.
            this.SpecialOffer.RecordState = isPreview ? Enum.RecordState.Updated : this.SpecialOffer.RecordState;
            // Must come before OnSpecialOfferReceived: that handler names each linked station from
            // StationsList, which this call fills, and FirstOrDefault would return null for every
            // lookup on an empty list.
            this.OnDataServiceReceived(this.specialOffersDataService);
            this.OnSpecialOfferReceived(this.SpecialOffer);
            // State is recomputed after all handlers have run; CheckContents reads it for the
            // start-date rule, and UpdateSpecialOfferStations reads it to leave the stations of an
            // active, updated offer untouched.
            this.SpecialOffer.State = SpecialOffersViewModel.GetState(this.SpecialOffer);
        }

        /// <summary>
        /// Shared setup for both constructors: it registers the four handlers, builds the
        /// discount-type and offer-type lists, creates the commands, sets a percentage default
        /// note, and starts an empty deletion list. UnregisterMesseges undoes exactly these four
        /// registrations.
        /// </summary>
        private void Initialize()
        {
            Messenger.Default.Register<Data.Models.SpecialOffer>(this, OnSpecialOfferReceived);
            Messenger.Default.Register<ISpecialOffersDataService>(this, OnDataServiceReceived);
            Messenger.Default.Register<ObservableCollection<SpecialOfferGroup>>(this, OnSpecialOfferGroupsListReceived);
            Messenger.Default.Register<ObservableCollection<SpecialOfferMaterialConditions>>(this, OnConditionsListReceived);

            LoadDiscountTypes();
            LoadSpecialOfferTypes();

            LoadCommand();

            // Sets the percentage note as a default. Because no offer exists yet when the
            // parameterless constructor runs, the type-specific captions stay unset until
            // lvSOTypes_SelectionChanged calls this again.
            DiscountType_SelectedItemChanged(Enum.DiscountType.PercentageDiscount);

            // The list lasts for the whole window, so station links removed by one save stay
            // recorded if the user saves again.
            this.deletedStations = new List<Guid>();
        }

        /// <summary>
        /// Replaces the offer's whole condition collection with the received one rather than
        /// merging, and throws if no offer has been received yet.
        /// </summary>
        private void OnConditionsListReceived(ObservableCollection<SpecialOfferMaterialConditions> obj)
        {
            this.SpecialOffer.SOMaterialConditions = obj;
        }

        /// <summary>
        /// Replaces the offer's whole group collection; the new collection is the one that the
        /// overlap and group checks read at save time.
        /// </summary>
        private void OnSpecialOfferGroupsListReceived(ObservableCollection<SpecialOfferGroup> obj)
        {
            this.SpecialOffer.SpecialOfferGroups = obj;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Each read builds a new two-item list, with No at index 0 and Yes at index 1, so a
        /// binding that selects by index maps 0 to No and 1 to Yes. The field only keeps the latest
        /// list.
        /// </summary>
        public ObservableCollection<YesNo> DateYesNoList
        {
            get
            {
                this.dateYesNoList = new ObservableCollection<YesNo>(
                    new YesNo[]
                    {
                        new YesNo() { Name= Localizer.GetString("No") },
                        new YesNo() { Name= Localizer.GetString("Yes")}
                    }
                );


                return this.dateYesNoList;
            }
        }

        /// <summary>
        /// Built the same way as DateYesNoList, with a new list on every read and No before Yes.
        /// </summary>
        public ObservableCollection<YesNo> TimeYesNoList
        {
            get
            {
                this.timeYesNoList = new ObservableCollection<YesNo>(
                    new YesNo[]
                    {
                        new YesNo() { Name= Localizer.GetString("No") },
                        new YesNo() { Name= Localizer.GetString("Yes")}
                    }
                );


                return this.timeYesNoList;
            }
        }

        /// <summary>
        /// Filled once by LoadSpecialOfferTypes during Initialize; there is no setter, so the list
        /// never changes after construction.
        /// </summary>
        public ObservableCollection<SOTypeRecord> SOTypesList
        {
            get
            {
                return this.sOTypesList;
            }
        }

        /// <summary>
        /// Seven entries in a fixed display order, each pairing an offer-type value with the same
        /// localized key that GetTypeName uses, so the list and the error messages show the same
        /// names.
        /// </summary>
        private void LoadSpecialOfferTypes()
        {
            this.sOTypesList = new ObservableCollection<SOTypeRecord>();

            this.sOTypesList.Add(new SOTypeRecord() { TypeId = Enum.SpecialOfferType.Discount, TypeName = Localizer.GetString("Discount") });
            this.sOTypesList.Add(new SOTypeRecord() { TypeId = Enum.SpecialOfferType.BOGO, TypeName = Localizer.GetString("BOGO") });
            this.sOTypesList.Add(new SOTypeRecord() { TypeId = Enum.SpecialOfferType.Slides, TypeName = Localizer.GetString("Slides") });
            this.sOTypesList.Add(new SOTypeRecord() { TypeId = Enum.SpecialOfferType.BOGSE, TypeName = Localizer.GetString("BOGSE") });
            this.sOTypesList.Add(new SOTypeRecord() { TypeId = Enum.SpecialOfferType.Bundle, TypeName = Localizer.GetString("Bundle") });
            this.sOTypesList.Add(new SOTypeRecord() { TypeId = Enum.SpecialOfferType.SXGD, TypeName = Localizer.GetString("SXGD") });
            this.sOTypesList.Add(new SOTypeRecord() { TypeId = Enum.SpecialOfferType.SGP, TypeName = Localizer.GetString("SGP") });
        }

        /// <summary>
        /// Replaced each time a data service is received; FillSelectedStations reads the Name of
        /// each station from here, so every station linked to a received offer must be in this
        /// list.
        /// </summary>
        public ObservableCollection<GuidNameRecord> StationsList
        {
            get
            {
                return this.stationsList;
            }
            set
            {
                Set(ref this.stationsList, value, "StationsList");
            }
        }

        /// <summary>
        /// Holds GuidNameRecord items typed as object; UpdateSpecialOfferStations casts each one
        /// back, and an empty or null list makes the offer apply to all stations.
        /// </summary>
        public List<object> SelectedStations
        {
            get
            {
                return this.selectedStations;
            }
            set
            {
                Set(ref this.selectedStations, value, "SelectedStations");
            }
        }

        /// <summary>
        /// The field specialOffer and this property refer to the same object; code that writes
        /// through the field, such as SaveSpecialOffer, does not go through Set.
        /// </summary>
        public Data.Models.SpecialOffer SpecialOffer
        {
            get
            {
                return this.specialOffer;
            }
            set
            {
                Set(ref this.specialOffer, value, "SpecialOffer");
            }
        }

        /// <summary>
        /// Rebuilt by SetOfferExplanation after every change of type, discount type, discount text
        /// or the value-multiplies option.
        /// </summary>
        public string OfferExplanation
        {
            get
            {
                return this.offerExplanation;
            }
            set
            {
                Set(ref this.offerExplanation, value, "OfferExplanation");
            }
        }

        /// <summary>
        /// Rebuilt by SetTimeExplanation when an offer arrives and when the date or time range
        /// changes; empty when neither range is on.
        /// </summary>
        public string TimeExplanation
        {
            get
            {
                return this.timeExplanation;
            }
            set
            {
                Set(ref this.timeExplanation, value, "TimeExplanation");
            }
        }

        /// <summary>
        /// Chosen per offer type in lvSOTypes_SelectionChanged; SXGD and Slides set it to an empty
        /// string.
        /// </summary>
        public string OfferNote
        {
            get
            {
                return this.offerNote;
            }
            set
            {
                Set(ref this.offerNote, value, "OfferNote");
            }
        }

        /// <summary>
        /// Set by DiscountType_SelectedItemChanged to the percentage or fixed note, with SXGD
        /// getting its own pair of notes.
        /// </summary>
        public string DiscTypeNote
        {
            get
            {
                return this.discTypeNote;
            }
            set
            {
                Set(ref this.discTypeNote, value, "DiscTypeNote");
            }
        }

        /// <summary>
        /// Two items, percentage then fixed, built once by LoadDiscountTypes; there is no setter.
        /// </summary>
        public List<DiscountTypeRecord> DiscountTypesList
        {
            get
            {
                return discountTypesList;
            }
        }

        /// <summary>
        /// Chosen from both the offer type and the discount type; for SXGD in fixed mode it also
        /// depends on IsAppliedOnValueMultiplies, and Slides clears it to an empty string.
        /// </summary>
        public string DiscountCaption
        {
            get
            {
                return this.discountCaption;
            }
            set
            {
                Set(ref this.discountCaption, value, "DiscountCaption");

            }
        }

        /// <summary>
        /// Written by lvSOTypes_SelectionChanged, DiscountType_SelectedItemChanged and
        /// IsAppliedOnValueMultipliesChecked, and the last writer wins. When switching to SXGD the
        /// type switch sets it, and then the discount-type call that follows sets it again.
        /// </summary>
        public string OfferSpentAmountCaption
        {
            get
            {
                return this.offerSpentAmountCaption;
            }
            set
            {
                Set(ref this.offerSpentAmountCaption, value, "OfferSpentAmountCaption");

            }
        }

        /// <summary>
        /// Set for every type except SXGD, which hides the offer-group controls instead of
        /// relabelling them.
        /// </summary>
        public string OfferGroupCaption
        {
            get
            {
                return this.offerGroupCaption;
            }
            set
            {
                Set(ref this.offerGroupCaption, value, "OfferGroupCaption");

            }
        }

        /// <summary>
        /// Uses the Bogo key for BOGO and Slides and the plain key for every other type except
        /// SXGD, which leaves it unchanged.
        /// </summary>
        public string GroupCaption
        {
            get
            {
                return this.groupCaption;
            }
            set
            {
                Set(ref this.groupCaption, value, "GroupCaption");

            }
        }

        /// <summary>
        /// Set only for Bundle, BOGSE and SGP, the three types that show the given-group controls.
        /// </summary>
        public string GivenGroupCaption
        {
            get
            {
                return this.givenGroupCaption;
            }
            set
            {
                Set(ref this.givenGroupCaption, value, "GivenGroupCaption");
            }
        }

        /// <summary>
        /// Set only for BOGO and BOGSE; other types keep whatever text an earlier type left.
        /// </summary>
        public string OfferQtyCaption
        {
            get
            {
                return this.offerQtyCaption;
            }
            set
            {
                Set(ref this.offerQtyCaption, value, "OfferQtyCaption");
            }
        }

        /// <summary>
        /// Set for BOGO, BOGSE and SGP, each with its own key.
        /// </summary>
        public string GrantQtyCaption
        {
            get
            {
                return this.grantQtyCaption;
            }
            set
            {
                Set(ref this.grantQtyCaption, value, "GrantQtyCaption");
            }
        }

        /// <summary>
        /// All the visibility fields start as default(Visibility), whose value is Visible, so every
        /// section shows until the first call to lvSOTypes_SelectionChanged.
        /// </summary>
        public Visibility GivenGroupVisibility
        {
            get
            {
                return givenGroupVisibility;
            }
            set
            {
                Set(ref givenGroupVisibility, value, "GivenGroupVisibility");

            }
        }

        /// <summary>
        /// Collapsed for SXGD and SGP, so neither of them shows the offer-group controls.
        /// </summary>
        public Visibility OfferGroupVisibility
        {
            get
            {
                return offerGroupVisibility;
            }
            set
            {
                Set(ref offerGroupVisibility, value, "OfferGroupVisibility");

            }
        }

        /// <summary>
        /// Visible only for BOGO and BOGSE.
        /// </summary>
        public Visibility BogoControlsVisibility
        {
            get
            {
                return bogoControlsVisibility;
            }
            set
            {
                Set(ref bogoControlsVisibility, value, "BogoControlsVisibility");

            }
        }

        /// <summary>
        /// Visible for BOGO, BOGSE and SGP, the types whose checks in CheckContents require a
        /// whole, positive GrantQty.
        /// </summary>
        public Visibility GrantQtyVisibility
        {
            get
            {
                return grantQtyVisibility;
            }
            set
            {
                Set(ref grantQtyVisibility, value, "GrantQtyVisibility");

            }
        }

        /// <summary>
        /// Visible for SXGD and SGP, the types that CheckContents requires to have a whole,
        /// positive OfferSpentAmount.
        /// </summary>
        public Visibility SXGDControlsVisibility
        {
            get
            {
                return sXGDControlsVisibility;
            }
            set
            {
                Set(ref sXGDControlsVisibility, value, "SXGDControlsVisibility");

            }
        }

        /// <summary>
        /// Collapsed only for Slides, whose discount values live on each slide, which is also why
        /// CheckContents skips the offer-level discount checks for Slides.
        /// </summary>
        public Visibility DiscountControlsVisibility
        {
            get
            {
                return discountControlsVisibility;
            }
            set
            {
                Set(ref discountControlsVisibility, value, "DiscountControlsVisibility");

            }
        }

        /// <summary>
        /// Visible only for Slides; switching to Slides also ensures at least one slide row exists.
        /// </summary>
        public Visibility SlidesControlsVisibility
        {
            get
            {
                return slidesControlsVisibility;
            }
            set
            {
                Set(ref slidesControlsVisibility, value, "SlidesControlsVisibility");

            }
        }

        /// <summary>
        /// Only meaningful for Slides, where it labels the per-slide discount column as percentage
        /// or fixed.
        /// </summary>
        public string DiscountValueStr
        {
            get
            {
                return discountValueStr;
            }
            set
            {
                Set(ref discountValueStr, value, "DiscountValueStr");
            }
        }

        /// <summary>
        /// Switches between the ExQty key (Discount, SXGD, Slides) and the ExCount key (Bundle,
        /// BOGO, BOGSE, SGP).
        /// </summary>
        public string AddSOSpecifyExQty
        {
            get
            {
                return addSOSpecifyExQty;
            }
            set
            {
                Set(ref addSOSpecifyExQty, value, "AddSOSpecifyExQty");
            }
        }

        #endregion


        #region Commands

        /// <summary>
        /// All command properties are assigned once in LoadCommand during Initialize, and each
        /// CanExecute delegate shown here returns true.
        /// </summary>
        public System.Windows.Input.ICommand AddNewOfferGroupCommand
        {
            get;
            set;
        }

        public System.Windows.Input.ICommand AddNewGivenGroupCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Bound to the view's load event; it runs AcceptChanges after the handlers have filled the
        /// editor.
        /// </summary>
        public System.Windows.Input.ICommand LoadedCommand
        {
            get;
            set;
        }

        public System.Windows.Input.ICommand SaveCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Asks for confirmation when IsChanged is true; XCloseCommand closes without asking.
        /// </summary>
        public System.Windows.Input.ICommand CloseCommand
        {
            get;
            set;
        }

        public System.Windows.Input.ICommand XCloseCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The command parameter must be a DiscountType value, because the handler casts it
        /// directly.
        /// </summary>
        public System.Windows.Input.ICommand DiscountType_SelectedItemChangedCommand
        {
            get;
            set;
        }

        public System.Windows.Input.ICommand Discount_TextChangedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The command parameter is cast to SpecialOfferType; OnSpecialOfferReceived passes the
        /// offer's Type through the same method.
        /// </summary>
        public System.Windows.Input.ICommand lvSOTypes_SelectionChangedCommand
        {
            get;
            set;
        }

        public System.Windows.Input.ICommand DateTimeRangeChangedCommand
        {
            get;
            set;
        }

        public System.Windows.Input.ICommand AddNewSlideCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The parameter must be the SpecialOfferSlide to delete; it is cast without a check.
        /// </summary>
        public System.Windows.Input.ICommand DeleteSlideCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Runs after the value-multiplies option is toggled, to refresh the SXGD captions and the
        /// explanation.
        /// </summary>
        public System.Windows.Input.ICommand IsAppliedOnValueMultipliesCommand
        {
            get;
            set;
        }

        #endregion


        #region Methods

        /// <summary>
        /// The order matters only for display; each entry pairs a DiscountType with its localized
        /// name.
        /// </summary>
        private void LoadDiscountTypes()
        {
            discountTypesList = new List<DiscountTypeRecord>();

            discountTypesList.Add(new DiscountTypeRecord() { Id = Enum.DiscountType.PercentageDiscount, Name = Localizer.GetString("Percentage") });
            discountTypesList.Add(new DiscountTypeRecord() { Id = Enum.DiscountType.FixedDiscount, Name = Localizer.GetString("FixedValue") });
        }

        /// <summary>
        /// Stores the service that all later saves, lookups and overlap checks use, refills
        /// StationsList, and caches the default currency that SetOfferExplanation appends to fixed
        /// amounts.
        /// </summary>
        private void OnDataServiceReceived(ISpecialOffersDataService obj)
        {
            specialOffersDataService = obj;
            this.StationsList = new ObservableCollection<GuidNameRecord>(specialOffersDataService.GetStations());
            this.defCurr = specialOffersDataService.GetSpecialOfferDefaultCurrency();
        }

        /// <summary>
        /// Each handler receives the command parameter as object, so handlers that cast it rely on
        /// the view passing the right type.
        /// </summary>
        private void LoadCommand()
        {
            AddNewOfferGroupCommand = new CustomCommand(AddNewOfferGroup, CanAddNewOfferGroup);
            AddNewGivenGroupCommand = new CustomCommand(AddNewGivenGroup, CanAddNewGivenGroup);
            LoadedCommand = new CustomCommand(Loaded, obj => true);
            SaveCommand = new CustomCommand(SaveSpecialOffer, CanSaveSpecialOffer);
            CloseCommand = new CustomCommand(CloseSpecialOffer, CanCloseSpecialOffer);
            XCloseCommand = new CustomCommand(XClose, CanXClose);
            DiscountType_SelectedItemChangedCommand = new CustomCommand(DiscountType_SelectedItemChanged, obj => true);
            Discount_TextChangedCommand = new CustomCommand(Discount_TextChanged, obj => true);
            lvSOTypes_SelectionChangedCommand = new CustomCommand(lvSOTypes_SelectionChanged, obj => true);
            DateTimeRangeChangedCommand = new CustomCommand(DateTimeRangeChanged, obj => true);
            AddNewSlideCommand = new CustomCommand(AddNewSlide, CanAddNewSlide);
            DeleteSlideCommand = new CustomCommand(DeleteSlide, CanDeleteSlide);
            IsAppliedOnValueMultipliesCommand = new CustomCommand(IsAppliedOnValueMultipliesChecked, obj => true);
        }

        /// <summary>
        /// Changes the discount caption only in fixed mode. The spent-amount caption becomes the
        /// fixed text only when the discount is fixed and applied on multiples; for example, fixed
        /// with multiplies on gives the IsApplied caption and the Fixed spent caption, while
        /// percentage gives the Percentage spent caption whatever the option. Both flags are read
        /// with .Value, so they must not be null.
        /// </summary>
        private void IsAppliedOnValueMultipliesChecked(object obj)
        {
            if (!specialOffer.IsDiscountPercentage.Value)
            {
                this.DiscountCaption = specialOffer.IsAppliedOnValueMultiplies.Value ? Localizer.GetString("SpecifyFixedValueIsApplied_SXGD") : Localizer.GetString("SpecifyFixedValue_SXGD");
            }
            this.OfferSpentAmountCaption = !specialOffer.IsDiscountPercentage.Value && specialOffer.IsAppliedOnValueMultiplies.Value ? Localizer.GetString("OfferSpentAmountCaption_Fixed") : Localizer.GetString("OfferSpentAmountCaption_Percentage");

            this.SetOfferExplanation();
        }

        private bool CanDeleteSlide(object obj)
        {
            return true;
        }

        /// <summary>
        /// The store row is deleted when the command runs, not at save time, and only then is the
        /// slide dropped from the offer's collection.
        /// </summary>
        private void DeleteSlide(object obj)
        {
            specialOffersDataService.DeleteSpecialOfferSlide((SpecialOfferSlide)obj);
            specialOffer.SpecialOfferSlides.Remove((SpecialOfferSlide)obj);
        }

        private bool CanAddNewSlide(object obj)
        {
            return true;
        }

        /// <summary>
        /// Adds a blank slide; if both of its values are still null at save, RemoveEmptySlides
        /// drops it before validation.
        /// </summary>
        private void AddNewSlide(object obj)
        {
            this.SpecialOffer.SpecialOfferSlides.Add(new SpecialOfferSlide());
        }

        private bool CanXClose(object obj)
        {
            return true;
        }

        /// <summary>
        /// Unlike CloseSpecialOffer, this never asks about unsaved changes; it unregisters and
        /// closes at once.
        /// </summary>
        private void XClose(object obj)
        {
            UnregisterMesseges();
            CloseView(obj);
        }

        /// <summary>
        /// Runs AcceptChanges once the view reports it has loaded, after the construction-time
        /// changes; CloseSpecialOffer later reads IsChanged to decide whether to ask before
        /// closing.
        /// </summary>
        private void Loaded(object obj)
        {
            AcceptChanges();
        }

        /// <summary>
        /// The days are normalised first, so the rebuilt time text sees the cleared flags.
        /// </summary>
        private void DateTimeRangeChanged(object obj)
        {
            SetDaysOfWeekSelection();
            SetTimeExplanation();
        }

        /// <summary>
        /// Ticking all seven days is turned into ticking none. SetTimeExplanation prints the
        /// all-week text when no day is set, and DaysOverlapConditions treats an offer with no day
        /// set as overlapping any days, so both forms mean every day. The offer property change is
        /// raised so that bindings re-read the day flags.
        /// </summary>
        private void SetDaysOfWeekSelection()
        {
            if (this.specialOffer.Saturday.Value && this.specialOffer.Sunday.Value && this.specialOffer.Monday.Value && this.specialOffer.Tuesday.Value && this.specialOffer.Wednesday.Value && this.specialOffer.Thursday.Value && this.specialOffer.Friday.Value)
            {
                this.SpecialOffer.Saturday = false;
                this.SpecialOffer.Sunday = false;
                this.SpecialOffer.Monday = false;
                this.SpecialOffer.Tuesday = false;
                this.SpecialOffer.Wednesday = false;
                this.SpecialOffer.Thursday = false;
                this.SpecialOffer.Friday = false;
                RaisePropertyChanged("SpecialOffer");
            }
        }

        /// <summary>
        /// Rebuilds only the explanation, because the discount amount appears in most of the
        /// templates.
        /// </summary>
        private void Discount_TextChanged(object obj)
        {
            SetOfferExplanation();
        }

        private bool CanAddNewGivenGroup(object obj)
        {
            return true;
        }

        /// <summary>
        /// Opens the same group dialog as AddNewOfferGroup, with isOffer false.
        /// </summary>
        private void AddNewGivenGroup(object obj)
        {
            AddNewGroup(false);
        }

        /// <summary>
        /// Each case sets every visibility flag, so switching type leaves no section showing from
        /// the previous type. Captions are set only where a section is shown. After the switch, the
        /// discount-type logic runs again for the new type, and then the explanation is rebuilt.
        /// </summary>
        private void lvSOTypes_SelectionChanged(object obj)
        {

            Enum.SpecialOfferType enmSOType = (Enum.SpecialOfferType)obj;

            switch (enmSOType)
            {
                case Enum.SpecialOfferType.Discount:

                    this.GroupCaption = Localizer.GetString("AddSOGroup");
                    this.OfferGroupCaption = Localizer.GetString("AddSOChooseGroups");
                    this.OfferGroupVisibility = Visibility.Visible;
                    this.GivenGroupVisibility = Visibility.Collapsed;
                    this.BogoControlsVisibility = Visibility.Collapsed;
                    this.GrantQtyVisibility = Visibility.Collapsed;
                    this.SXGDControlsVisibility = Visibility.Collapsed;
                    this.SlidesControlsVisibility = Visibility.Collapsed;
                    this.OfferNote = Localizer.GetString("AddSODiscountNote");
                    this.DiscountControlsVisibility = Visibility.Visible;
                    this.AddSOSpecifyExQty = Localizer.GetString("AddSOSpecifyExQty");

                    break;

                case Enum.SpecialOfferType.Bundle:

                    this.GroupCaption = Localizer.GetString("AddSOGroup");
                    this.OfferGroupCaption = Localizer.GetString("AddSOOfferGroupCaption");
                    this.OfferGroupVisibility = Visibility.Visible;
                    this.GivenGroupCaption = Localizer.GetString("AddSOGivenGroupCaption");
                    this.GivenGroupVisibility = Visibility.Visible;
                    this.BogoControlsVisibility = Visibility.Collapsed;
                    this.GrantQtyVisibility = Visibility.Collapsed;
                    this.SXGDControlsVisibility = Visibility.Collapsed;
                    this.SlidesControlsVisibility = Visibility.Collapsed;
                    this.OfferNote = Localizer.GetString("AddSOBundleOfferNote");
                    this.DiscountControlsVisibility = Visibility.Visible;
                    this.AddSOSpecifyExQty = Localizer.GetString("AddSOSpecifyExCount");

                    break;

                case Enum.SpecialOfferType.BOGO:
                    this.GroupCaption = Localizer.GetString("AddSOGroupBogo");
                    this.OfferGroupCaption = Localizer.GetString("AddSOOfferGroupCaptionBogo");
                    this.OfferQtyCaption = Localizer.GetString("OfferQtyCaption");
                    this.GrantQtyCaption = Localizer.GetString("GrantQtyCaption");
                    this.OfferGroupVisibility = Visibility.Visible;
                    this.GivenGroupVisibility = Visibility.Collapsed;
                    this.BogoControlsVisibility = Visibility.Visible;
                    this.GrantQtyVisibility = Visibility.Visible;
                    this.SXGDControlsVisibility = Visibility.Collapsed;
                    this.SlidesControlsVisibility = Visibility.Collapsed;
                    this.OfferNote = Localizer.GetString("AddSOBundleOfferNote");
                    this.DiscountControlsVisibility = Visibility.Visible;
                    this.AddSOSpecifyExQty = Localizer.GetString("AddSOSpecifyExCount");
                    break;

                case Enum.SpecialOfferType.BOGSE:
                    this.GroupCaption = Localizer.GetString("AddSOGroup");
                    this.OfferGroupCaption = Localizer.GetString("AddSOOfferGroupCaptionBogse");
                    this.OfferQtyCaption = Localizer.GetString("OfferQtyCaptionBogse");
                    this.OfferGroupVisibility = Visibility.Visible;
                    this.GivenGroupCaption = Localizer.GetString("AddSOGivenGroupCaptionBogse");
                    this.GrantQtyCaption = Localizer.GetString("GrantQtyCaptionBogse");
                    this.GivenGroupVisibility = Visibility.Visible;
                    this.BogoControlsVisibility = Visibility.Visible;
                    this.GrantQtyVisibility = Visibility.Visible;
                    this.SXGDControlsVisibility = Visibility.Collapsed;
                    this.SlidesControlsVisibility = Visibility.Collapsed;
                    this.OfferNote = Localizer.GetString("AddSOBundleOfferNote");
                    this.AddSOSpecifyExQty = Localizer.GetString("AddSOSpecifyExCount");
                    this.DiscountControlsVisibility = Visibility.Visible;
                    break;

                // SXGD hides all the group sections, resets MaxQty and ExpireQty to zero, and
                // raises a change on SpecialOffer so the bound quantity fields show the zeros.
                case Enum.SpecialOfferType.SXGD:
                    this.OfferGroupVisibility = Visibility.Collapsed;
                    this.GivenGroupVisibility = Visibility.Collapsed;
                    this.BogoControlsVisibility = Visibility.Collapsed;
                    this.GrantQtyVisibility = Visibility.Collapsed;
                    this.SXGDControlsVisibility = Visibility.Visible;
                    this.SlidesControlsVisibility = Visibility.Collapsed;
                    this.OfferNote = "";
                    this.DiscountControlsVisibility = Visibility.Visible;
                    // Written again by the DiscountType_SelectedItemChanged call after the switch.
                    // For example, with a fixed discount and value-multiplies off, this line sets
                    // the Fixed caption, and the FixedDiscount branch then changes it to
                    // Percentage.
                    this.OfferSpentAmountCaption = specialOffer.IsDiscountPercentage.Value == true ? Localizer.GetString("OfferSpentAmountCaption_Percentage") : Localizer.GetString("OfferSpentAmountCaption_Fixed");
                    this.SpecialOffer.MaxQty = 0;
                    this.SpecialOffer.ExpireQty = 0;
                    this.AddSOSpecifyExQty = Localizer.GetString("AddSOSpecifyExQty");
                    base.OnPropertyChanged("SpecialOffer");
                    break;

                // Slides hides the offer-level discount controls and clears DiscountCaption,
                // because each slide carries its own discount value.
                case Enum.SpecialOfferType.Slides:
                    this.GroupCaption = Localizer.GetString("AddSOGroupBogo");
                    this.OfferGroupCaption = Localizer.GetString("AddSOOfferGroupCaptionBogo");
                    this.OfferGroupVisibility = Visibility.Visible;
                    this.GivenGroupVisibility = Visibility.Collapsed;
                    this.BogoControlsVisibility = Visibility.Collapsed;
                    this.GrantQtyVisibility = Visibility.Collapsed;
                    this.SXGDControlsVisibility = Visibility.Collapsed;
                    this.DiscountControlsVisibility = Visibility.Collapsed;
                    this.DiscountCaption = "";
                    this.OfferNote = "";
                    this.AddSOSpecifyExQty = Localizer.GetString("AddSOSpecifyExQty");
                    this.SlidesControlsVisibility = Visibility.Visible;
                    // Adds one blank row when the list is empty, so the slide grid is never shown
                    // without a row to edit.
                    if (specialOffer.SpecialOfferSlides.Count() == 0)
                    {
                        specialOffer.SpecialOfferSlides.Add(new SpecialOfferSlide());
                    }
                    this.DiscountValueStr = specialOffer.IsDiscountPercentage.Value == true ? Localizer.GetString("DiscountValuePercentage") : Localizer.GetString("DiscountValueFix");

                    break;

                // SGP shows the given group, the grant quantity and the SXGD spend controls, but
                // hides the offer group, which CheckNoGroupEnterd does not require for SGP.
                case Enum.SpecialOfferType.SGP:

                    this.GroupCaption = Localizer.GetString("AddSOGroup");
                    this.OfferGroupCaption = Localizer.GetString("AddSOChooseGroups");
                    this.OfferGroupVisibility = Visibility.Collapsed;
                    this.GivenGroupCaption = Localizer.GetString("AddSOGivenGroupCaptionBogse");
                    this.GrantQtyCaption = Localizer.GetString("GrantQtyCaptionSGP");
                    this.GivenGroupVisibility = Visibility.Visible;
                    this.BogoControlsVisibility = Visibility.Collapsed;
                    this.GrantQtyVisibility = Visibility.Visible;
                    this.SXGDControlsVisibility = Visibility.Visible;
                    this.SlidesControlsVisibility = Visibility.Collapsed;
                    this.OfferNote = Localizer.GetString("AddSOBundleOfferNote");
                    this.DiscountControlsVisibility = Visibility.Visible;

                    this.OfferSpentAmountCaption = Localizer.GetString("OfferSpentAmountCaption_SGP");

                    this.AddSOSpecifyExQty = Localizer.GetString("AddSOSpecifyExCount");
                    break;
            }

            // Re-applies the discount type using the offer's current flag, so that type-specific
            // captions such as DiscountCaption and, for Slides, DiscountValueStr match the new
            // type. The flag is read with .Value, so it must not be null.
            DiscountType_SelectedItemChanged(specialOffer.IsDiscountPercentage.Value ? Enum.DiscountType.PercentageDiscount : Enum.DiscountType.FixedDiscount);
            this.SetOfferExplanation();
        }

        private bool CanAddNewOfferGroup(object obj)
        {
            return true;
        }

        private void AddNewOfferGroup(object obj)
        {
            AddNewGroup(true);
        }

        /// <summary>
        /// The view is created before anything is sent, so that it can receive these messages. The
        /// group and condition lists go out as List&lt;T&gt; copies, a message type different from
        /// the ObservableCollection&lt;T&gt; this instance listens for. State and Type are cast to
        /// enums, so both must have values.
        /// </summary>
        private void AddNewGroup(bool isOffer)
        {
            SpecialOfferGroupView specialOfferGroupView = new SpecialOfferGroupView();

            Messenger.Default.Send<List<SpecialOfferGroup>>(specialOffer.SpecialOfferGroups.ToList());
            Messenger.Default.Send<List<SpecialOfferMaterialConditions>>(specialOffer.SOMaterialConditions.ToList());
            Messenger.Default.Send<ISpecialOffersDataService>(specialOffersDataService);
            Messenger.Default.Send<bool>(isOffer);
            Messenger.Default.Send<SpecialOfferState>((Enum.SpecialOfferState)specialOffer.State);
            Messenger.Default.Send<SpecialOfferType>((Enum.SpecialOfferType)specialOffer.Type);

            // Blocks until the dialog closes. If ObservableCollection messages for groups or
            // conditions arrive, the handlers registered in Initialize replace the offer's lists
            // with them.
            specialOfferGroupView.ShowDialog();
        }

        /// <summary>
        /// Sets the discount note for the chosen type, then picks a caption by offer type. Bundle,
        /// BOGO, BOGSE and SGP share the Bundle keys, SXGD also sets its own note and spent-amount
        /// caption, and Slides sets only DiscountValueStr. The null guards are needed because
        /// Initialize calls this before any offer exists. The method never writes
        /// IsDiscountPercentage itself.
        /// </summary>
        private void DiscountType_SelectedItemChanged(object obj)
        {
            Enum.DiscountType enmDiscountType = (Enum.DiscountType)obj;

            switch (enmDiscountType)
            {
                case Enum.DiscountType.PercentageDiscount:
                    DiscTypeNote = Localizer.GetString("AddSOPercentageDiscTypeNote");

                    if (specialOffer != null)
                    {
                        switch (specialOffer.Type.Value)
                        {
                            case (int)Enum.SpecialOfferType.Discount:
                                this.DiscountCaption = Localizer.GetString("SpecifyPercentage_Discount");
                                break;

                            case (int)Enum.SpecialOfferType.Bundle:
                                this.DiscountCaption = Localizer.GetString("SpecifyPercentage_Bundle");
                                break;

                            case (int)Enum.SpecialOfferType.BOGO:
                                this.DiscountCaption = Localizer.GetString("SpecifyPercentage_Bundle");
                                break;

                            case (int)Enum.SpecialOfferType.BOGSE:
                                this.DiscountCaption = Localizer.GetString("SpecifyPercentage_Bundle");
                                break;

                            case (int)Enum.SpecialOfferType.SXGD:
                                this.DiscountCaption = Localizer.GetString("SpecifyPercentage_SXGD");
                                DiscTypeNote = Localizer.GetString("AddSOPercentageDiscTypeNote_SXGD");
                                this.OfferSpentAmountCaption = Localizer.GetString("OfferSpentAmountCaption_Percentage");
                                break;

                            case (int)Enum.SpecialOfferType.Slides:
                                this.DiscountValueStr = Localizer.GetString("DiscountValuePercentage");
                                break;
                            case (int)Enum.SpecialOfferType.SGP:
                                this.DiscountCaption = Localizer.GetString("SpecifyPercentage_Bundle");
                                break;
                        }
                    }
                    break;

                case Enum.DiscountType.FixedDiscount:
                    DiscTypeNote = Localizer.GetString("AddSOFixedDiscTypeNote");

                    if (specialOffer != null)
                    {
                        switch (specialOffer.Type.Value)
                        {
                            case (int)Enum.SpecialOfferType.Discount:
                                this.DiscountCaption = Localizer.GetString("SpecifyFixedValue_Discount");
                                break;

                            case (int)Enum.SpecialOfferType.Bundle:
                                this.DiscountCaption = Localizer.GetString("SpecifyFixedValue_Bundle");
                                break;

                            case (int)Enum.SpecialOfferType.BOGO:
                                this.DiscountCaption = Localizer.GetString("SpecifyFixedValue_Bundle");
                                break;

                            case (int)Enum.SpecialOfferType.BOGSE:
                                this.DiscountCaption = Localizer.GetString("SpecifyFixedValue_Bundle");
                                break;

                            // In fixed mode SXGD has two captions, chosen by
                            // IsAppliedOnValueMultiplies; the same flag picks the spent-amount
                            // caption, the same way IsAppliedOnValueMultipliesChecked does.
                            case (int)Enum.SpecialOfferType.SXGD:
                                this.DiscountCaption = specialOffer.IsAppliedOnValueMultiplies.Value ? Localizer.GetString("SpecifyFixedValueIsApplied_SXGD") : Localizer.GetString("SpecifyFixedValue_SXGD");
                                DiscTypeNote = Localizer.GetString("AddSOFixedDiscTypeNote_SXGD");
                                this.OfferSpentAmountCaption = specialOffer.IsAppliedOnValueMultiplies.Value ? Localizer.GetString("OfferSpentAmountCaption_Fixed") : Localizer.GetString("OfferSpentAmountCaption_Percentage");
                                break;

                            case (int)Enum.SpecialOfferType.Slides:
                                this.DiscountValueStr = Localizer.GetString("DiscountValueFix");
                                break;

                            case (int)Enum.SpecialOfferType.SGP:
                                this.DiscountCaption = Localizer.GetString("SpecifyFixedValue_Bundle");
                                break;
                        }
                    }
                    break;
            }

            // Rebuilt because the explanation adds either a percent sign or the default currency
            // after the amount.
            this.SetOfferExplanation();
        }

        private bool CanCloseSpecialOffer(object obj)
        {
            return true;
        }

        /// <summary>
        /// When there are unsaved changes, declining the CheckCancel prompt returns before anything
        /// is unregistered, so the editor stays open and keeps receiving messages.
        /// </summary>
        private void CloseSpecialOffer(object obj)
        {
            if (IsChanged && !ValvovoMessageBox.CheckCancel())
                return;

            UnregisterMesseges();

            CloseView(obj);
        }

        /// <summary>
        /// Removes the same four handlers Initialize registered, so this instance stops reacting to
        /// messages sent after its window closes.
        /// </summary>
        private void UnregisterMesseges()
        {
            Messenger.Default.Unregister<Data.Models.SpecialOffer>(this, OnSpecialOfferReceived);
            Messenger.Default.Unregister<ISpecialOffersDataService>(this, OnDataServiceReceived);
            Messenger.Default.Unregister<ObservableCollection<SpecialOfferGroup>>(this, OnSpecialOfferGroupsListReceived);
            Messenger.Default.Unregister<ObservableCollection<SpecialOfferMaterialConditions>>(this, OnConditionsListReceived);
        }

        /// <summary>
        /// The parameter must be the Window itself; for any other value nothing is closed and the
        /// update message is not sent. The list-update message is sent just before the window
        /// closes.
        /// </summary>
        private void CloseView(object obj)
        {
            if (obj is System.Windows.Window)
            {
                Messenger.Default.Send<UpdateSpecialOffersListMessage>(new UpdateSpecialOffersListMessage());
                (obj as System.Windows.Window).Close();
            }
        }

        private bool CanSaveSpecialOffer(object obj)
        {
            return true;
        }

        /// <summary>
        /// Station links are settled first, because StationsOverlapConditions reads
        /// StationsSpecialOffers during the overlap checks in CheckContents; any store deletions
        /// made by UpdateSpecialOfferStations have already happened by the time validation decides.
        /// Only after every check passes are the dependent fields cleared, then the offer is added
        /// or updated and the window closed.
        /// </summary>
        private void SaveSpecialOffer(object obj)
        {
            UpdateSpecialOfferStations(this.SelectedStations);

            if (!CheckContents())
                return;

            // Turning off the date range also turns off the time range, so the next block, which
            // reads IsTimeRange after this one has set it, clears the times, the linked flag and
            // all seven days as well.
            if (!this.specialOffer.IsDateRange.Value)
            {
                this.specialOffer.StartDate = null;
                this.specialOffer.EndDate = null;
                this.specialOffer.IsTimeRange = false;
            }

            if (!this.specialOffer.IsTimeRange.Value)
            {
                this.specialOffer.StartTime = null;
                this.specialOffer.EndTime = null;
                this.specialOffer.IsTimeLinkedToDate = false;
                this.specialOffer.Saturday = false;
                this.specialOffer.Sunday = false;
                this.specialOffer.Monday = false;
                this.specialOffer.Tuesday = false;
                this.specialOffer.Wednesday = false;
                this.specialOffer.Thursday = false;
                this.specialOffer.Friday = false;
            }

            // MaxQty is zeroed for SXGD and SGP, and ExpireQty only for SXGD, after validation has
            // already accepted them.
            if (this.specialOffer.Type == (int)Enum.SpecialOfferType.SXGD || this.specialOffer.Type == (int)Enum.SpecialOfferType.SGP)
            {
                this.specialOffer.MaxQty = 0;
            }

            if (this.specialOffer.Type == (int)Enum.SpecialOfferType.SXGD)
            {
                this.specialOffer.ExpireQty = 0;
            }

            // Every station link is marked as not synchronized, so saving always flags all
            // stations for this offer.
            foreach (var station in this.specialOffer.StationsSpecialOffers)
            {
                station.IsSynchronized = false;
            }

            // Only NewRecord and Updated lead to a store call; with any other record state nothing
            // is written, but the window still unregisters and closes.
            if (this.specialOffer.RecordState == Enum.RecordState.NewRecord)
            {
                specialOffersDataService.Add(this.specialOffer);
            }
            else if (this.specialOffer.RecordState == Enum.RecordState.Updated)
            {
                specialOffersDataService.Update(this.specialOffer);
            }

            UnregisterMesseges();

            CloseView(obj);
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, which shows its own
        /// error and returns false; the order therefore decides which message the user sees. It
        /// covers discount, name uniqueness, date and time consistency, quantities, groups, then
        /// the overlap, slide and SXGD checks.
        /// </summary>
        private bool CheckContents()
        {
            // Slides skip the offer-level discount checks, because CheckSlides checks the discount
            // of each slide instead.
            if (this.specialOffer.Type.Value != (int)Enum.SpecialOfferType.Slides)
            {
                // A percentage of 100 passes and 100.5 fails; the zero-or-less check comes next
                // for both percentage and fixed.
                if (this.specialOffer.IsDiscountPercentage == true && this.specialOffer.Discount > 100)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOPercentageHandredErr"));

                    return false;
                }

                if (this.specialOffer.Discount <= 0)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOZeroDiscountErr"));

                    return false;
                }

                if (this.specialOffer.Type == (int)Enum.SpecialOfferType.SXGD || this.specialOffer.Type == (int)Enum.SpecialOfferType.SGP)
                {
                    if (!this.specialOffer.IsDiscountPercentage.Value)
                    {
                        // For SXGD and SGP with a fixed discount, the discount may not exceed the
                        // spend threshold; for example, a spend of 50 with a discount of 60 is
                        // rejected, while 50 with 50 passes.
                        if (this.specialOffer.Discount > this.specialOffer.OfferSpentAmount)
                        {
                            ValvovoMessageBox.ErrOk(Localizer.GetString("SODiscountGreaterThanSpentErr"));

                            return false;
                        }
                    }
                }
            }

            // Trim is called on Name directly, so a null name throws instead of showing the
            // empty-name error.
            if (this.specialOffer.Name.Trim() == "")
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptyNameErr"));

                return false;
            }

            // New records are checked with the CheckNew methods and updated records with the
            // CheckExist methods, which also receive the offer's GUID. A Latin name is only
            // checked when it is not an empty string.
            if (this.specialOffer.RecordState == Enum.RecordState.NewRecord && !specialOffersDataService.CheckNewSpecialOfferName(this.specialOffer.Name))
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SODuplicatedNameErr"));

                return false;
            }

            if (this.specialOffer.RecordState == Enum.RecordState.NewRecord && this.specialOffer.LatinName != "" && !specialOffersDataService.CheckNewSpecialOfferLatinName(this.specialOffer.LatinName))
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SODuplicatedLatinNameErr"));

                return false;
            }

            if (this.specialOffer.RecordState == Enum.RecordState.Updated && !specialOffersDataService.CheckExistSpecialOfferName(this.specialOffer.GUID, this.specialOffer.Name))
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SODuplicatedNameErr"));

                return false;
            }

            if (this.specialOffer.RecordState == Enum.RecordState.Updated && this.specialOffer.LatinName != "" && !specialOffersDataService.CheckExistSpecialOfferLatinName(this.specialOffer.GUID, this.specialOffer.LatinName))
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SODuplicatedLatinNameErr"));

                return false;
            }

            // Both dates missing gives the no-date error; the one-missing case is tested further
            // down. An EndDate-before-StartDate comparison with a null date is false, so the order
            // check in between only applies when both dates are set.
            if (this.specialOffer.IsDateRange.Value && (this.specialOffer.StartDate == null && this.specialOffer.EndDate == null))
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SONoDateErr"));

                return false;
            }

            if (this.specialOffer.IsDateRange == true && this.specialOffer.EndDate < this.specialOffer.StartDate)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEndDateStartDateErr"));

                return false;
            }

            if (this.specialOffer.IsDateRange.Value && (this.specialOffer.StartDate == null || this.specialOffer.EndDate == null))
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOOneDateErr"));

                return false;
            }

            // Only inactive offers must start today or later, so an already running offer can keep
            // a start date in the past.
            if (this.specialOffer.State == (int)Enum.SpecialOfferState.Inactive)
            {
                if (this.specialOffer.IsDateRange == true && this.specialOffer.StartDate < DateTime.Today)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOStartDateTodayErr"));

                    return false;
                }
            }

            if (this.specialOffer.IsDateRange == true && this.specialOffer.EndDate < DateTime.Today)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEndDateTodayErr"));

                return false;
            }

            // For updated records the end date must be after today, so if today is day D, an
            // updated offer ending on D is rejected, while a new one ending on D passes the
            // earlier end-date check.
            if (this.specialOffer.IsDateRange.Value && this.specialOffer.RecordState == Enum.RecordState.Updated && this.specialOffer.EndDate <= DateTime.Today)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEndDateEqualTodayErr"));

                return false;
            }

            // Start and end times are compared as times of day only when they are not linked to
            // the dates; linked times belong to the start and end dates, so an end time earlier
            // than the start time is allowed there.
            if (this.specialOffer.IsTimeRange == true && !this.specialOffer.IsTimeLinkedToDate.Value && this.specialOffer.EndTime < this.specialOffer.StartTime)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEndTimeStartTimeErr"));

                return false;
            }

            if (this.specialOffer.IsTimeRange == true && ((this.specialOffer.StartTime != null && this.specialOffer.EndTime == null) || (this.specialOffer.StartTime == null && this.specialOffer.EndTime != null)))
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOOneTimeErr"));

                return false;
            }

            // Linked times need different start and end dates. Equality of two null dates is true
            // for nullable values, so this also rejects a linked time range when both dates are
            // empty.
            if (this.specialOffer.StartDate == this.specialOffer.EndDate && this.specialOffer.IsTimeRange.Value && this.specialOffer.IsTimeLinkedToDate.Value)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOAddingExpireOfferWithLinkedTimeErr"));

                return false;
            }

            // A one-day offer for today whose end time has already passed would be expired the
            // moment it is saved. Without an end time there is nothing to compare.
            if (this.specialOffer.StartDate == DateTime.Today && this.specialOffer.EndDate == DateTime.Today && this.specialOffer.IsTimeRange.Value && this.specialOffer.EndTime != null)
            {
                // The end date plus the end time's time of day is compared with the current
                // moment; for example, with today's date, an end time of 14:00 and a current time
                // of 15:30, 14:00 is earlier, so the offer is rejected.
                if (((DateTime)this.specialOffer.EndDate).Add(((DateTime)this.specialOffer.EndTime).TimeOfDay) < DateTime.Now)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOAddingExpireOfferErr"));

                    return false;
                }
            }

            if (this.specialOffer.Type == (int)Enum.SpecialOfferType.BOGO || this.specialOffer.Type == (int)Enum.SpecialOfferType.BOGSE)
            {
                // OfferQty must be a whole number of at least 1: 0 and 2.5 are rejected because
                // 2.5 % 1 is 0.5, and 3 passes. A null quantity is also rejected, because null % 1
                // != 0 evaluates to true for nullable numbers.
                if (this.specialOffer.OfferQty <= 0 || ((this.specialOffer.OfferQty > 0 && this.specialOffer.OfferQty < 1) || this.specialOffer.OfferQty % 1 != 0))
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOOfferQtyErr"));

                    return false;
                }
            }

            if (this.specialOffer.Type == (int)Enum.SpecialOfferType.BOGO || this.specialOffer.Type == (int)Enum.SpecialOfferType.BOGSE)
            {
                // The same whole, positive rule as OfferQty, applied to GrantQty for BOGO and
                // BOGSE.
                if (this.specialOffer.GrantQty <= 0 || ((this.specialOffer.GrantQty > 0 && this.specialOffer.GrantQty < 1) || this.specialOffer.GrantQty % 1 != 0))
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOGrantQtyErr"));

                    return false;
                }
            }

            // Zero is allowed here, but negative or fractional values are not; for example, 0 and
            // 5 pass and 1.5 fails. A null value fails through the % test.
            if (this.specialOffer.MaxQty < 0 || (this.specialOffer.MaxQty > 0 && this.specialOffer.MaxQty < 1) || this.specialOffer.MaxQty % 1 != 0)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOMaxQtyErr"));

                return false;
            }

            // The same rule as MaxQty, so 0 is accepted; SaveSpecialOffer later forces it to zero
            // for SXGD.
            if (this.specialOffer.ExpireQty < 0 || (this.specialOffer.ExpireQty > 0 && this.specialOffer.ExpireQty < 1) || this.specialOffer.ExpireQty % 1 != 0)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEndExpireQtyErr"));

                return false;
            }

            // SXGD has no group sections, so it skips the group requirements entirely.
            if (this.specialOffer.Type != (int)Enum.SpecialOfferType.SXGD)
            {
                if (!CheckNoGroupEnterd())
                    return false;
            }

            // SXGD and SGP need a whole, positive spend threshold; for example, 100 passes, while
            // 0 and 99.9 fail.
            if ((this.specialOffer.Type == (int)Enum.SpecialOfferType.SXGD || this.specialOffer.Type == (int)Enum.SpecialOfferType.SGP) && (this.specialOffer.OfferSpentAmount <= 0 || (this.specialOffer.OfferSpentAmount > 0 && this.specialOffer.OfferSpentAmount < 1) || this.specialOffer.OfferSpentAmount % 1 != 0))
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOOfferSpentAmountErr"));

                return false;
            }

            // SGP needs a whole, positive GrantQty, the same rule that BOGO and BOGSE check above.
            if (this.specialOffer.Type == (int)Enum.SpecialOfferType.SGP)
            {
                if ((this.specialOffer.GrantQty > 0 && this.specialOffer.GrantQty < 1) || this.specialOffer.GrantQty % 1 != 0 || this.specialOffer.GrantQty <= 0)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOGrantQtyErr"));

                    return false;
                }
            }

            // The material overlap checks run before the slide checks, so an overlapping Slides
            // offer reports the overlap first; CheckSlides is also where empty slides are removed.
            if (!CheckSOGroupsMaterialsOverlap())
                return false;

            if (!CheckSlides())
                return false;

            if (!CheckSXGDOverlap())
                return false;

            return true;
        }

        /// <summary>
        /// Applies to SXGD and SGP only: no other SXGD or SGP offer may match this one in date,
        /// time, days and stations. The first such offer found is named in the error together with
        /// its type name.
        /// </summary>
        private bool CheckSXGDOverlap()
        {
            if (this.specialOffer.Type != (int)Enum.SpecialOfferType.SXGD && this.specialOffer.Type != (int)Enum.SpecialOfferType.SGP)
                return true;

            Data.Models.SpecialOffer soOverlap = GetMatchedSpecialOffers().Where(so => so.Type == (int)Enum.SpecialOfferType.SXGD || so.Type == (int)Enum.SpecialOfferType.SGP).FirstOrDefault();
            if (soOverlap != null)
            {
                ValvovoMessageBox.ErrOk(string.Format(Localizer.GetString("SOSXGDOverlapErr"), soOverlap.Name, GetTypeName(soOverlap.Type.Value)));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Empty rows are dropped first, so a grid whose rows are all blank fails with the
        /// at-least-one error rather than the empty-quantity error. For example, rows (FromQty 5,
        /// DiscountValue 10) and (null, null) leave one valid row.
        /// </summary>
        private bool CheckSlides()
        {
            if (this.specialOffer.Type != (int)Enum.SpecialOfferType.Slides)
                return true;

            RemoveEmptySlides();

            if (specialOffer.SpecialOfferSlides.Count == 0)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("AtLeastOneSlideRequired"));

                return false;
            }

            // Every remaining slide needs a FromQty above zero and a DiscountValue above zero; in
            // percentage mode the value may not exceed 100.
            if (specialOffer.SpecialOfferSlides.Where(SO => SO.FromQty == null || SO.FromQty <= 0).Count() > 0)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptyQtyErr"));

                return false;
            }

            if (specialOffer.SpecialOfferSlides.Where(SO => SO.DiscountValue == null || SO.DiscountValue <= 0).Count() > 0)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SoSlideDiscountValueLessThanZero"));

                return false;
            }

            if (specialOffer.IsDiscountPercentage.Value)
            {
                if (specialOffer.SpecialOfferSlides.Where(SO => SO.DiscountValue > 100).Count() > 0)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SoSlideDiscountPercentageErr"));

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes only rows where both values are null; a row with just one value filled stays and
        /// then fails a later check. ToList takes a snapshot so the collection can be changed
        /// during the loop.
        /// </summary>
        private void RemoveEmptySlides()
        {
            foreach (var sos in specialOffer.SpecialOfferSlides.Where(SO => SO.DiscountValue == null && SO.FromQty == null).ToList())
            {
                specialOffer.SpecialOfferSlides.Remove(sos);
            }
        }

        /// <summary>
        /// Offer-side groups are required for every type except SGP, and given-side groups for
        /// every type except Discount, BOGO and Slides, so Bundle, BOGSE and SGP need a given
        /// group. SXGD never reaches this method.
        /// </summary>
        private bool CheckNoGroupEnterd()
        {
            if (this.SpecialOffer.SpecialOfferGroups.Where(sog => sog.IsOfferGroup == true).Count() == 0 && this.SpecialOffer.Type != (int)Enum.SpecialOfferType.SGP)
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SONoGroupsErr"));
                return false;
            }

            if (this.SpecialOffer.SpecialOfferGroups.Where(sog => sog.IsOfferGroup == false).Count() == 0
                && this.SpecialOffer.Type != (int)Enum.SpecialOfferType.Discount
                && this.SpecialOffer.Type != (int)Enum.SpecialOfferType.BOGO
                && this.SpecialOffer.Type != (int)Enum.SpecialOfferType.Slides
                )
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SONoGivenGroupsErr"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Without a date range the offer never matches any other offer in DateOverlapConditions,
        /// so the check returns early. Otherwise the matched offers are fetched once and passed to
        /// the material, group and property checks in that order.
        /// </summary>
        private bool CheckSOGroupsMaterialsOverlap()
        {
            if (!this.SpecialOffer.IsDateRange.Value)
                return true;

            ObservableCollection<Data.Models.SpecialOffer> SOsMatched = GetMatchedSpecialOffers();

            if (!CheckSpecialOffersMaterialsOverlap(SOsMatched))
                return false;

            if (!CheckSpecialOffersGroupsOverlap(SOsMatched))
                return false;

            if (!CheckSOPropertiesOverlap(SOsMatched))
                return false;

            return true;
        }

        /// <summary>
        /// Starts from offers the service reports as not expired or stopped, leaves out this offer
        /// itself when editing an existing record, and keeps only offers that pass all four overlap
        /// filters, which are combined with AND.
        /// </summary>
        private ObservableCollection<Data.Models.SpecialOffer> GetMatchedSpecialOffers()
        {
            return specialOffersDataService.GetAll_NotExpiredOrStoped()
                .Where(so => this.SpecialOffer.RecordState == Enum.RecordState.NewRecord || so.GUID != this.SpecialOffer.GUID)
                .Where(DateOverlapConditions())
                .Where(TimeOverlapConditions())
                .Where(DaysOverlapConditions())
                .Where(StationsOverlapConditions())
                .ToObservableCollection<Data.Models.SpecialOffer>();
        }

        /// <summary>
        /// Date ranges overlap when this start lies inside the other range, this end lies inside
        /// it, or this range covers it; for example, with the other offer running 10 to 20, both 5
        /// to 12 and 1 to 30 match. An offer without a date range, or a null date on this side,
        /// never matches.
        /// </summary>
        private Func<Data.Models.SpecialOffer, bool> DateOverlapConditions()
        {
            return so =>
             {
                 if (so.IsDateRange.Value)
                 {
                     if ((this.SpecialOffer.StartDate >= so.StartDate && this.SpecialOffer.StartDate <= so.EndDate)
                         || (this.SpecialOffer.EndDate >= so.StartDate && this.SpecialOffer.EndDate <= so.EndDate)
                         || this.SpecialOffer.StartDate <= so.StartDate && this.SpecialOffer.EndDate >= so.EndDate
                        )
                        return true;
                 }

                 return false;
             };
        }

        /// <summary>
        /// Two offers are assumed to clash in time unless both have time ranges and the other
        /// offer's time is linked to its date. Only then are times of day compared, with the same
        /// three-way test as dates. The test reads all four times, so each must have a value at
        /// this point.
        /// </summary>
        private Func<Data.Models.SpecialOffer, bool> TimeOverlapConditions()
        {
            return so =>
            {
                if (this.SpecialOffer.IsTimeRange.Value)
                {
                    if (so.IsTimeRange.Value)
                    {
                        if (so.IsTimeLinkedToDate.Value)
                        {
                            if ((this.SpecialOffer.StartTime != null || this.SpecialOffer.EndTime != null) && (so.StartTime != null || so.EndTime != null))
                            {
                                return
                                        (((DateTime)this.SpecialOffer.StartTime).TimeOfDay >= ((DateTime)so.StartTime).TimeOfDay && ((DateTime)this.SpecialOffer.StartTime).TimeOfDay <= ((DateTime)so.EndTime).TimeOfDay)
                                    || (((DateTime)this.SpecialOffer.EndTime).TimeOfDay >= ((DateTime)so.StartTime).TimeOfDay && ((DateTime)this.SpecialOffer.EndTime).TimeOfDay <= ((DateTime)so.EndTime).TimeOfDay)
                                    || (((DateTime)this.SpecialOffer.StartTime).TimeOfDay <= ((DateTime)so.StartTime).TimeOfDay && ((DateTime)this.SpecialOffer.EndTime).TimeOfDay >= ((DateTime)so.EndTime).TimeOfDay);
                            }
                        }
                    }
                }

                return true;
            };
        }

        /// <summary>
        /// Clashes by default. Only when both have time ranges and both tick at least one day does
        /// it require a shared day; for example, Monday and Tuesday against Tuesday match, while
        /// Monday against Saturday does not.
        /// </summary>
        private Func<Data.Models.SpecialOffer, bool> DaysOverlapConditions()
        {
            return so =>
             {
                 if (this.SpecialOffer.IsTimeRange.Value)
                 {
                     if (so.IsTimeRange.Value)
                     {
                         if (this.SpecialOffer.Saturday.Value || this.SpecialOffer.Sunday.Value || this.SpecialOffer.Monday.Value || this.SpecialOffer.Tuesday.Value || this.SpecialOffer.Wednesday.Value || this.SpecialOffer.Thursday.Value || this.SpecialOffer.Friday.Value)
                         {
                             if (so.Saturday.Value || so.Sunday.Value || so.Monday.Value || so.Tuesday.Value || so.Wednesday.Value || so.Thursday.Value || so.Friday.Value)
                             {
                                 return
                                         (this.SpecialOffer.Saturday.Value == so.Saturday.Value && this.SpecialOffer.Saturday.Value)
                                     ||  (this.SpecialOffer.Sunday.Value == so.Sunday.Value && this.SpecialOffer.Sunday.Value)
                                     ||  (this.SpecialOffer.Monday.Value == so.Monday.Value && this.SpecialOffer.Monday.Value)
                                     ||  (this.SpecialOffer.Tuesday.Value == so.Tuesday.Value && this.SpecialOffer.Tuesday.Value)
                                     ||  (this.SpecialOffer.Wednesday.Value == so.Wednesday.Value && this.SpecialOffer.Wednesday.Value)
                                     ||  (this.SpecialOffer.Thursday.Value == so.Thursday.Value && this.SpecialOffer.Thursday.Value)
                                     ||  (this.SpecialOffer.Friday.Value == so.Friday.Value && this.SpecialOffer.Friday.Value);
                             }
                         }
                     }
                 }

                 return true;
             };
        }

        /// <summary>
        /// An empty station list on either side means all stations and always overlaps; otherwise
        /// at least one station link must be equal according to SpecialOfferStationsComparer.
        /// </summary>
        private Func<Data.Models.SpecialOffer, bool> StationsOverlapConditions()
        {
            return so =>
            {
                return so.StationsSpecialOffers.Count() == 0 || this.SpecialOffer.StationsSpecialOffers.Count() == 0 || so.StationsSpecialOffers.Where(sso => this.SpecialOffer.StationsSpecialOffers.Contains(sso, new SpecialOfferStationsComparer())).Count() > 0;
            };
        }

        /// <summary>
        /// For each matched offer, the material clashes if that offer lists it directly or through
        /// a group, lists it as a compound sub-material or through a group, lists its parent
        /// directly or through a group, or, for a segmented material, lists any of its compound
        /// sub-materials. The first clash reports that offer's name and type and returns false.
        /// </summary>
        private bool CheckMatOverlap(Guid matGuid, ObservableCollection<Data.Models.SpecialOffer> SOsMatched)
        {
            foreach (Data.Models.SpecialOffer so in SOsMatched)
            {
                // A material row compares the material GUID, and a group row expands the group with one
                // data-service call per group row, so the cost grows with the number of groups in
                // each matched offer.
                if (so.SpecialOfferGroups.Where(gr => (gr.ItemType == (int)Enum.ItemType.Material && gr.MatGUID == matGuid) || (gr.ItemType == (int)Enum.ItemType.Group && specialOffersDataService.GetGroupMats((Guid)gr.GroupGUID).Where(gm => gm.GUID == matGuid).Count() > 0)).FirstOrDefault() != null)
                {
                    ValvovoMessageBox.ErrOk(string.Format(Localizer.GetString("SOMaterialsOverlapErr"), so.Name, GetTypeName((int)so.Type)));

                    return false;
                }

                if (so.SpecialOfferGroups.Where(gr => (gr.ItemType == (int)Enum.ItemType.Compound && gr.SubMaterialGuid == matGuid) || (gr.ItemType == (int)Enum.ItemType.Group && specialOffersDataService.GetGroupMats((Guid)gr.GroupGUID).Where(gm => gm.GUID == matGuid).Count() > 0)).FirstOrDefault() != null)
                {
                    ValvovoMessageBox.ErrOk(string.Format(Localizer.GetString("SOMaterialsOverlapErr"), so.Name, GetTypeName((int)so.Type)));

                    return false;
                }

                // The material is fetched from the service again on each pass of the loop; the
                // parent check is skipped when mtParent is null or Guid.Empty.
                Material mt = specialOffersDataService.GetMaterial(matGuid);

                if (mt.mtParent != null && mt.mtParent != Guid.Empty)
                {
                    Guid parentGuid = (Guid)mt.mtParent;

                    if (so.SpecialOfferGroups.Where(gr => (gr.ItemType == (int)Enum.ItemType.Material && gr.MatGUID == parentGuid) || (gr.ItemType == (int)Enum.ItemType.Group && specialOffersDataService.GetGroupMats((Guid)gr.GroupGUID).Where(gm => gm.GUID == parentGuid).Count() > 0)).FirstOrDefault() != null)
                    {
                        ValvovoMessageBox.ErrOk(string.Format(Localizer.GetString("SOMaterialsOverlapErr"), so.Name, GetTypeName((int)so.Type)));

                        return false;
                    }
                }

                // For a material with segments, a sub-material entry (a compound row) in another offer
                // that belongs to this material also counts as a clash.
                if (mt.mtHasSegments != null)
                {
                    if ((bool)mt.mtHasSegments)
                    {
                        // Fetched only for segmented materials; a match on any of these
                        // sub-material GUIDs in another offer's compound rows counts as a clash.
                        ObservableCollection<GuidNameRecord> subItems = specialOffersDataService.GetCompoundSubMaterials(mt.mtGUID);

                        if (so.SpecialOfferGroups.Where(gr => gr.ItemType == (int)Enum.ItemType.Compound && subItems.Any(subItemModel => subItemModel.GUID == gr.SubMaterialGuid)).Count() > 0)
                        {
                            ValvovoMessageBox.ErrOk(string.Format(Localizer.GetString("SOMaterialsOverlapErr"), so.Name, GetTypeName((int)so.Type)));

                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private bool CheckSpecialOffersMaterialsOverlap(ObservableCollection<Data.Models.SpecialOffer> SOsMatched)
        {
            // Only material and compound rows are checked here; group rows are expanded by
            // CheckSpecialOffersGroupsOverlap.
            foreach (SpecialOfferGroup sog in this.SpecialOffer.SpecialOfferGroups.Where(gr => gr.ItemType == (int)Enum.ItemType.Material || gr.ItemType == (int)Enum.ItemType.Compound))
            {
                // Compound rows carry the GUID in SubMaterialGuid, and material rows carry it
                // in MatGUID. The matching field must have a value, or .Value throws.
                if (!CheckMatOverlap(sog.ItemType == (int)Enum.ItemType.Compound ? sog.SubMaterialGuid.Value : sog.MatGUID.Value, SOsMatched))
                    return false;
            }

            return true;
        }

        private bool CheckSpecialOffersGroupsOverlap(ObservableCollection<Data.Models.SpecialOffer> SOsMatched)
        {
            // Each group row is expanded into its materials so that every material can be
            // checked one by one. This catches an overlap even when the other offer names the
            // material directly.
            foreach (SpecialOfferGroup sog in this.SpecialOffer.SpecialOfferGroups.Where(gr => gr.ItemType == (int)Enum.ItemType.Group))
            {
                // GroupGUID is cast directly, so each group row must carry a group GUID.
                foreach (GuidNameRecord mat in specialOffersDataService.GetGroupMats((Guid)sog.GroupGUID))
                {
                    if (!CheckMatOverlap(mat.GUID, SOsMatched))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Offers defined only by material conditions are resolved through the service. Otherwise
        /// only offer-side rows count: direct materials plus the expanded offer-side groups, while
        /// given groups and compound rows are left out. A material listed directly and also through
        /// a group appears twice.
        /// </summary>
        private ObservableCollection<GuidNameRecord> GetSpecialOfferMats(Data.Models.SpecialOffer so)
        {
            if (so.SpecialOfferGroups.Count == 0 && so.SOMaterialConditions.Count > 0)
            {
                return specialOffersDataService.GetMatsByProperties(so.SOMaterialConditions);
            }

            ObservableCollection<GuidNameRecord> ret = so.SpecialOfferGroups.Where(sog => sog.ItemType == (int)Enum.ItemType.Material && sog.IsOfferGroup == true).Select(sog => new GuidNameRecord() { GUID = (Guid)sog.MatGUID }).ToObservableCollection<GuidNameRecord>();

            foreach (SpecialOfferGroup g in so.SpecialOfferGroups.Where(g => g.ItemType == (int)Enum.ItemType.Group && g.IsOfferGroup == true))
            {
                foreach (GuidNameRecord mat in specialOffersDataService.GetGroupMats((Guid)g.GroupGUID))
                {
                    ret.Add(mat);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns false when the two material sets share any material according to
        /// GuidNameRecordComparer, so true means no overlap.
        /// </summary>
        private bool CheckPropertiesOverlap(Data.Models.SpecialOffer soToCheck, ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            ObservableCollection<GuidNameRecord> mats = specialOffersDataService.GetMatsByProperties(properties);
            ObservableCollection<GuidNameRecord> soMats = GetSpecialOfferMats(soToCheck);

            if (mats.Where(mp => soMats.Contains(mp, new GuidNameRecordComparer())).Count() > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Returns at once when this offer and every matched offer use groups, because those cases
        /// were already handled by the material and group checks. With no matched offers the two
        /// counts are both zero, so a group-based offer returns true here.
        /// </summary>
        private bool CheckSOPropertiesOverlap(ObservableCollection<Data.Models.SpecialOffer> SOsMatched)
        {
            if (SOsMatched.Where(so => so.SpecialOfferGroups.Count > 0).Count() == SOsMatched.Count && this.SpecialOffer.SpecialOfferGroups.Count > 0)
                return true;

            // A condition-only offer must have each condition resolve to at least one material,
            // and its resolved materials must not meet those of any group-based matched offer.
            if (this.SpecialOffer.SpecialOfferGroups.Count() == 0 && this.SpecialOffer.SOMaterialConditions.Count > 0)
            {
                foreach (var p in this.SpecialOffer.SOMaterialConditions)
                {
                    if (specialOffersDataService.GetMatsByProperty(p).Count() == 0)
                    {
                        ValvovoMessageBox.ErrOk(string.Format(Localizer.GetString("SOPropertyNoMatsErr"), p.Value));
                        return false;
                    }
                }

                foreach (Data.Models.SpecialOffer so in SOsMatched.Where(so => so.SpecialOfferGroups.Count > 0))
                {
                    if (!CheckPropertiesOverlap(so, this.SpecialOffer.SOMaterialConditions))
                    {
                        ValvovoMessageBox.ErrOk(string.Format(Localizer.GetString("SOMaterialsOverlapErr"), so.Name, GetTypeName((int)so.Type)));
                        return false;
                    }
                }
            }

            // Condition-only matched offers are compared against this offer's materials from
            // GetSpecialOfferMats, which resolves this offer's own conditions when it is
            // condition-only, so two condition-only offers are compared material by material.
            foreach (Data.Models.SpecialOffer so in SOsMatched.Where(so => so.SpecialOfferGroups.Count == 0 && so.SOMaterialConditions.Count > 0))
            {
                if (!CheckPropertiesOverlap(this.SpecialOffer, so.SOMaterialConditions))
                {
                    ValvovoMessageBox.ErrOk(string.Format(Localizer.GetString("SOMaterialsOverlapErr"), so.Name, GetTypeName((int)so.Type)));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps a stored type number to the localized names used in the overlap messages; an
        /// unknown number gives an empty string.
        /// </summary>
        private string GetTypeName(int typeId)
        {
            switch (typeId)
            {
                case (int)Enum.SpecialOfferType.Discount:
                    return Localizer.GetString("Discount");

                case (int)Enum.SpecialOfferType.BOGO:
                    return Localizer.GetString("BOGO");

                case (int)Enum.SpecialOfferType.BOGSE:
                    return Localizer.GetString("BOGSE");

                case (int)Enum.SpecialOfferType.Bundle:
                    return Localizer.GetString("Bundle");

                case (int)Enum.SpecialOfferType.SXGD:
                    return Localizer.GetString("SXGD");

                case (int)Enum.SpecialOfferType.SGP:
                    return Localizer.GetString("SGP");

                case (int)Enum.SpecialOfferType.Slides:
                    return Localizer.GetString("Slides");
            }

            return "";
        }

        /// <summary>
        /// The order matters: the offer must be stored before the type switch reads it, and station
        /// names need StationsList from an earlier data-service message. After that, the groups are
        /// marked Updated and both explanations are rebuilt.
        /// </summary>
        private void OnSpecialOfferReceived(Data.Models.SpecialOffer obj)
        {
            this.SpecialOffer = obj;

            this.lvSOTypes_SelectionChanged(this.SpecialOffer.Type);
            this.FillSelectedStations(this.SpecialOffer);
            this.UpdateSpecialOfferGroupsState(this.SpecialOffer);
            SetOfferExplanation();
            SetTimeExplanation();
        }

        private void UpdateSpecialOfferGroupsState(Data.Models.SpecialOffer so)
        {
            // Marks every group that came with the offer as Updated; ToList iterates over a
            // snapshot of the collection.
            foreach (Data.Models.SpecialOfferGroup sog in so.SpecialOfferGroups.ToList())
            {
                sog.RecordState = Enum.RecordState.Updated;
            }
        }

        /// <summary>
        /// Always starts a new list. An offer that applies to all stations leaves it empty, and
        /// otherwise each linked station is named from StationsList; a station GUID not in that
        /// list makes FirstOrDefault return null and .Name throw.
        /// </summary>
        private void FillSelectedStations(Data.Models.SpecialOffer so)
        {
            this.SelectedStations = new List<object>();

            if (so.IsAppliedToAllStations == true) return;

            foreach (StationSpecialOffer sso in so.StationsSpecialOffers)
            {
                this.SelectedStations.Add(new GuidNameRecord() { GUID = (Guid)sso.StationGUID, Name = this.StationsList.Where(sl => sl.GUID == (Guid)sso.StationGUID).FirstOrDefault().Name });
            }
        }

        private void UpdateSpecialOfferStations(List<object> stations)
        {
            // An active offer that is being updated keeps its station links unchanged.
            if (this.specialOffer.RecordState == Enum.RecordState.Updated && this.specialOffer.State == (int)Enum.SpecialOfferState.Active) return;

            if (stations == null)
                stations = new List<object>();

            // No selection means all stations. For example, with links A and B and selection B and
            // C, C is added as NewRecord, A is deleted from the store and removed from the
            // collection, B is untouched, and the all-stations flag becomes false.
            this.SpecialOffer.IsAppliedToAllStations = stations.Count == 0;

            foreach (object rec in stations)
            {
                if (this.SpecialOffer.StationsSpecialOffers.Where(sso => sso.StationGUID.Value == ((GuidNameRecord)rec).GUID).FirstOrDefault() == null)
                    this.SpecialOffer.StationsSpecialOffers.Add(new StationSpecialOffer() { SpecialOfferGUID = this.SpecialOffer.GUID, StationGUID = ((GuidNameRecord)rec).GUID, RecordState = Enum.RecordState.NewRecord });
            }

            foreach (StationSpecialOffer sso in this.SpecialOffer.StationsSpecialOffers.ToList())
            {
                // A link is removed when its station is no longer selected, unless its GUID is
                // already in deletedStations. Links that were never saved are only dropped from
                // the collection, without a store call.
                if (stations.Where(s => ((GuidNameRecord)s).GUID == sso.StationGUID).Count() == 0
                    && this.deletedStations.Where(s => s == (Guid)sso.StationGUID).Count() == 0)
                {
                    if (sso.RecordState != Enum.RecordState.NewRecord)
                        specialOffersDataService.DeleteSpecialOfferStation(sso);

                    this.deletedStations.Add((Guid)sso.StationGUID);
                    this.SpecialOffer.StationsSpecialOffers.Remove(sso);
                }
            }
        }

        /// <summary>
        /// Fills a per-type template with the discount followed by a percent sign or the default
        /// currency; for example, a percentage discount of 10 gives 10%. Discount replaces a ###
        /// marker, while the other types use string.Format. For a type not listed, the previous
        /// explanation stays.
        /// </summary>
        private void SetOfferExplanation()
        {
            if (specialOffer == null) return;

            switch (specialOffer.Type)
            {
                case (int)Enum.SpecialOfferType.Discount:
                    OfferExplanation = Localizer.GetString("SODiscountExplanation").Replace("###", specialOffer.Discount.ToString()) + (specialOffer.IsDiscountPercentage.Value ? "%" : this.defCurr);
                    break;

                case (int)Enum.SpecialOfferType.Bundle:
                    OfferExplanation = string.Format(Localizer.GetString("SOBundleExplanation"), specialOffer.Discount.ToString() + (specialOffer.IsDiscountPercentage.Value ? "%" : this.defCurr));
                    break;

                case (int)Enum.SpecialOfferType.BOGO:
                    OfferExplanation = string.Format(Localizer.GetString("SOBOGOExplanation"), specialOffer.Discount.ToString() + (specialOffer.IsDiscountPercentage.Value ? "%" : this.defCurr), specialOffer.OfferQty.ToString(), specialOffer.GrantQty.ToString());
                    break;

                case (int)Enum.SpecialOfferType.BOGSE:
                    OfferExplanation = string.Format(Localizer.GetString("SOBOSEExplanation"), specialOffer.Discount.ToString() + (specialOffer.IsDiscountPercentage.Value ? "%" : this.defCurr), specialOffer.OfferQty.ToString(), specialOffer.GrantQty.ToString());
                    break;

                case (int)Enum.SpecialOfferType.SXGD:
                    // Uses the Fixed template only when the discount is fixed and applied on
                    // multiples; the spend threshold always has the currency appended.
                    OfferExplanation = string.Format(specialOffer.IsDiscountPercentage.Value == false && specialOffer.IsAppliedOnValueMultiplies.Value == true ? Localizer.GetString("SOSXGDExplanation_Fixed") : Localizer.GetString("SOSXGDExplanation_Percentage"), specialOffer.OfferSpentAmount.ToString() + this.defCurr, specialOffer.Discount.ToString() + (specialOffer.IsDiscountPercentage.Value ? "%" : this.defCurr));
                    break;

                case (int)Enum.SpecialOfferType.Slides:
                    // Slides show only a general percentage or fixed text, because their values
                    // differ from slide to slide.
                    OfferExplanation = specialOffer.IsDiscountPercentage.Value ? Localizer.GetString("SOSlidesExplanation_Percentage") : Localizer.GetString("SOSlidesExplanation_Fixed");
                    break;

                case (int)Enum.SpecialOfferType.SGP:
                    OfferExplanation = string.Format(Localizer.GetString("SOSGPExplanation"), specialOffer.OfferSpentAmount + this.defCurr, specialOffer.Discount.ToString() + (specialOffer.IsDiscountPercentage.Value ? "%" : this.defCurr), specialOffer.GrantQty.ToString());
                    break;

            }
        }

        /// <summary>
        /// Starts from an empty string and stays empty when neither range is on. Otherwise it fills
        /// three markers in the template: a time part, the days, and a date part.
        /// </summary>
        private void SetTimeExplanation()
        {
            TimeExplanation = "";

            if (!specialOffer.IsDateRange.Value && !specialOffer.IsTimeRange.Value)
                return;

            TimeExplanation = Localizer.GetString("SOTimeExplanation");

            // The marker includes its trailing space, so when there is no time part the space is
            // removed as well. The time part appears only for an unlinked time range with both
            // times set.
            TimeExplanation = TimeExplanation.Replace("### ",
                                                        (
                                                            specialOffer.StartTime != null && specialOffer.EndTime != null && !specialOffer.IsTimeLinkedToDate.Value && specialOffer.IsTimeRange.Value
                                                            ? Localizer.GetString("SOTimePart").Replace("#1", specialOffer.StartTime.Value.ToShortTimeString()).Replace("#2", specialOffer.EndTime.Value.ToShortTimeString())
                                                            : ""
                                                        )
                                                    );

            // With no day ticked, the all-week text is used; otherwise the selected day names are
            // joined with a space followed by the localized AND text.
            TimeExplanation = TimeExplanation.Replace("$$$",
                                                        (
                                                        specialOffer.Saturday.Value || specialOffer.Sunday.Value || specialOffer.Monday.Value || specialOffer.Tuesday.Value || specialOffer.Wednesday.Value || specialOffer.Thursday.Value || specialOffer.Friday.Value
                                                        ? (Localizer.GetString("SODaysPart") + " " + String.Join(" " + Localizer.GetString("AND"), GetSelectedDays()))
                                                        : Localizer.GetString("SOAllWeekDays")
                                                        )
                                                    );

            // The date part needs a date range and both dates. With linked times and both times
            // set, each end shows a time in a date; otherwise only the dates are shown.
            TimeExplanation = TimeExplanation.Replace("***",
                                                        (
                                                            specialOffer.StartDate != null && specialOffer.EndDate != null && specialOffer.IsDateRange.Value
                                                            ? string.Format(Localizer.GetString("SODatePart2"),
                                                                                    (
                                                                                        specialOffer.IsTimeLinkedToDate.Value && specialOffer.StartTime != null && specialOffer.EndTime != null
                                                                                        ? Localizer.GetString("FromTime") + specialOffer.StartTime.Value.ToShortTimeString() + Localizer.GetString("InDate") + specialOffer.StartDate.Value.ToShortDateString()
                                                                                        : Localizer.GetString("FromDate") + specialOffer.StartDate.Value.ToShortDateString()
                                                                                    ),
                                                                                    (
                                                                                        specialOffer.IsTimeLinkedToDate.Value && specialOffer.StartTime != null && specialOffer.EndTime != null
                                                                                        ? Localizer.GetString("ToTime") + specialOffer.EndTime.Value.ToShortTimeString() + Localizer.GetString("InDate") + specialOffer.EndDate.Value.ToShortDateString()
                                                                                        : Localizer.GetString("ToDate") + specialOffer.EndDate.Value.ToShortDateString()
                                                                                    )
                                                                            )
                                                            : ""
                                                        )
            );
        }

        /// <summary>
        /// The day names are returned in a fixed order from Saturday to Friday, and each flag is
        /// read with .Value.
        /// </summary>
        private List<string> GetSelectedDays()
        {
            List<string> days = new List<String>();

            if (this.specialOffer.Saturday.Value)
                days.Add(Localizer.GetString("Saturday"));

            if (this.specialOffer.Sunday.Value)
                days.Add(Localizer.GetString("Sunday"));

            if (this.specialOffer.Monday.Value)
                days.Add(Localizer.GetString("Monday"));

            if (this.specialOffer.Tuesday.Value)
                days.Add(Localizer.GetString("Tuesday"));

            if (this.specialOffer.Wednesday.Value)
                days.Add(Localizer.GetString("Wednsday"));

            if (this.specialOffer.Thursday.Value)
                days.Add(Localizer.GetString("Thursday"));

            if (this.specialOffer.Friday.Value)
                days.Add(Localizer.GetString("Friday"));

            return days;
        }
        #endregion


        #region Fields

        /// <summary>
        /// Set by the GUID constructor or by an ISpecialOffersDataService message; it stays null
        /// until then, and saving, station handling and every overlap check call it.
        /// </summary>
        private ISpecialOffersDataService specialOffersDataService;

        private ObservableCollection<YesNo> dateYesNoList;
        private ObservableCollection<YesNo> timeYesNoList;
        private ObservableCollection<SOTypeRecord> sOTypesList;
        private ObservableCollection<GuidNameRecord> stationsList;
        private List<object> selectedStations;

        /// <summary>
        /// The offer that nearly every method reads and writes; it is null until the GUID
        /// constructor or a SpecialOffer message sets it.
        /// </summary>
        private Data.Models.SpecialOffer specialOffer;
        private string offerExplanation, timeExplanation, offerNote, discTypeNote;

        private List<DiscountTypeRecord> discountTypesList;
        private string discountCaption, offerSpentAmountCaption, offerGroupCaption, groupCaption, givenGroupCaption, offerQtyCaption, grantQtyCaption;

        private Visibility givenGroupVisibility, offerGroupVisibility, bogoControlsVisibility, grantQtyVisibility, sXGDControlsVisibility, discountControlsVisibility, slidesControlsVisibility;

        private string discountValueStr;

        private string addSOSpecifyExQty;

        /// <summary>
        /// GUIDs of station links removed during this window's lifetime; UpdateSpecialOfferStations
        /// skips links whose station GUID is already listed here.
        /// </summary>
        private List<Guid> deletedStations;

        /// <summary>
        /// The currency text appended to fixed amounts and spend thresholds in OfferExplanation,
        /// taken from the data service each time one is received.
        /// </summary>
        private string defCurr;

        #endregion

    }
}
