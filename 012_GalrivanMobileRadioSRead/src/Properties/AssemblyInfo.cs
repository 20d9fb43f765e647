using System.Runtime.CompilerServices;

// The endpoint library decodes response packets with the internal parsing helpers, and the
// simulator builds the response packets through their internal constructors.
[assembly: InternalsVisibleTo("Galrivan.Mobile.Radio.Communication.SRead")]
[assembly: InternalsVisibleTo("Galrivan.Mobile.Radio.Communication.SRead.Simulator")]
