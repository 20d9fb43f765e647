namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Event Log Codes.  AIM 200 spec. Appendix A Section 5.2</summary>
	public enum EventLog
	{
		/// <summary>Meter has been programmed</summary>
		Programmed = 0,
		/// <summary>Cut-cable tamper</summary>
		CutCable = 1,
		/// <summary>Bad digit tamper</summary>
		BadDigit = 2,
		/// <summary>Leak occurred</summary>
		Leak = 3,
		/// <summary>Reverse flow occurred</summary>
		ReverseFlow = 4,
		/// <summary>Low battery tamper</summary>
		LowBattery = 5,
		/// <summary>Critical Error</summary>
		CriticalError = 6,
		/// <summary>Red flag/Right Sizing started</summary>
		RightsizingStarted = 7,
		/// <summary>Leak Sensor Not Communicating event. AIM spec. Appendix A Section 5.2 Sleep Case (Leak Sensor)</summary>
		LSNotCommunicating = 8,
		/// <summary>Flash Error</summary>
		FlashError = 9,
		/// <summary>Meter Quit Mode Exit</summary>
		MeterQuitModeExit = 10,
		/// <summary>PGM_SET_MODE</summary>
		PgmSetMode = 11,
		/// <summary>PGM_AUDIT_MODE</summary>
		PgmAuditMode = 12,
		/// <summary>PGM_NETWORK_CHANNEL_CONFIGURATION</summary>
		PgmNetworkChannelConfiguration = 13,
		/// <summary>PGM_RESET_TAMPERS</summary>
		PgmResetTampers = 14,
		/// <summary>PGM_SECURE_UNLOCK</summary>
		PgmSecureUnlock = 15,
		/// <summary>PGM_SET_BATTERY_PARAMETERS</summary>
		PgmSetBatteryParameters = 16,
		/// <summary>PGM_NETWORK_DISCOVERY_BITS</summary>
		PgmNetworkDiscoveryBits = 17,
		/// <summary>PGM_METER_SIZING_PARAMETERS</summary>
		PgmMeterSizingParameters = 18,
		/// <summary>PGM_ENDPOINT_PARAMETERS</summary>
		PgmEndpointParameters = 19,
		/// <summary>PGM_DIAGNOSTIC_PARAMETERS</summary>
		PgmDiagnosticParameters = 20,
		/// <summary>PGM_SYSTEM_CONFIGURATION_PARAMETERS</summary>
		PgmSystemConfigurationParameters = 21,
		/// <summary>PGM_NETWORK_CONFIGURATION_PARAMETERS</summary>
		PgmNetworkConfigurationParameters = 22,
		/// <summary>PGM_PERIPHERAL_DEVICE</summary>
		PgmPeripheralDevice = 23,
		/// <summary>PGM_KEYS_UPDATE</summary>
		PgmKeyUpdate = 24,
		/// <summary>PGM_OPEN_SESSION</summary>
		PgmOpenSession = 25,
		/// <summary>PGM_SET_UTC_DATETIME</summary>
		PgmSetUtcDateTime = 26,
		/// <summary>PGM_GENERIC_PARAMETER</summary>
		PgmGenericParameter = 27,
		/// <summary>PGM_GEO_ENDPOINT_CONFIGURATION</summary>
		PgmGeoEndpointConfiguration = 28,
		/// <summary>PGM_GEO_RELAY_CONFIGURATION</summary>
		PgmGeoRelayConfiguration = 29,
		/// <summary>GEO_RELAY_REQUEST</summary>
		GeoRelayRequest = 30,
		/// <summary>Intelli-Mer valve manual operation event so can not do remote connect and disconnect</summary>
		ValveOperation = 31,
		/// <summary>Valve device not communicating (Big Blue Boxes)</summary>
		ValveDeviceNotCommunicating = 32,
		/// <summary>No events yet are in the meter</summary>
		NoEvent = 63
	}
}
