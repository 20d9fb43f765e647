using System.Resources;
using Galrivan.Mobile.Field.Common.CoreApplication.Converters;
using Xamarin.Forms;
using Xunit;

namespace Galrivan.Tests
{
    public class AppShellTests
    {
        /// <summary>
        /// The resources as the app looks them up by name (TranslateExtension, and the advanced AMR
        /// status stamp "Enum_PassFailErrorCode_" + the command status code).
        /// </summary>
        private static readonly ResourceManager AppResources =
            new ResourceManager("Galrivan.Mobile.Field.Common.CoreApplication.Properties.Resources", typeof(StatusToColorConverter).Assembly);

        [Theory]
        [InlineData("Enum_PassFailErrorCode_Success", true)]
        [InlineData("Enum_PassFailErrorCode_ValveSetFor40PercentFlow", true)]
        [InlineData("Enum_PassFailErrorCode_NoEventsAvailable", true)]
        [InlineData("Enum_AdvancedAMRCommandIdType_NoResponse", false)]
        public void AdvancedAmrStatusStampIsBlueOnlyForTheSuccessfulOutcomes(string statusKey, bool successful)
        {
            var statusStamp = AppResources.GetString(statusKey);
            Assert.False(string.IsNullOrEmpty(statusStamp));

            var colour = new StatusToColorConverter().Convert(statusStamp, typeof(Color), null, null);

            Assert.Equal(successful ? Color.DeepSkyBlue : Color.Red, colour);
        }
    }
}
