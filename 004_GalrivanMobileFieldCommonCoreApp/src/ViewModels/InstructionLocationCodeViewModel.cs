/*
 * Wraps an InstructionLocationCode model for a checkable list. Code and Translation read and write
 * the model directly and raise change notifications, CodeAndTranslation joins them with a space
 * for display, and Checked holds selection state that lives only in the view model.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System.ComponentModel;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class InstructionLocationCodeViewModel : ViewModelBase<InstructionLocationCode>, ICode, INotifyPropertyChanged
    {
        public InstructionLocationCodeViewModel(IMobileNavigationService navigationService,
            ITelemetryManager telemetryManager,
            IDialogs dialogs,
            InstructionLocationCode initialOrder) : base(navigationService, telemetryManager, dialogs, initialOrder)
        {
        }

        bool m_Selected;

        /// <summary>
        /// Bind this to the checkbox
        /// </summary>
        public bool Checked
        {
            get { return m_Selected; }
            // Selection is kept in m_Selected rather than the model, so it does not survive
            // recreating the view model.
            set { Set(ref m_Selected, value); }
        }

        public string CodeAndTranslation
        {
            get
            {
                // For example, code "A1" with translation "Front" gives "A1 Front"; a null part
                // formats as empty.
                return string.Format("{0} {1}", Code, Translation);
            }
        }

        public string Code
        {
            get { return Model.Code; }
            set
            {
                Model.Code = value;
                RaisePropertyChanged(() => Code);
            }
        }

        public string Translation
        {
            get { return Model.Translation; }
            set
            {
                Model.Translation = value;
                RaisePropertyChanged(() => Translation);
                // The combined text depends on the translation, so it is re-raised here too.
                RaisePropertyChanged(() => CodeAndTranslation);
            }
        }

        public InstructionLocationCodeIndicator InstructionLocationCodeIndicator
        {
            get { return Model.InstructionLocationCodeIndicator; }
        }
    }
}
