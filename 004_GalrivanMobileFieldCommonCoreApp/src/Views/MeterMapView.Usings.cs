using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Field.Common.CoreApplication.Constants;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Data.Entities;
using Galrivan.Mobile.Field.Common.CoreApplication.Data.Models;
using Galrivan.Mobile.Field.Common.CoreApplication.Data.Providers;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Resources;
using Galrivan.Mobile.Field.Common.CoreApplication.Services;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.Workflow;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.Workflow.Catalog;
using Galrivan.Mobile.Logging;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.Messages;
using Galrivan.Mobile.Radio.Communication.Messages.Disco2;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.State;
using Galrivan.Mobile.Field.Common.CoreApplication.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlFilePath("Views/MeterMapView.xaml")]
    public partial class MeterMapView : GalrivanContentPage<MapViewModel>
    {
    }
}
