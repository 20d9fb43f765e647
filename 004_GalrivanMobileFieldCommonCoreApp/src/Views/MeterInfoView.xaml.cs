/*
 * Code-behind for a page bound to MeterInfoViewModel that filters typing in three entry fields.
 * Each TextChanged handler asks the view model whether the new text is valid and, if not, puts the
 * previous text back, so a rejected keystroke never stays in the field.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class MeterInfoView : Controls.GalrivanContentPage<MeterInfoViewModel>
    {
        public MeterInfoView()
        {
            InitializeComponent();
           
        }
        /// <summary>
        /// Leaves valid sequence-number edits as typed and reverts edits that ValidSeqNum rejects.
        /// </summary>
        public void TextChangedSeqNum_Command(object sender, TextChangedEventArgs e)
        {
            if (!ViewModel.ValidSeqNum(e.NewTextValue))
            {
                NotificationHelper.Stop();
                // The cast assumes this handler is attached only to Entry controls; any other
                // sender throws InvalidCastException.
                Entry entry = (Entry)sender;
                // The handler is detached while OldTextValue is written, so the revert does not
                // raise TextChanged back into this handler. It is reattached so later edits are
                // still checked.
                entry.TextChanged -= TextChangedSeqNum_Command;
                entry.Text = e.OldTextValue;
                entry.TextChanged += TextChangedSeqNum_Command;
            }
        }
        /// <summary>
        /// Same revert pattern, using ValidDials.
        /// </summary>
        public void TextChangedDials_Command(object sender, TextChangedEventArgs e)
        {
            if (!ViewModel.ValidDials(e.NewTextValue))
            {
                NotificationHelper.Stop();
                Entry entry = (Entry)sender;
                entry.TextChanged -= TextChangedDials_Command;
                entry.Text = e.OldTextValue;
                entry.TextChanged += TextChangedDials_Command;
            }
        }
        /// <summary>
        /// Same revert pattern, using ValidDecimals.
        /// </summary>
        public void TextChangedDecimals_Command(object sender, TextChangedEventArgs e)
        {
            if (!ViewModel.ValidDecimals(e.NewTextValue))
            {
                NotificationHelper.Stop();
                Entry entry = (Entry)sender;
                entry.TextChanged -= TextChangedDecimals_Command;
                entry.Text = e.OldTextValue;
                entry.TextChanged += TextChangedDecimals_Command;
            }
        }
    }
}
