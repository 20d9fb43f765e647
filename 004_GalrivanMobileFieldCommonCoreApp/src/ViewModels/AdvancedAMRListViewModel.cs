/*
 * Lists the advanced AMR requests of the current meter session for a view. RefreshDataAsync
 * rebuilds the collection from the repository, ordered by sequence number and wrapped with the
 * session's meter category. Refresh then clears the selection and ends the loading state. The
 * loading state set by the first call lasts until the second one runs.
 */
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// The advanced AMR (two-way) requests of the current meter session, with their status.
    /// </summary>
    public class AdvancedAMRListViewModel : ViewModelBase
    {
        readonly IRepository m_Repository;
        readonly ICurrentModelManager m_CurrentModelManager;

        public AdvancedAMRListViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialogs,
            IRepository repository, ICurrentModelManager currentModelManager)
            : base(navigationService, telemetryManager, dialogs)
        {
            m_Repository = repository;
            m_CurrentModelManager = currentModelManager;
        }

        public ObservableCollection<MeterSessionAAMRHelper> AdvancedAMRs { get; } = new ObservableCollection<MeterSessionAAMRHelper>();

        MeterSessionAAMRHelper m_SelectedAAMR;
        public MeterSessionAAMRHelper SelectedAAMR { get => m_SelectedAAMR; set => Set(ref m_SelectedAAMR, value); }

        bool m_IsLoading;
        public bool IsLoading { get => m_IsLoading; set => Set(ref m_IsLoading, value); }

        /// <summary>
        /// Reads the current meter session's requests from the database.
        /// </summary>
        public Task RefreshDataAsync()
        {
            IsLoading = true;
            // The list is cleared first, so when there is no current meter session the view shows
            // an empty list.
            AdvancedAMRs.Clear();
            var meter = m_CurrentModelManager.CurrentMeterSessionInfo;
            if (meter != null)
            {
                foreach (var request in m_Repository.GetMeterSessionAdvancedAMRByMeterSessionId(meter.MeterSessionId).OrderBy(x => x.SequenceNumber))
                {
                    AdvancedAMRs.Add(new MeterSessionAAMRHelper(request, meter.MeterCategory));
                }
            }
            // All the work is done synchronously, and the returned task is already complete.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the list read by RefreshDataAsync.
        /// </summary>
        public void Refresh()
        {
            SelectedAAMR = null;
            IsLoading = false;
            // This is raised for the collection property itself, so bindings read the collection
            // again after the bulk rebuild.
            RaisePropertyChanged(nameof(AdvancedAMRs));
        }
    }
}
