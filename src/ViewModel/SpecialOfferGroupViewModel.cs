/*
 * Backs a WPF editor for the item rows and property conditions of one special offer, editing
 * either the offer-group rows or the given-group rows depending on a boolean flag. Its inputs
 * arrive through Messenger: the data service, the group rows, the saved conditions, the flag, the
 * offer state and the offer type. The group list and the conditions must arrive before the flag,
 * because the flag handler builds the filtered view over GroupsList_Temp and reads ConditionsList.
 * Edits go to cloned rows in GroupsList_Temp and to ConditionsList_Temp, leaving GroupsList and
 * ConditionsList untouched until Save. Save runs a chain of checks, copies the edits back into the
 * originals, sends both lists out, unregisters and closes the window.
 */
using Valvovo.Net.Data;
using Valvovo.Net.Interop;
using Valvovo.Net.Localization;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.PosSmartDeviceSpecialOffers.Extensions;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Valvovo.PosSmartDeviceSpecialOffers.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Valvovo.PosSmartDeviceSpecialOffers.ViewModel
{
    public class SpecialOfferGroupViewModel : SOBindable
    {
        #region fields

        /// <summary>
        /// Starts as a locally created service and is replaced if an ISpecialOffersDataService
        /// message arrives; every lookup and delete in the checks and save steps goes through it.
        /// </summary>
        private ISpecialOffersDataService specialOffersDataService;
        private ObservableCollection<SpecialOfferGroup> groupsList_Temp;//to clone from "groupsList" to keep it original groups
        /// <summary>
        /// Rows as received by message; only UpdateGroupsList changes them, so cancelling leaves
        /// the sender's rows as they were.
        /// </summary>
        private ObservableCollection<SpecialOfferGroup> groupsList;

        /// <summary>
        /// Default view over GroupsList_Temp, filtered to the rows whose IsOfferGroup equals
        /// isOfferGroup; it is rebuilt whenever GroupsList_Temp is replaced.
        /// </summary>
        private ICollectionView specialOfferGroupView;
        /// <summary>
        /// Maps each material property name used in conditions to its localized display text; it is
        /// the source of the rows in ConditionsList_Temp.
        /// </summary>
        private Dictionary<string, string> propertiesDictionary;
        /// <summary>
        /// One editable condition row per entry of propertiesDictionary, filled from ConditionsList
        /// by UpdateConditionsList_Temp and written back by UpdateConditionsList.
        /// </summary>
        private ObservableCollection<SpecialOfferMaterialConditions> conditionsList_Temp;
        /// <summary>
        /// Saved conditions as received by message, holding rows of both kinds told apart by
        /// IsOfferGroup.
        /// </summary>
        private ObservableCollection<SpecialOfferMaterialConditions> conditionsList;
        /// <summary>
        /// Chooses which kind of row this view edits: both kinds share GroupsList_Temp and
        /// ConditionsList, and most checks and filters compare each row's IsOfferGroup with this
        /// value.
        /// </summary>
        private bool isOfferGroup;
        private SpecialOfferState state;
        /// <summary>
        /// True only for Bundle offers once a type message arrives; until then it stays true as set
        /// in the constructor.
        /// </summary>
        private bool qtyVisiblity;
        private Enum.SpecialOfferType soType;
        private string mainTitle;
        private string offerGroupNote;
        #endregion fields
        #region properties

        public ISpecialOffersDataService SpecialOffersDataService
        {
            get
            {
                return specialOffersDataService;
            }
            set { Set(ref specialOffersDataService, value); }
        }

        public ICommand LoadedCommand { get; set; }
        public ICommand AddNewCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        public ICommand XCloseCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        public ObservableCollection<SpecialOfferGroup> GroupsList_Temp
        {
            get { return groupsList_Temp; }
            set { Set(ref groupsList_Temp, value); }
        }

        public ObservableCollection<SpecialOfferGroup> GroupsList
        {
            get { return groupsList; }
            set { Set(ref groupsList, value); }
        }

        public ICollectionView SpecialOfferGroupView
        {
            get { return specialOfferGroupView; }
            set { Set(ref specialOfferGroupView, value); }
        }

        public List<IDNameRecord> ItemTypesList { get; set; }

        public List<IDNameRecord> UnitTypesList { get; set; }

        public List<IDNameRecord> PriceTypesList { get; set; }

        public List<IDNameRecord> OperatorsList { get; set; }

        public ObservableCollection<SpecialOfferMaterialConditions> ConditionsList_Temp
        {
            get { return conditionsList_Temp; }
            set { Set(ref conditionsList_Temp, value); }
        }

        public ObservableCollection<SpecialOfferMaterialConditions> ConditionsList
        {
            get { return conditionsList; }
            set { Set(ref conditionsList, value); }
        }


        public SpecialOfferState State
        {
            get { return state; }
            set { Set(ref state, value); }
        }


        public bool QtyVisiblity
        {
            get { return qtyVisiblity; }
            set { Set(ref qtyVisiblity, value); }
        }

        public Enum.SpecialOfferType SOType
        {
            get { return soType; }
            set { Set(ref soType, value); }
        }

        public string MainTitle
        {
            get { return mainTitle; }
            set { Set(ref mainTitle, value); }
        }

        public string OfferGroupNote
        {
            get { return offerGroupNote; }
            set { Set(ref offerGroupNote, value); }
        }
        #endregion properties
        /// <summary>
        /// Registration must happen here, before any message is sent, and LoadPropertiesDictionary
        /// must run before LoadConditions_Temp, which enumerates the dictionary and would hit a
        /// null field otherwise. Every bool message sent through Messenger reaches
        /// OnIsOfferGroupFlagReceived.
        /// </summary>
        public SpecialOfferGroupViewModel()
        {
            specialOffersDataService = new SpecialOffersDataService();
            Messenger.Default.Register<ISpecialOffersDataService>(this, OnDataServiceReceived);
            Messenger.Default.Register<List<SpecialOfferGroup>>(this, OnSpecialOfferGroupListReceived);
            Messenger.Default.Register<List<SpecialOfferMaterialConditions>>(this, OnConditionsReceived);
            Messenger.Default.Register<bool>(this, OnIsOfferGroupFlagReceived);
            Messenger.Default.Register<SpecialOfferState>(this, OnSpecialOfferStateReceived);
            Messenger.Default.Register<Enum.SpecialOfferType>(this, OnSpecialOfferTypeReceived);
            QtyVisiblity = true;
            LoadCommands();
            LoadUnitTypes();
            LoadItemTypes();
            LoadPriceTypes();
            LoadPropertiesDictionary();
            LoadOperators();
            LoadConditions_Temp();
        }

        /// <summary>
        /// Shows the quantity column only for Bundle offers, matching CheckQty, which only demands
        /// a quantity for Bundle; the note's format placeholder is filled with an empty string.
        /// </summary>
        private void OnSpecialOfferTypeReceived(Enum.SpecialOfferType obj)
        {
            SOType = obj;
            QtyVisiblity = obj == Enum.SpecialOfferType.Bundle;
            OfferGroupNote = string.Format(Localizer.GetString("SOOfferGroupNote"), "");
        }

        private void OnSpecialOfferStateReceived(SpecialOfferState obj)
        {
            State = obj;
        }

        /// <summary>
        /// Builds one condition row per property, numbered from 1 in enumeration order, so the
        /// eight properties give rows numbered 1 to 8, each with no value yet.
        /// </summary>
        private void LoadConditions_Temp()
        {
            conditionsList_Temp = new ObservableCollection<SpecialOfferMaterialConditions>();
            var index = 0;
            foreach (var key in propertiesDictionary)
            {
                ++index;
                conditionsList_Temp.Add(new SpecialOfferMaterialConditions { Number = index, Name = key.Key, DisplayName = key.Value });
            }
        }

        /// <summary>
        /// Operator ids are the strings AND and OR, unlike the other lookup lists, whose ids are
        /// enum values cast to int.
        /// </summary>
        private void LoadOperators()
        {
            OperatorsList = new List<IDNameRecord>{
                new IDNameRecord{Id="AND",Name= Localizer.GetString("AND")},
                new IDNameRecord{Id="OR",Name= Localizer.GetString("OR")},
            };
        }

        /// <summary>
        /// Adding the same key twice would throw, so each property name may appear only once here.
        /// </summary>
        private void LoadPropertiesDictionary()
        {
            propertiesDictionary = new Dictionary<string, string>();
            propertiesDictionary.Add("Dim", Localizer.GetString("Dim"));
            propertiesDictionary.Add("Origin", Localizer.GetString("Origin"));
            propertiesDictionary.Add("Pos", Localizer.GetString("Pos"));
            propertiesDictionary.Add("Company", Localizer.GetString("Company"));
            propertiesDictionary.Add("Color", Localizer.GetString("Color"));
            propertiesDictionary.Add("Provenance", Localizer.GetString("Provenance"));
            propertiesDictionary.Add("Quality", Localizer.GetString("Quality"));
            propertiesDictionary.Add("Model", Localizer.GetString("Model"));
        }

        /// <summary>
        /// Rebuilds the view over GroupsList_Temp with a filter for the chosen kind, then merges
        /// the saved conditions of that kind into the editable rows. GroupsList_Temp and
        /// ConditionsList must already be set: Where on a null ConditionsList throws.
        /// </summary>
        private void OnIsOfferGroupFlagReceived(bool obj)
        {
            isOfferGroup = obj;
            // The filter captures the field, not its current value, so it always compares against
            // whatever isOfferGroup holds when the view refreshes.
            SpecialOfferGroupView = CollectionViewSource.GetDefaultView(GroupsList_Temp);
            SpecialOfferGroupView.Filter = sog => ((SpecialOfferGroup)sog)?.IsOfferGroup == isOfferGroup;
            UpdateConditionsList_Temp();
            MainTitle = isOfferGroup ? Localizer.GetString("SOOfferGroupTitle") : Localizer.GetString("SOGivenGroups");
        }

        private void OnDataServiceReceived(ISpecialOffersDataService obj)
        {

            SpecialOffersDataService = obj;
        }
        /// <summary>
        /// Ids are the MaterialPrice values cast to int, so a row's PriceType can be bound to these
        /// entries; AnyPrice is offered as a choice of its own.
        /// </summary>
        private void LoadPriceTypes()
        {
            PriceTypesList = new List<IDNameRecord>{
               new IDNameRecord{ Id=(int)MaterialPrice.AnyPrice, Name = Localizer.GetString("AnyPrice") },
               new IDNameRecord{ Id=(int)MaterialPrice.Whole,Name =Localizer.GetString("WholePrice") },
               new IDNameRecord{ Id=(int)MaterialPrice.Half,Name=Localizer.GetString("HalfPrice") },
               new IDNameRecord{ Id=(int)MaterialPrice.Vendor,Name=Localizer.GetString("VendorPrice") },
               new IDNameRecord{ Id=(int)MaterialPrice.Export,Name =Localizer.GetString("ExportPrice") },
               new IDNameRecord{ Id=(int)MaterialPrice.Retail,Name =Localizer.GetString("RetailPrice") },
               new IDNameRecord{ Id=(int)MaterialPrice.EndUser,Name =Localizer.GetString("EndUserPrice") },
          };
        }


        /// <summary>
        /// Ids are the MaterialUnit values cast to int; AnyUnit and DefaultUnit sit alongside the
        /// three numbered units.
        /// </summary>
        private void LoadUnitTypes()
        {
            UnitTypesList = new List<IDNameRecord>
            {
                new IDNameRecord{ Id=(int)MaterialUnit.AnyUnit ,Name = Localizer.GetString("AnyUnit") },
                new IDNameRecord{ Id=(int)MaterialUnit.Unit1,Name= Localizer.GetString("Unit1") },
                new IDNameRecord{ Id=(int)MaterialUnit.Unit2,Name= Localizer.GetString("Unit2") },
                new IDNameRecord{ Id=(int)MaterialUnit.Unit3,Name= Localizer.GetString("Unit3") },
                new IDNameRecord{ Id=(int)MaterialUnit.DefaultUnit,Name= Localizer.GetString("DefUnit") }
            };
        }

        /// <summary>
        /// Only these three item types pass CheckEmptyItemType; every other check branches on which
        /// of them a row holds.
        /// </summary>
        private void LoadItemTypes()
        {
            ItemTypesList = new List<IDNameRecord>
            {
                new IDNameRecord{ Id=(int)ItemType.Group,Name = Localizer.GetString("ItemTypeGroup") },
                new IDNameRecord{ Id=(int)ItemType.Material,Name= Localizer.GetString("ItemTypeMat") },
                new IDNameRecord{ Id=(int)ItemType.Compound,Name= Localizer.GetString("ItemTypeCompound")}
            };
        }

        /// <summary>
        /// Wires each command to its action and CanExecute test; only Save has a real condition,
        /// the rest always allow execution.
        /// </summary>
        private void LoadCommands()
        {
            LoadedCommand = new CustomCommand(Loaded, obj => true);
            AddNewCommand = new CustomCommand(AddNewGroup, CanAddNewGroup);
            DeleteCommand = new CustomCommand(DeleteSpecialOfferGroup, CanDeleteSpecialOfferGroup);
            SaveCommand = new CustomCommand(SaveSpecialOfferGroup, CanSaveSpecialOfferGroup);
            CloseCommand = new CustomCommand(CloseSpecialOfferGroup, CanCloseSpecialOfferGroup);
            XCloseCommand = new CustomCommand(XClose, CanXClose);
        }

        private bool CanXClose(object obj)
        {
            return true;
        }

        /// <summary>
        /// Closes without the unsaved-changes prompt that CloseSpecialOfferGroup shows, discarding
        /// edits to the cloned rows.
        /// </summary>
        private void XClose(object obj)
        {
            UnregisterMesseges();
            CloseView(obj);
        }

        /// <summary>
        /// Raises a change notification for the whole collection property whenever rows are added
        /// or removed, so bindings on GroupsList_Temp are told about row count changes.
        /// </summary>
        private void GroupsList_Temp_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("GroupsList_Temp");
        }

        /// <summary>
        /// Calls AcceptChanges once the view is loaded; CloseSpecialOfferGroup later consults
        /// IsChanged before closing.
        /// </summary>
        private void Loaded(object obj)
        {
            AcceptChanges();
        }

        private bool CanDeleteSpecialOfferGroup(object obj)
        {
            return true;
        }

        /// <summary>
        /// Removes the row, then swaps in a fresh cloned collection. Because the collection
        /// instance changes, the CollectionChanged handler, the default view and its filter all
        /// have to be set up again on the new instance, or the grid would keep showing the old one.
        /// </summary>
        private void DeleteSpecialOfferGroup(object obj)
        {
            GroupsList_Temp.Remove((SpecialOfferGroup)obj);
            GroupsList_Temp = GetClonedGroupsCollections(GroupsList_Temp.ToList());
            GroupsList_Temp.CollectionChanged += GroupsList_Temp_CollectionChanged;
            SpecialOfferGroupView = CollectionViewSource.GetDefaultView(GroupsList_Temp);
            SpecialOfferGroupView.Filter = sog => ((SpecialOfferGroup)sog)?.IsOfferGroup == isOfferGroup;
        }

        private bool CanAddNewGroup(object obj)
        {
            return true;
        }

        /// <summary>
        /// Numbers the new row one past the highest Number among all rows of both kinds: numbers 1,
        /// 2 and 5 give 6, and a null maximum starts numbering at 1. The row takes the kind
        /// currently being edited.
        /// </summary>
        private void AddNewGroup(object obj)
        {
            GroupsList_Temp.Add(new SpecialOfferGroup { Number = (GroupsList_Temp.Max(sog => sog.Number) == null ? 0 : GroupsList_Temp.Max(sog => sog.Number)) + 1, IsOfferGroup = isOfferGroup });
        }

        private bool CanCloseSpecialOfferGroup(object obj)
        {
            return true;
        }

        /// <summary>
        /// When IsChanged is set, the user must confirm cancelling; declining keeps the window open
        /// and the messenger registrations in place.
        /// </summary>
        private void CloseSpecialOfferGroup(object obj)
        {
            if (IsChanged && !ValvovoMessageBox.CheckCancel())
            {
                return;
            }
            UnregisterMesseges();
            CloseView(obj);
        }

        /// <summary>
        /// Mirrors each registration in the constructor, so a closed view stops receiving messages;
        /// every path that closes the window calls this first.
        /// </summary>
        private void UnregisterMesseges()
        {
            Messenger.Default.Unregister<ISpecialOffersDataService>(this, OnDataServiceReceived);
            Messenger.Default.Unregister<List<SpecialOfferGroup>>(this, OnSpecialOfferGroupListReceived);
            Messenger.Default.Unregister<List<SpecialOfferMaterialConditions>>(this, OnConditionsReceived);
            Messenger.Default.Unregister<bool>(this, OnIsOfferGroupFlagReceived);
            Messenger.Default.Unregister<SpecialOfferState>(this, OnSpecialOfferStateReceived);
            Messenger.Default.Unregister<Enum.SpecialOfferType>(this, OnSpecialOfferTypeReceived);
        }

        /// <summary>
        /// Only a Window passed as the command parameter is closed; any other parameter leaves the
        /// view open.
        /// </summary>
        private void CloseView(object obj)
        {
            if (obj is System.Windows.Window)
            {
                ((System.Windows.Window)(obj)).Close();
            }
        }

        /// <summary>
        /// Save is enabled only when at least one row of the current kind exists in
        /// GroupsList_Temp.
        /// </summary>
        private bool CanSaveSpecialOfferGroup(object obj)
        {
            return GroupsList_Temp != null && GroupsList_Temp.Where(g => g.IsOfferGroup == isOfferGroup).Count() > 0;
        }

        /// <summary>
        /// The originals are only touched after every check passes; groups are merged and sent
        /// before conditions, then the view unregisters and closes.
        /// </summary>
        private void SaveSpecialOfferGroup(object obj)
        {
            if (!CheckContents())
            {
                return;
            }
            UpdateGroupsList();
            Messenger.Default.Send(GroupsList);
            UpdateConditionsList();
            Messenger.Default.Send(ConditionsList);
            UnregisterMesseges();
            CloseView(obj);
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure. The empty-field checks get
        /// their message here; the duplicate, relation and property checks show their own messages,
        /// so they return false with no further message.
        /// </summary>
        private bool CheckContents()
        {
            if (!CheckEmptyItemType())
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptyItemTypeErr"));
                return false;
            }
            if (!CheckEmptyMatGuid())
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptyMatGuidErr"));
                return false;
            }
            if (!CheckEmptySubMatGuid())
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptySubMatGuidErr"));
                return false;
            }

            if (!CheckEmptyGroupGuid())
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptyGroupGuidErr"));
                return false;
            }

            if (!CheckQty())
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptyQtyErr"));
                return false;
            }

            if (!CheckEmptyUnit())
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptyUnitErr"));
                return false;
            }

            if (!CheckEmptyPrice())
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOEmptyPriceErr"));
                return false;
            }

            if (!CheckDuplicatedGroups())
            {
                return false;
            }
            if (!CheckDuplicatedMaterials())
            {
                return false;
            }
            if (!CheckMatRelatedToGroup())
            {
                return false;
            }
            if (!CheckGroupRelatedToGroup())
            {
                return false;
            }
            if (!CheckPropertiesCompatibility())
            {
                return false;
            }
            if (!CheckBundle())
            {
                ValvovoMessageBox.ErrOk(Localizer.GetString("SOBundleErr"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails if any row of the current kind has an item type other than Group, Material or
        /// Compound, which covers a row added by AddNewGroup before its type is chosen.
        /// </summary>
        private bool CheckEmptyItemType()
        {
            return GroupsList_Temp.Where(gl => gl.IsOfferGroup == isOfferGroup &&
               (gl.ItemType != (int)ItemType.Group && gl.ItemType != (int)ItemType.Material && gl.ItemType != (int)ItemType.Compound)).Count() == 0;
        }

        /// <summary>
        /// A Material row of the current kind must name its material; Compound and Group rows are
        /// covered by the next checks.
        /// </summary>
        private bool CheckEmptyMatGuid()
        {
            return GroupsList_Temp.Where(gl => gl.IsOfferGroup == isOfferGroup &&
              gl.ItemType == (int)ItemType.Material && gl.MatGUID == null).Count() == 0;
        }

        /// <summary>
        /// A Compound row needs a sub-material that is neither null nor Guid.Empty.
        /// </summary>
        private bool CheckEmptySubMatGuid()
        {
            return GroupsList_Temp.Where(gl => gl.IsOfferGroup == isOfferGroup &&
           gl.ItemType == (int)ItemType.Compound && (gl.SubMaterialGuid == null || gl.SubMaterialGuid == Guid.Empty)).Count() == 0;
        }

        private bool CheckEmptyGroupGuid()
        {
            return GroupsList_Temp.Where(gl => gl.IsOfferGroup == isOfferGroup &&
            gl.ItemType == (int)ItemType.Group && gl.GroupGUID == null).Count() == 0;
        }

        /// <summary>
        /// Only Bundle offers need quantities; there each row of the current kind must have a Qty
        /// of at least 1, so null or 0 fails and 1 passes.
        /// </summary>
        private bool CheckQty()
        {
            if (SOType != Enum.SpecialOfferType.Bundle)
            {
                return true;
            }
            return GroupsList_Temp.Where(gl => gl.IsOfferGroup == isOfferGroup &&
              (gl.Qty == null || gl.Qty < 1)).Count() == 0;
        }

        private bool CheckEmptyUnit()
        {
            return GroupsList_Temp.Where(gl => gl.IsOfferGroup == isOfferGroup &&
             gl.UnitType == null).Count() == 0;
        }

        private bool CheckEmptyPrice()
        {
            return GroupsList_Temp.Where(gl => gl.IsOfferGroup == isOfferGroup &&
            gl.PriceType == null).Count() == 0;
        }

        /// <summary>
        /// For a Bundle, passes when no condition of the current kind has a value, or when at least
        /// one row of the current kind exists.
        /// </summary>
        private bool CheckBundle()
        {
            if (SOType != Enum.SpecialOfferType.Bundle)
                return true;
            return ConditionsList_Temp.Where(cl => cl.Value != null && cl.IsOfferGroup == isOfferGroup).Count() <= 0 ||
                    GroupsList_Temp.Where(gl => gl.IsOfferGroup == isOfferGroup).Count() > 0;
        }


        /// <summary>
        /// Runs the material check before the group check and stops if materials fail, so group
        /// messages only appear once all materials are compatible.
        /// </summary>
        private bool CheckPropertiesCompatibility()
        {
            if (!CheckPropertiesCompatibilityWithMaterials())
            {
                return false;
            }
            if (!CheckPropertiesCompatibilityWithGroups())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses only conditions of the current kind that have a value and passes at once when there
        /// are none. Every incompatible group row produces its own message, so all failures are
        /// reported before returning false.
        /// </summary>
        private bool CheckPropertiesCompatibilityWithGroups()
        {
            var conditions = ConditionsList_Temp.Where(cl => cl.Value != null && cl.IsOfferGroup == isOfferGroup).ToObservableCollection();
            if (conditions.Count() == 0)
                return true;
            var errCount = 0;
            ObservableCollection<GuidNameRecord> groups = null;
            foreach (var sog in GroupsList_Temp.Where(gl => gl.ItemType == (int)ItemType.Group && gl.IsOfferGroup == isOfferGroup))
            {
                if (!CheckGroupProperties(sog.GroupGUID.Value, conditions))
                {
                    // Group names are fetched at most once per call, and only when a message needs
                    // one.
                    if (groups == null)
                    {
                        groups = SpecialOffersDataService.GetGroups();
                    }
                    // Fills ### with the group's name and *** with the localized word for an offer
                    // or a discount, depending on the kind being edited.
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOGroupPropCompatibiltyErr").Replace("###", groups.Where(g => g.GUID == (sog.GroupGUID)).FirstOrDefault().Name).Replace("***", isOfferGroup ? Localizer.GetString("TheOffer") : Localizer.GetString("TheDiscount")));
                    errCount++;
                }
            }
            return errCount == 0;
        }

        /// <summary>
        /// Same pattern as the group check, applied to Material and Compound rows through their
        /// MatGUID; material names are fetched lazily, once per call.
        /// </summary>
        private bool CheckPropertiesCompatibilityWithMaterials()
        {
            var conditions = ConditionsList_Temp.Where(cl => cl.Value != null && cl.IsOfferGroup == isOfferGroup).ToObservableCollection();
            if (conditions.Count() == 0)
                return true;
            var errCount = 0;
            ObservableCollection<GuidNameRecord> materials = null;
            foreach (var sog in GroupsList_Temp.Where(gl => (gl.ItemType == (int)ItemType.Material || gl.ItemType == (int)ItemType.Compound) && gl.IsOfferGroup == isOfferGroup))
            {
                if (!CheckMatProperties(sog.MatGUID.Value, conditions))
                {
                    if (materials == null)
                    {
                        materials = SpecialOffersDataService.GetMaterials();
                    }
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOMatPropCompatibiltyErr").Replace("###", materials.Where(m => m.GUID == (sog.MatGUID)).FirstOrDefault().Name).Replace("***", isOfferGroup ? Localizer.GetString("TheOffer") : Localizer.GetString("TheDiscount")));
                    errCount++;
                }
            }
            return errCount == 0;
        }

        /// <summary>
        /// Delegates to the data service, which decides whether the material satisfies the given
        /// conditions.
        /// </summary>
        private bool CheckMatProperties(Guid matGuid, ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            return SpecialOffersDataService.CheckMatProperties(matGuid, properties);
        }

        /// <summary>
        /// Delegates to the data service, which decides whether the group satisfies the given
        /// conditions.
        /// </summary>
        private bool CheckGroupProperties(Guid groupGuid, ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            return SpecialOffersDataService.CheckGroupProperties(groupGuid, properties);
        }

        /// <summary>
        /// Scans Group rows of both kinds: a group listed twice within one kind gives the duplicate
        /// message, and a group listed in both kinds gives the cross message. With group G in two
        /// offer rows, the first test counts 2 and fails.
        /// </summary>
        private bool CheckDuplicatedGroups()
        {
            foreach (var sog in groupsList_Temp.Where(gl => gl.ItemType == (int)ItemType.Group))
            {
                if (groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Group && (g.GroupGUID == sog.GroupGUID) && (g.IsOfferGroup == sog.IsOfferGroup)).Count() > 1)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOGDuplicatedGroupsErr"));
                    return false;
                }
                if (groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Group && (g.GroupGUID == sog.GroupGUID) && (g.IsOfferGroup != sog.IsOfferGroup)).Count() > 0)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOGDuplicatedCrossGroupsErr"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks Material rows for repeats within and across kinds, then Compound rows for
        /// repeated sub-materials, and also compares parents with their sub-materials in both
        /// directions, so a segmented material and one of its segments cannot both be listed.
        /// </summary>
        private bool CheckDuplicatedMaterials()
        {
            //check materials
            foreach (var sog in groupsList_Temp.Where(gl => gl.ItemType == (int)ItemType.Material))
            {
                if (groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Material && (g.MatGUID == sog.MatGUID) && (g.IsOfferGroup == sog.IsOfferGroup)).Count() > 1)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOSuplicatedMaterialsErr"));
                    return false;
                }
                if (groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Material && (g.MatGUID == sog.MatGUID) && (g.IsOfferGroup != sog.IsOfferGroup)).Count() > 0)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOSuplicatedCrossMaterialsErr"));
                    return false;
                }
                var material = specialOffersDataService.GetMaterial(sog.MatGUID.Value);
                // Only a material with segments can have sub-materials listed as Compound rows, so
                // the sub-material lookup is skipped for the rest.
                if (material.mtHasSegments != null && material.mtHasSegments.Value)
                {
                    // Any Compound row whose sub-material belongs to this material fails: same
                    // kind gives the duplicate message, the other kind the cross message.
                    var subItems = specialOffersDataService.GetCompoundSubMaterials(material.mtGUID);

                    //check direct material
                    if (groupsList_Temp.Where(gr => gr.ItemType == (int)ItemType.Compound && (gr.IsOfferGroup == sog.IsOfferGroup)
                        && subItems.Any(subItemModel => (subItemModel.GUID == (gr.SubMaterialGuid))))
                        .Count() > 0)
                    {
                        ValvovoMessageBox.ErrOk(Localizer.GetString("SOSuplicatedMaterialsErr"));
                        return false;
                    }

                    //check cross materials
                    if (groupsList_Temp.Where(gr => gr.ItemType == (int)ItemType.Compound && (gr.IsOfferGroup != sog.IsOfferGroup) && subItems.Any(subItemModel => (subItemModel.GUID == (gr.SubMaterialGuid))))
                        .Count() > 0)
                    {
                        ValvovoMessageBox.ErrOk(Localizer.GetString("SOSuplicatedCrossMaterialsErr"));
                        return false;
                    }
                }
            }
            //check submaterials
            foreach (var sog in groupsList_Temp.Where(gl => gl.ItemType == (int)ItemType.Compound))
            {
                // Two Compound rows naming the same sub-material fail, within one kind or across
                // kinds.
                if (groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Compound && (g.SubMaterialGuid == sog.SubMaterialGuid) && (g.IsOfferGroup == sog.IsOfferGroup)).Count() > 1)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOSuplicatedMaterialsErr"));
                    return false;
                }
                if (groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Compound && (g.SubMaterialGuid == sog.SubMaterialGuid) && (g.IsOfferGroup != sog.IsOfferGroup)).Count() > 0)
                {
                    ValvovoMessageBox.ErrOk(Localizer.GetString("SOSuplicatedCrossMaterialsErr"));
                    return false;
                }
                //check direct submaterial
                var material = specialOffersDataService.GetMaterial(sog.SubMaterialGuid.Value);
                // When the sub-material has a parent, Material rows naming that parent are
                // compared: within the same kind the test needs more than one such row, while any
                // such row in the other kind fails.
                if (material.mtParent != null && material.mtParent.Value != Guid.Empty)
                {
                    var parentGuid = material.mtParent.Value;

                    if (groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Material && (g.MatGUID == parentGuid) && (g.IsOfferGroup == sog.IsOfferGroup)).Count() > 1)
                    {
                        ValvovoMessageBox.ErrOk(Localizer.GetString("SOSuplicatedMaterialsErr"));
                        return false;
                    }
                    //check cross submaterial
                    if (groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Material && (g.MatGUID == parentGuid) && (g.IsOfferGroup != sog.IsOfferGroup)).Count() > 0)
                    {
                        ValvovoMessageBox.ErrOk(Localizer.GetString("SOSuplicatedCrossMaterialsErr"));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For each Group row, asks the service for that group's related groups and fails if any
        /// other listed group is among them, with a separate message when the two rows are of
        /// different kinds. Rows naming the same group are skipped here; CheckDuplicatedGroups
        /// handles those.
        /// </summary>
        private bool CheckGroupRelatedToGroup()
        {
            ObservableCollection<GuidNameRecord> parents;
            foreach (var sog in groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Group))
            {
                //check parents
                parents = specialOffersDataService.GetGroupParentsChilds(sog.GroupGUID.Value);
                //check related groups
                foreach (var gr in groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Group && g.GroupGUID != sog.GroupGUID))
                {
                    if (parents.Where(gcp => gcp.GUID == gr.GroupGUID && (gr.IsOfferGroup == sog.IsOfferGroup)).Count() > 0)
                    {
                        ValvovoMessageBox.ErrOk(Localizer.GetString("SOGroupRelatedToGroupErr"));
                        return false;
                    }
                    if (parents.Where(gcp => gcp.GUID == gr.GroupGUID && (gr.IsOfferGroup != sog.IsOfferGroup)).Count() > 0)
                    {
                        ValvovoMessageBox.ErrOk(Localizer.GetString("SOGroupRelatedToCrossGroupErr"));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For each Group row, fetches the materials belonging to that group and fails if any
        /// Material or Compound row names one of them, so a material cannot be listed beside a
        /// group that already contains it.
        /// </summary>
        private bool CheckMatRelatedToGroup()
        {
            ObservableCollection<GuidNameRecord> groupMats;
            foreach (var gr in groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Group))
            {
                //check groupMats
                groupMats = SpecialOffersDataService.GetGroupMats(gr.GroupGUID.Value);
                //check related materials
                foreach (var mt in groupsList_Temp.Where(g => g.ItemType == (int)ItemType.Material || g.ItemType == (int)ItemType.Compound))
                {
                    if (groupMats.Where(gm => gm.GUID == mt.MatGUID.Value && gr.IsOfferGroup == mt.IsOfferGroup).Count() > 0)
                    {
                        ValvovoMessageBox.ErrOk(Localizer.GetString("SOMatRelatedToGroupErr"));
                        return false;
                    }
                    if (groupMats.Where(gm => gm.GUID == mt.MatGUID.Value && gr.IsOfferGroup != mt.IsOfferGroup).Count() > 0)
                    {
                        ValvovoMessageBox.ErrOk(Localizer.GetString("SOMatRelatedToCrossGroupErr"));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Merges the edited clones back into GroupsList by GUID. The first pass iterates a copy
        /// because rows are removed from GroupsList inside the loop, which would break enumeration
        /// of the collection itself.
        /// </summary>
        private void UpdateGroupsList()
        {
            foreach (var sog in GroupsList.ToList())
            {
                var tempGroup = GroupsList_Temp.Where(temp => temp.GUID == (sog.GUID)).FirstOrDefault();
                // A row missing from GroupsList_Temp was deleted in the editor; only rows already
                // stored go through the service delete, and new rows are simply dropped.
                if (tempGroup == null)
                {
                    if (sog.RecordState != RecordState.NewRecord)
                    {
                        SpecialOffersDataService.DeleteSpecialOfferGroup(sog);
                    }
                    GroupsList.Remove(sog);
                    continue;
                }
                // Copies only the editable fields; Number and IsOfferGroup stay as they were on
                // the original row.
                sog.ItemType = tempGroup.ItemType;
                sog.GroupGUID = tempGroup.GroupGUID;
                sog.MatGUID = tempGroup.MatGUID;
                sog.UnitType = tempGroup.UnitType;
                sog.PriceType = tempGroup.PriceType;
                sog.Qty = tempGroup.Qty;
                sog.SubMaterialGuid = tempGroup.SubMaterialGuid;
            }

            // Rows added in the editor have GUIDs not yet in GroupsList; they are added as clones
            // so the sent list shares no instances with the editing copy.
            foreach (var sog_temp in GroupsList_Temp)
            {
                if (GroupsList.Where(g => g.GUID == (sog_temp.GUID)).Count() == 0)
                {
                    var group = (SpecialOfferGroup)sog_temp.Clone();
                    GroupsList.Add(group);
                }
            }
        }

        /// <summary>
        /// Merges the editable conditions of the current kind into ConditionsList by GUID. A row
        /// with a value and no match is added, a matched row with a value is updated, a matched row
        /// without a value is removed, and an unmatched row without a value is ignored.
        /// </summary>
        private void UpdateConditionsList()
        {
            foreach (var somc in ConditionsList_Temp)
            {
                var conditionTemp = ConditionsList.Where(c => c.GUID == somc.GUID && c.IsOfferGroup == isOfferGroup).FirstOrDefault();
                if (conditionTemp == null && somc.Value != null)//to add
                {
                    // The kind is stamped on the temp row before copying so the added condition
                    // carries the kind being edited.
                    somc.IsOfferGroup = isOfferGroup;
                    conditionTemp = new SpecialOfferMaterialConditions(somc);
                    ConditionsList.Add(conditionTemp);
                }
                else if (conditionTemp != null && somc.Value != null)//to update 
                {
                    conditionTemp.Operator = somc.Operator;
                    conditionTemp.Value = somc.Value;
                }
                else if (conditionTemp != null && somc.Value == null)//to delete
                {
                    // Only conditions already stored need a service delete; new ones just leave
                    // the list.
                    if (conditionTemp.RecordState != RecordState.NewRecord)
                    {
                        SpecialOffersDataService.DeleteSOCondition(conditionTemp);
                    }
                    ConditionsList.Remove(conditionTemp);
                }
            }
        }

        /// <summary>
        /// Keeps the received rows as the originals and edits clones, so nothing reaches the
        /// sender's objects until UpdateGroupsList runs.
        /// </summary>
        private void OnSpecialOfferGroupListReceived(List<SpecialOfferGroup> obj)
        {
            GroupsList = obj.ToObservableCollection();
            GroupsList_Temp = GetClonedGroupsCollections(obj);
            GroupsList_Temp.CollectionChanged += GroupsList_Temp_CollectionChanged;
        }

        /// <summary>
        /// Clones each row so the returned collection shares no row instances with the input list.
        /// </summary>
        private ObservableCollection<SpecialOfferGroup> GetClonedGroupsCollections(List<SpecialOfferGroup> obj)
        {
            ObservableCollection<SpecialOfferGroup> result = new ObservableCollection<SpecialOfferGroup>();
            foreach (var sog in obj)
            {
                result.Add((SpecialOfferGroup)sog.Clone());
            }
            return result;
        }

        private void OnConditionsReceived(List<SpecialOfferMaterialConditions> obj)
        {
            ConditionsList = obj.ToObservableCollection();
        }

        /// <summary>
        /// Marks every editable condition with the current kind and, where a saved condition of
        /// that kind has the same Name, takes its GUID, operator and value. Taking the GUID is what
        /// lets UpdateConditionsList match these rows to the saved ones by GUID later.
        /// </summary>
        private void UpdateConditionsList_Temp()
        {
            foreach (var somc in ConditionsList_Temp)
            {
                somc.IsOfferGroup = isOfferGroup;
                var conditionTemp = ConditionsList.Where(c => c.Name == somc.Name && c.IsOfferGroup == isOfferGroup).FirstOrDefault();
                if (conditionTemp != null)
                {
                    somc.GUID = conditionTemp.GUID;
                    somc.Operator = conditionTemp.Operator;
                    somc.Value = conditionTemp.Value;
                }
            }
        }
    }
}
