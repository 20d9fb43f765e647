using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Edits the customer of the current meter session; building it starts the break and sets the
    /// shared workflow to Break, so the view model should only be built when a break starts.
    /// </summary>
    public class BreakViewModel : EditableViewModelBase<Customer>
    {
        /// <summary>
        /// Maximum number of characters kept in the break comment.
        /// </summary>
        private const int DEFAULT_COMMENT_LENGTH = 40;
        private ICurrentModelManager m_CurrentModelManager;

        public ICommand SaveCommand { get; }

        public bool SaveCanExecute { get; set; } = true;

        public BreakViewModel(IMobileNavigationService navigationService, ICurrentModelManager currentModelManager, ITelemetryManager telemetryManager,
                          IDialogs dialog, IRepository repository, IRadioHelper radioHelper) :
            base(navigationService, currentModelManager, telemetryManager, repository, dialog, currentModelManager.CurrentMeterSessionInfo.Customer, radioHelper)
        {
            m_CurrentModelManager = currentModelManager;
            m_CurrentModelManager.CurrentWorkFlow = WorkFlowType.BreakWorkFlow;
            m_CurrentModelManager.StartBreak();
            SaveCommand = new RelayCommand(async () => await Save());
        }

        /// <summary>
        /// Gets and sets the comment for this session.
        /// </summary>
        public string Comment
        {
            get { return m_CurrentModelManager.Comment; }
            set
            {
                if(!string.IsNullOrEmpty(value))
                {
                    // A longer value is cut to the first 40 characters and passed back through
                    // this setter, so the stored comment never exceeds the limit. A 45-character
                    // entry stores its first 40.
                    if (value.Length > DEFAULT_COMMENT_LENGTH)
                    {
                        // Runs before the truncated value is applied, on every over-length entry.
                        CoreApplication.Helpers.NotificationHelper.Stop();
                        Comment = value.Substring(0, DEFAULT_COMMENT_LENGTH);
                    }
                    else
                    {
                        m_CurrentModelManager.Comment = value;
                    }
                }
                else
                {
                    m_CurrentModelManager.Comment = value;
                }

                // Raised after every assignment, including the recursive one, so the view rereads
                // the stored, possibly shortened text.
                RaisePropertyChanged("Comment");
            }
        }

        public string StartTime
        {
            get
            {
                // Reads the clock on each get, so it shows the time of the binding read rather
                // than a stored start time.
                return System.DateTime.Now.ToString("hh:mm tt");
            }
        } 

        /// <summary>
        /// Gets the image source for the save command.
        /// </summary>
        public ImageSource SaveIcon => ImageSourceHelper.FromFile("Save.png");

        /// <summary>
        /// Stops the break, clears the comment and pops the page
        /// </summary>
        public async Task Save()
        {
            // The break is stopped and the workflow reset before the page closes, so no screen
            // shown after the pop still sees the Break workflow.
            m_CurrentModelManager.StopBreak();
            m_CurrentModelManager.CurrentWorkFlow = WorkFlowType.None;
            Comment = string.Empty;
            await m_NavigationService.PopModalAsync(false);
        }
    }
}
