/*
 * Marks a session as new service or spot read, None (0) otherwise.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
	public enum NewServiceType
	{
        None = 0,
        NewService = 1,
        SpotRead = 2
	}
}
