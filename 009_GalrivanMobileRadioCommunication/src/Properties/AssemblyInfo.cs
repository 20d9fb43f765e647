using System.Runtime.CompilerServices;

// The simulator builds endpoints and two-way responses through the internal builders.
[assembly: InternalsVisibleTo("Galrivan.Mobile.Radio.Communication.SRead.Simulator")]
