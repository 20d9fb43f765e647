using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Common.Data
{
	/// <summary>
	/// Model class for Settings
	/// </summary>
	public class Setting<T>
	{
		/// <summary>
		/// Default construtor
		/// </summary>
		public Setting()
		{
		}

		/// <summary>
		/// Construtor that takes <c>Name</c> and <c>Value</c>
		/// </summary>
		/// <param name="name">Name of the Setting</param>
		/// <param name="value">Value of the Setting</param>
		public Setting(string name, T value)
		{
			Name = name;
			Value = value;
		}

		/// <summary>
		/// Setting Name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Setting Value (Generic)
		/// </summary>
		public T Value { get; set; }
	}
}
