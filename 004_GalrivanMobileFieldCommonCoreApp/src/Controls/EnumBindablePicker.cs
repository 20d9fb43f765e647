using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Enum bindable picker
    /// <typeparam name="T">The type of the enum</typeparam>
    /// </summary>
    public class EnumBindablePicker<T> : Picker
        where T : struct
    {
        /// <summary>
        /// T must be an enum; Enum.GetValues throws for any other struct.
        /// </summary>
        public EnumBindablePicker() : base()
        {
            SelectedIndexChanged += OnSelectedIndexChanged;
            BindingContextChanged += EnumBindablePicker_BindingContextChanged;

            // Registered against this instance, so every RefreshViewEvent unfocuses the picker.
            Messenger.Default.Register<RefreshViewEvent>(this,
                new Action<RefreshViewEvent>((action) => { HideMe(action); }));

            Array list = Enum.GetValues(typeof(T));

            foreach (object value in list)
            {
                //don't add things that are hidden
                if (EnumHelper.IsHidden<T>(value))
                {
                    continue;
                }

                // Items hold descriptions rather than values, and hidden values are skipped, so an
                // item index does not match the enum's value order.
                Items.Add(EnumHelper.GetEnumDescription<T>(value));
            }
        }

        /// <summary>
        /// Gets the value of the selected item.
        /// </summary>
        public static BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem", typeof(T), typeof(EnumBindablePicker<T>), default(T),
                BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// Gets the list of options in the dropdown
        /// </summary>
        internal ICollection PickerList
        {
            get
            {
                return new List<string>(Items).ToArray();
            }
        }

        public T SelectedItem
        {
            get { return (T)GetValue(SelectedItemProperty); }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // An index of -1 or out of range resets SelectedItem to the enum's zero value.
            if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
            {
                SelectedItem = new T();
                return;
            }

            //Get the actual enum value and return that
            T tEnum = EnumHelper.GetEnumByDescription<T>(Items[SelectedIndex]);
            // Round-trips through the name to yield a clean T from the looked-up description.
            SelectedItem = (T)Enum.Parse(typeof(T), tEnum.ToString());
        }

        private void EnumBindablePicker_BindingContextChanged(object sender, EventArgs e)
        {
            // Old and new values are the same, so this reapplies the current selection to the
            // index after a new binding context.
            OnSelectedItemChanged(this, SelectedItem, SelectedItem);
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as EnumBindablePicker<T>;
            if (newvalue != null && picker != null)
            {
                // A value whose description is not listed, such as a hidden one, yields IndexOf -1
                // and clears the selection.
                picker.SelectedIndex = picker.Items.IndexOf(EnumHelper.GetEnumDescription<T>(newvalue));
            }
        }

        /// <summary>
        /// Forces stuff to close if someone else has received an event and needs the same behavior
        /// </summary>
        /// <param name="action"></param>
        private void HideMe(RefreshViewEvent action)
        {
            Unfocus();
        }
    }
}
