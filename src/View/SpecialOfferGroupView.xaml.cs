using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.ViewModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.View
{
    /// <summary>
    /// The offer or given groups of an offer. The opener sends the rows, conditions, data service, kind,
    /// state and type right after new.
    /// </summary>
    public partial class SpecialOfferGroupView : Window
    {
        private readonly SpecialOfferGroupViewModel viewModel;
        private bool isCloseHandled;

        public SpecialOfferGroupView()
        {
            viewModel = new SpecialOfferGroupViewModel();
            Groups = viewModel.SpecialOffersDataService.GetGroups();
            Materials = viewModel.SpecialOffersDataService.GetMaterials();
            InitializeComponent();
            DataContext = viewModel;
        }

        /// <summary>
        /// The choices of the group and material columns.
        /// </summary>
        public ObservableCollection<GuidNameRecord> Groups { get; private set; }

        public ObservableCollection<GuidNameRecord> Materials { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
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

        /// <summary>
        /// The rows and conditions raise no change of their own: each value the user writes into them counts as a change.
        /// </summary>
        private void Window_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            viewModel.IsChanged = true;
        }

        /// <summary>
        /// A pick of a row's type or item changes other values of the row: the rebuilt rows show what it holds.
        /// Only the user's pick (list open or focused) does so, not the selection a rebuilt row starts with.
        /// </summary>
        private void Row_Changed(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (!comboBox.IsDropDownOpen && !comboBox.IsKeyboardFocusWithin)
                return;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                dgGroups.CommitEdit(DataGridEditingUnit.Row, true);
                viewModel.SpecialOfferGroupView.Refresh();
            }));
        }
    }
}
