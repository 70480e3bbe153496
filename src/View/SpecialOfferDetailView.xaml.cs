using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.ViewModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.View
{
    /// <summary>
    /// A new or opened offer. The opener sends the data service and the offer right after new.
    /// </summary>
    public partial class SpecialOfferDetailView : Window
    {
        private readonly SpecialOfferDetailViewModel viewModel;
        private bool isSyncingStations;
        private bool isCloseHandled;

        public SpecialOfferDetailView()
        {
            viewModel = new SpecialOfferDetailViewModel();
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            InitializeComponent();
            DataContext = viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SelectStations();
            viewModel.LoadedCommand.Execute(this);
        }

        /// <summary>
        /// The title bar's close runs XCloseCommand, which closes the window itself once the close under way is let go.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (isCloseHandled)
                return;
            isCloseHandled = true;
            e.Cancel = true;
            Dispatcher.BeginInvoke(new Action(() => viewModel.XCloseCommand.Execute(this)));
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedStations" && IsLoaded)
                SelectStations();
        }

        /// <summary>
        /// Shows the view model's SelectedStations as the list's selection.
        /// </summary>
        private void SelectStations()
        {
            isSyncingStations = true;
            lstStations.SelectedItems.Clear();
            if (viewModel.SelectedStations != null && viewModel.StationsList != null)
            {
                foreach (GuidNameRecord station in viewModel.StationsList.Where(s => viewModel.SelectedStations.Cast<GuidNameRecord>().Any(sel => sel.GUID == s.GUID)))
                    lstStations.SelectedItems.Add(station);
            }
            isSyncingStations = false;
        }

        private void Stations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSyncingStations)
                viewModel.SelectedStations = lstStations.SelectedItems.Cast<object>().ToList();
        }

        private void lvSOTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lvSOTypes.SelectedValue != null && viewModel.SpecialOffer != null)
                viewModel.lvSOTypes_SelectionChangedCommand.Execute(lvSOTypes.SelectedValue);
        }

        private void DiscountType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbDiscountType.SelectedValue != null)
                viewModel.DiscountType_SelectedItemChangedCommand.Execute(cmbDiscountType.SelectedValue);
        }

        /// <summary>
        /// The models raise no change of their own: each value the user writes into them counts as a change.
        /// </summary>
        private void Window_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            viewModel.IsChanged = true;
        }

        private void Discount_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            viewModel.Discount_TextChangedCommand.Execute(null);
        }

        /// <summary>
        /// A typed time lands on today's date; the other time is moved there too, so the two compare on one date.
        /// </summary>
        private void Time_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            var offer = viewModel.SpecialOffer;
            offer.StartTime = offer.StartTime.HasValue ? DateTime.Today.Add(offer.StartTime.Value.TimeOfDay) : offer.StartTime;
            offer.EndTime = offer.EndTime.HasValue ? DateTime.Today.Add(offer.EndTime.Value.TimeOfDay) : offer.EndTime;
            DateTimeRange_Changed(sender, e);
        }

        private void DateTimeRange_Changed(object sender, RoutedEventArgs e)
        {
            if (viewModel.SpecialOffer != null)
                viewModel.DateTimeRangeChangedCommand.Execute(null);
        }
    }
}
