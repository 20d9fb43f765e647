namespace Galrivan.Mobile.Radio.License
{
    public static class LicenseController
	{
		/// <summary>
		/// Stays null until first use; whichever of GetLicenseService or InitTest runs first
		/// decides which service every later call gets.
		/// </summary>
		private static BasicContainer LicenseContainer { get; set; } = null;

		/// <summary>
		/// Gets license service
		/// </summary>
		/// <returns></returns>
		public static ILicenseService GetLicenseService()
		{
			if (LicenseContainer == null)
			{
				LicenseContainer = new BasicContainer();
				// The creator runs on every Get, so each call builds a new LicenseService and
				// reloads and re-verifies the license file.
				LicenseContainer.Register<ILicenseService>((g) => new LicenseService());
			}

			return LicenseContainer.Get<ILicenseService>();
		}

		/// <summary>
		/// GetLicenseService is not currently injectable so this is a way for developers to fake out the licensing for
		/// unit tests if we want to provide unit tests for our own source. For customers, they are required to update the XML
		/// file in any case, so they would have to get a new return file - which would happen AFTER unit testing anyway.
		/// </summary>
		public static void InitTest(ILicenseService fakeservice)
		{
			// A fake only takes effect if it is installed before the first GetLicenseService call;
			// after that this call does nothing.
			if (LicenseContainer != null) { return; }
			LicenseContainer = new BasicContainer();
			LicenseContainer.Register<ILicenseService>((g) => fakeservice);
		}
	}
}
