using System.Windows;
using System.Windows.Controls;
using Valvovo.PosSmartDeviceSpecialOffers.ViewModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.View
{
    /// <summary>
    /// The offers list, which the host opens.
    /// </summary>
    public partial class SpecialOffersView : Window
    {
        private readonly SpecialOffersViewModel viewModel;

        public SpecialOffersView()
        {
            InitializeComponent();
            viewModel = new SpecialOffersViewModel();
            DataContext = viewModel;
        }

        private void Row_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            viewModel.dgSpecialOffers_MouseDoubleClickCommand.Execute(((DataGridRow)sender).Item);
        }

        /// <summary>
        /// A state picked by the user (not the one bound when the row is built) is handed to the view
        /// model with its row selected.
        /// </summary>
        private void States_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (e.RemovedItems.Count == 0 || comboBox.SelectedValue == null)
                return;
            dgSpecialOffers.SelectedItem = comboBox.DataContext;
            viewModel.lstStates_SelectionChangedCommand.Execute(comboBox.SelectedValue);
        }
    }
}
