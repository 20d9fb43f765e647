// Stand-in for Xamarin.Forms.Maps' Pin and PinType: a labelled point on a map.
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A pin's address, label, position and type are held as bindable properties, read and written
    /// through GetValue and SetValue; a pin whose type is not set reads Generic.
    /// </summary>
    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public class Pin : Element
    {
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Generic);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public static readonly BindableProperty AddressProperty =
            BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), default(string));

        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public PinType Type
        {
            get { return (PinType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        /// <summary>
        /// Raised when the pin is tapped.
        /// </summary>
        public event EventHandler Clicked;

        /// <summary>
        /// The renderer's report of a tap on the pin's marker.
        /// </summary>
        public void SendMarkerClick()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
