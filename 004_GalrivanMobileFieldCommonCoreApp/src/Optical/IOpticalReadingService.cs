/*
 * Declares optical meter operations: probing and filling a meter, reading it into an
 * OpticalReadingReturnType, resetting demand, and writing a formatted reading into an HHF file at
 * a field position and file offset.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Optical;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Optical
{
    public interface IOpticalReadingService
    {
        Task ProbeAndFillMeter();
        Task<OpticalReadingReturnType> ReadOpticalMeter();
        void WriteReadingIntoHHFFile(string formatedReading, string meterNumber, int channelNumber, int hhfFieldPosition, long hhfFileOffset);

        Task OpticalResetDemand();
    }
}
