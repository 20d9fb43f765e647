/*
 * Pairs an item with a checked state for a check-box list; Checked raises PropertyChanged through
 * ObservableObject only when the value changes, while TextColor is a plain property with no
 * notification.
 */
namespace Galrivan.Mobile.Common.Data
{
    using System;
    using System.Drawing;
    using GalaSoft.MvvmLight;

    public class CheckBoxItemWrapper<T> : ObservableObject
    {
        public CheckBoxItemWrapper(T item, bool isChecked)
        {
            this.Item = item;
            this.Checked = isChecked;
        }

        public string Description
        {
            get
            {
                // Exact, case-sensitive match, so only "Telemetry" is shown as "Other"; a null
                // reference-type Item throws here.
                if (Item.ToString().Equals("Telemetry"))
                {
                    return "Other";
                }
                else
                {
                    return Item.ToString();
                }
            }
        }

        public T Item
        {
            get; private set;
        }

        private bool m_Checked;
        public bool Checked
        {
            get { return m_Checked; }
            set
            {
                Set(() => this.Checked, ref m_Checked, value);
            }
        }

        public Color TextColor { get; set; }
    }
}
