using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// The meters of the active routes that have no location (MissingPinsView): each can be
    /// navigated to by its address in the phone's map, or made the current meter.
    /// </summary>
    public class MissingPinsViewModel : ViewModelBase
    {
        private readonly ICurrentModelManager m_CurrentModelManager;
        private bool m_HasMeterResults;

        public MissingPinsViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog,
                                    ICurrentModelManager currentModelManager)
            : base(navigationService, telemetryManager, dialog)
        {
            m_CurrentModelManager = currentModelManager;
            MeterPinList = new ObservableCollection<MeterPinModel>();
            Title = "Meters Without Location";
        }

        public string Title { get; }

        /// <summary>
        /// How many pages Make Current goes back.
        /// </summary>
        public int TimesToNavigateBack { get; set; }

        public ObservableCollection<MeterPinModel> MeterPinList { get; }

        public bool HasMeterResults { get => m_HasMeterResults; private set => Set(ref m_HasMeterResults, value); }

        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            IsLoading = true;
            MeterPinList.Clear();
            foreach (var info in m_CurrentModelManager.AllMeterSessionInfoProxyList.Where(info => !info.Meter.HasGPS()).ToList())
            {
                MeterPinList.Add(MeterMapViewModel.NewPin(info, m_CurrentModelManager, m_NavigationService));
            }
            HasMeterResults = MeterPinList.Count > 0;
            IsLoading = false;
        }
    }
}
