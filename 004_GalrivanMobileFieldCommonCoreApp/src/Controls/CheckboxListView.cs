using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// A subclass of a listview which disables scrolling function in order to have a checkbox list that
    /// will overflow like a stack layout, but also be scrollable
    /// </summary>
    public class CheckboxListView : ListView
    {
        /// <summary>
        /// Set once so the height is padded only on the first allocation; without the flag each
        /// larger request would trigger a new allocation and grow the list again.
        /// </summary>
        private bool heightConfigured = false;
        public CheckboxListView()
        {
            SeparatorVisibility = SeparatorVisibility.None;
            RowHeight = 22;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (!heightConfigured)
            {
                // Pads the first allocated height by a tenth, so a first height of 200 requests
                // 220.
                HeightRequest = height * 1.1;
                heightConfigured = true;
            }
        }
    }
}
