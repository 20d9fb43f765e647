/*
 * Declares permission checks for radio commands by endpoint type; LicenseService returns when a
 * command is permitted and throws otherwise.
 */
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Pnapi;

namespace Galrivan.Mobile.Radio.License
{
	public interface ILicenseService
	{
		void ValidateReadCommand(string endpointTypeName);
		void ValidateCommand(string commandName, EndpointType endpointType);
		void ValidateReadAnyCommand();
		void ValidateSingleTransactionCommand(PNAPI_TRANSOPT radioOptions, EndpointType endpointType);
	}
}
