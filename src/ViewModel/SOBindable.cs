using System.Runtime.CompilerServices;
using Valvovo.Net.Component;

namespace Valvovo.PosSmartDeviceSpecialOffers.ViewModel
{
    /// <summary>
    /// Base of the dialog view models: property change notification, plus IsChanged, which turns true
    /// once any property changes after AcceptChanges, or when the window sets it for a value the user
    /// wrote into the models (they raise no change of their own).
    /// </summary>
    public abstract class SOBindable : Bindable
    {
        protected SOBindable()
        {
            this.PropertyChanged += (sender, e) => this.IsChanged = true;
        }

        public bool IsChanged { get; set; }

        public void AcceptChanges()
        {
            this.IsChanged = false;
        }

        protected new void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            base.Set(ref field, value, propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
