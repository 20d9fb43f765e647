using System.Collections.Generic;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System.Linq;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using System.Collections.ObjectModel;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class CustomerViewModel : ViewModelBase<Customer>
    {
        #region Fields
        readonly IRepository m_Repository;
        private IViewControlFactory m_controlFactory;
        #endregion

        #region Public Properties
        /// <summary>
        /// Recomputed from the current model manager on every access, so repeated uses in one
        /// method may query it several times; Distinct removes a meter that appears in more than
        /// one session entry.
        /// </summary>
        public List<MeterViewModel> CustomerMeters => SimpleIoc.Default.GetInstance<ICurrentModelManager>()
            .DisplayableMeterSessionInfoProxyList.Where(msp => msp.CustomerId == Model.Id)
            .Select(msp => msp.Meter).Distinct().Select(NewMeterViewModel).ToList();

        /// <summary>
        /// Wraps a stored meter in a view model, with the settings and survey helper the container
        /// holds.
        /// </summary>
        private MeterViewModel NewMeterViewModel(Meter meter)
        {
            return new MeterViewModel(m_NavigationService, m_Repository, m_TelemetryManager, SimpleIoc.Default.GetInstance<IAppSettings>(),
                Dialogs, SimpleIoc.Default.GetInstance<ISurveyHelper>(), m_controlFactory, meter);
        }

        #endregion

        #region Constructor
        public CustomerViewModel(
            IMobileNavigationService navigationService,
            IRepository repository,
            ITelemetryManager telemetryManager,
            IDialogs dialog,
            Customer initialOrder,
            IViewControlFactory controlFactory    
        ) : base(navigationService, telemetryManager, dialog, initialOrder)
        {
            m_Repository = repository;
            m_controlFactory = controlFactory;
        }
        #endregion

        #region public methods

        public bool IsProcessed
        {
            // True for a customer with no meters, because All over an empty list returns true.
            get { return this.CustomerMeters.All(m => m.IsProcessed); }
        }
	    public void Save()
        {
            m_Repository.UpdateCustomer(Model);
        }

        public IReadingDialog GetMessage(DisplayIndicator di)
        {
            // A dialog is returned only when there is non-blank message text and its display
            // indicator matches the one asked for; otherwise the result is null.
            if (!string.IsNullOrWhiteSpace(Model.Message) && Model.MessageDisplayIndicator == di)
            {
                IReadingDialog dialog = this.m_controlFactory.GetControlByName(ViewControlFactory.READING_DIALOG_CONTROL);
                if (dialog != null)
                {
                    dialog.MessageString = Model.Message;
                    dialog.TitleString = "Customer Message";
                    dialog.Beep = Model.MessageBeep;
                    dialog.Vibrate = Model.MessageVibrate;

                    return dialog;
                }
            }
            return null;
        }

        public void SkipCustomer(string skipCode)
        {
            foreach (MeterViewModel meter in CustomerMeters)
            {
                foreach (MeterSessionViewModel meterSession in meter.MeterMeterSessions)
                {
                    // Each session is saved right after it is skipped, so a failure part way
                    // through leaves the earlier meters already skipped.
                    meterSession.Skip(skipCode);
                    meterSession.Save();
                }
            }
        }

        public bool HasMessages()
        {
            //Scenario is that some fields (DisplayIndicator) can take a value of None
            //The WAND requires that there be something to display 
            //So we will check if there is a Message, if there is not, then we will
            //check if there is any meter that has a message
            //if there is we will return true, otherwise we return false
            bool bMessages = false;
            // Any indicator other than None counts as having messages even when the message text
            // is empty.
            if (Model.MessageDisplayIndicator != DisplayIndicator.NoMessage)
            {
                bMessages = true;
            }
            if (!bMessages)
            {
                if (Model.Message != null && Model.Message != string.Empty)
                {
                    bMessages = true;
                }
                if (!bMessages)
                {
                    // CustomerMeters is always a new list from ToList, so this branch never runs;
                    // the meter loop decides.
                    if (CustomerMeters == null)
                    {
                        bMessages = false;
                    }
                    else
                    {
                        foreach(MeterViewModel meter in this.CustomerMeters)
                        {
                            if (meter.HasMessages())
                            {
                                bMessages = true;
                                break;
                            }
                        }
                    }
                }
            }
            return bMessages;
        }

        public void ApplyTroubleCodes(Collection<string> codes, string message)
        {
            foreach (MeterViewModel meter in this.CustomerMeters)
            {
                meter.ApplyTroubleCodes(codes, message);
            }
        }

        public bool CanSkipCustomer()
        {
            bool canSkip = false;
            // A customer with zero or one meter can never be skipped here; with more, every
            // session of every meter must still be in the read-required state.
            if (CustomerMeters.Count > 1)
            {
                canSkip = CustomerMeters.SelectMany(meter => meter.MeterMeterSessions).All(meterSession => meterSession.Model.ReadCode == ReadCodeType.Missed);
            }
            return canSkip;
        }
        #endregion
    }
}
