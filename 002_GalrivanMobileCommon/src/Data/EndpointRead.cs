using System;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
	/// <summary>
	/// Class that will contain all of the endpoint reads that get saved to the mobile app
	/// </summary>
	public class EndpointRead : AzureTableEntityBase
    {
        /// <summary>
		/// Initializes a new instance of the <see cref="Galrivan.Mobile.Common.Data.EndpointRead"/> class.
		/// </summary>
		public EndpointRead()
		{
        }
        

        /// <summary>
		/// Initializes a new instance of the <see cref="Galrivan.Mobile.Common.Data.EndpointRead"/> class.
		/// </summary>
		/// <param name="endpoint">The endpoint read to save to the database.</param>
		/// <param name="userName">The current user.</param>
		/// <param name="latitude">The current latitude of the GPS device.</param>
		/// <param name="longitude">The current longitude of the GPS device.</param>
		/// <param name="deviceID">Device ID read from handheld.</param>
		/// <param name="isActiveReader">If set to <c>true</c> is active reader.</param>
		public EndpointRead(ChoiceConnectEndpoint endpoint, string userName, double? latitude, double? longitude, string deviceID, bool isActiveReader = false)
		{
			// Fails early so that no row is built without an endpoint to take the ID and JSON
			// from.
			if (endpoint == null)
			{
			    throw new ArgumentNullException("endpoint");
            }
            EndpointId = endpoint.EndpointId;
			// The market type is stored as the enum member's name, not its number, so renaming a
			// member changes what is saved.
			MarketType = endpoint.MarketType.ToString();
			// The full endpoint read is kept as JSON. Only EndpointId and MarketType are pulled
			// out as indexed columns for lookups.
			EndpointReadJson = endpoint.ToJson();
			UserName = userName;
			Latitude = latitude;
			Longitude = longitude;
			IsActiveReader = isActiveReader;
			DateAddedUtcTicks = DateTime.UtcNow.Ticks; //Current time
			DeviceID = deviceID;
		}

		/// <summary>
		/// Gets or sets the endpoint identifier.
		/// </summary>
		/// <value>The endpoint identifier.</value>
		[Indexed(Unique = false)]
		public uint EndpointId { get; set; }

		/// <summary>
		/// Gets or sets the type of the market.
		/// </summary>
		/// <value>The type of the market.</value>
		[Indexed(Unique = false)]
		public string MarketType { get; set; }

		/// <summary>
		/// Gets or sets the endpoint read json.
		/// </summary>
		/// <value>The endpoint read json.</value>
		public string EndpointReadJson { get; set; }

		/// <summary>
		/// Gets or sets the name of the user.
		/// </summary>
		/// <value>The name of the user.</value>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the date read tick.
		/// </summary>
		/// <value>The date read tick.</value>
		public long DateAddedUtcTicks { get; set; }

		/// <summary>
		/// Gets or sets the lat where the meter was read.
		/// </summary>
		/// <value>The latitude dimension of a 2-dimensional coord.</value>
		public double? Latitude { get; set; }

		/// <summary>
		/// Gets or sets the long where the meter was read.
		/// </summary>
		/// <value>The longitude dimension of a 2-dimensional coord.</value>
		public double? Longitude { get; set; }

		/// <summary>
		/// DeviceID for the Device.Gets or sets the device identifier.
		/// </summary>
		/// <value>The device identifier.</value>
		public string DeviceID { get; set; }

		/// <summary>
		/// Used for active reader (UME), will always return false if regular read.
		/// </summary>
		/// <value>A read flag</value>
		public bool IsActiveReader { get; set; }
	}
}
