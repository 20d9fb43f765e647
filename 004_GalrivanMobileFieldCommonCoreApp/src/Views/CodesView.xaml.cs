namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
    using System.Diagnostics.CodeAnalysis;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;

    /// <summary>
    /// Codes Content Page
    /// </summary>
    public partial class CodesView : TelemetryContentPage<CodesViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodesView"/> class.
        /// </summary>
        public CodesView()
        {
            // Loads the XAML, which binds each label to
            // CurrentModelManager.CurrentMeterSessionInfo.Meter and each Edit button to a view
            // model command.
            this.InitializeComponent();
        }
    }
}
