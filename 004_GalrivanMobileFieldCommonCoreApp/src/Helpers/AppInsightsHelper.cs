using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// App insights helper.
    /// </summary>
    public static class AppInsightsHelper
    {
        /// <summary>
        /// Initializes the <see cref="T:Galrivan.Mobile.Field.Common.CoreApplication.Helpers.AppInsightsHelper"/> class.
        /// </summary>
        static AppInsightsHelper()
        {
            CustomProperties = new Dictionary<string, string>();            
        }

        /// <summary>
        /// Adds the property.
        /// </summary>
        /// <param name="property">Property.</param>
        /// <param name="value">Value.</param>
        public static void AddProperty(string property, string value, bool allowUpdate = false)
        {
            // Without allowUpdate, the first value stored for a key is kept and later ones are
            // ignored.
            if (!CustomProperties.ContainsKey(property))
            {
                CustomProperties.Add(property, value);
            }
            else if (allowUpdate)
            {
                CustomProperties[property] = value;
            }
        }

        /// <summary>
        /// Gets the custom properties.
        /// </summary>
        /// <value>The custom properties.</value>
        public static Dictionary<string,string> CustomProperties { get; private set; }

        /// <summary>
        /// Customs the properties with added property.
        /// </summary>
        /// <returns>The properties with added property.</returns>
        /// <param name="property">Property.</param>
        /// <param name="value">Value.</param>
        public static Dictionary<string, string> CustomPropertiesWithAddedProperty( string property, string value)
        {
            // Copies the shared properties and leaves them unchanged; if the key already exists,
            // Add throws ArgumentException.
            var customProperties = new Dictionary<string, string>(CustomProperties)
            {
                { property, value }
            };

            return customProperties;
        }
    }
}
