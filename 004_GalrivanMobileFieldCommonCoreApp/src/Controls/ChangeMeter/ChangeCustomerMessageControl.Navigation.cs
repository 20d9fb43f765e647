/*
 * Lets navigation code that holds only an ISimpleNavigationControl reference read or replace the
 * data this control binds to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.ChangeMeter
{
    public partial class ChangeCustomerMessageControl : ContentView, ISimpleNavigationControl
    {
        #region ISimpleNavigationControl

        /// <summary>
        /// Gets the binding context of this control.
        /// </summary>
        /// <returns>Binding Context</returns>
        object ISimpleNavigationControl.BindingContext {
            // Implemented explicitly, so it is reached only through an ISimpleNavigationControl
            // reference and does not clash with the inherited BindingContext property.
            get {
                return base.BindingContext;
            }
            set {
                this.BindingContext = value;
            }
        }
        #endregion
    }
}
