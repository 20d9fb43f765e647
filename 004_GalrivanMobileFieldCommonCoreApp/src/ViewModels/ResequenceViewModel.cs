using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
	/// <summary>
	/// Edits the utility sequence number of the current meter, suggesting the next free number
	/// after the last processed meter in the route.
	/// </summary>
	public class ResequenceViewModel: EditableViewModelBase<Meter> 
	{
        int m_MaxUtilitySeqNum;
        bool m_AllowDupUtilitySeqNum;

        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

		string m_LastProcessedSeqNum = "";
		string m_currentRouteId = "";
		string m_NewSequence = "";

		#region Constructors

        /// <summary>
        /// Set up the ViewModel
        /// </summary>
        public ResequenceViewModel(IMobileNavigationService navigationService, IRepository repository, ICurrentModelManager currentModelManager, ITelemetryManager telemetryManager, IDialogs dialogs, IRadioHelper radioHelper) :
            base(navigationService, currentModelManager, telemetryManager, repository, dialogs, currentModelManager.CurrentMeterSessionInfo.Meter, radioHelper)
		{
            // set header text
			Title = Resources.Resequence_Title;

            //Init Save button
			SaveCommand = new RelayCommand(async () =>
				{
					await Save();
				});

			//Init Cancel button
			CancelCommand = new RelayCommand(async () =>
                {
					await m_NavigationService.PopModalAsync(false);
                });

			m_currentRouteId = CurrentModelManager.CurrentMeterSessionInfo.RouteId;
            var fieldLength = m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_NumOfDigitsInUtilitySeqNum, 8);
            // A field length of 8 gives "99999999", the maximum; Convert.ToInt32 overflows once
            // the length goes past 9 digits.
            var highestUtilSeqNum = 9.ToString().PadLeft(fieldLength, '9');
            m_MaxUtilitySeqNum  = Convert.ToInt32(highestUtilSeqNum);
            m_AllowDupUtilitySeqNum = m_Repository.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.HHCGen_AllowDuplicateResequenceNumbers, false);
		}

		#endregion

		async Task Save()
        {
            //Pre-Save Validation
            int newValue;
            //Must be a valid number
            try
            {
                // Convert.ToInt32 returns 0 for an empty string, so clearing the field saves 0
                // unless duplicate checks reject it.
                newValue = Convert.ToInt32(m_NewSequence);
            }
            catch
            {
                await Dialogs.AlertAsync(string.Format(Resources.Resequence_InvalidSequenceMessage, Environment.NewLine),
                                         Resources.Resequence_VerificationFailureTitle);
                return;

            }

            //Duplicates not allowed
            if (!m_AllowDupUtilitySeqNum && m_Repository.IsExistingUtilitySequenceNumber(m_currentRouteId, newValue))
            {
                await Dialogs.AlertAsync(string.Format(Resources.Resequence_DuplicateSequenceMessage, Environment.NewLine),
                                         Resources.Resequence_VerificationFailureTitle);
                return;
            }

            //The new number is Valid! Save it
            CurrentModelManager.CurrentMeterSessionInfo.Meter.UtilitySequenceNumber = Convert.ToInt32(m_NewSequence);
			CurrentModelManager.CurrentMeterSessionInfo.Meter.UtilitySequenceNumberChanged = true;
            CurrentModelManager.CurrentMeterSessionInfo.Meter.Save();

            await m_NavigationService.PopModalAsync(false);
			return;
		}

		#region Overrides

		/// <summary>
		/// Notifies the view model that it is appearing on the screen. This is called AFTER the view appears on the device.
		/// </summary>
		public override Task OnAppearing()
		{
			// Read before base.OnAppearing, so the suggestion uses m_LastProcessedSeqNum as last
			// set by the LastProcessedSequence getter, which refreshes that field.
			NewSequence = SuggestedNewSequence;
            return base.OnAppearing();
		
		}

		public override bool OnBackButtonPressed()
		{
			if (CancelCommand.CanExecute(null))
				CancelCommand.Execute(null);

			// Always consumes the back press so it goes through the same path as Cancel.
			return true;
		}
		#endregion

        #region Binding Properties

        //Binding properties to display to handeroid
        public string LastProcessedSequence
		{
			get
			{
				// Takes the meter with the highest read order in this route; First throws if the
				// route has no entries in a non-null list.
				var meterSessionInfo = CurrentModelManager.DisplayableMeterSessionInfoProxyList?.Where(item => item.RouteId == m_currentRouteId).OrderByDescending(item => item.MeterSessionReadOrder).First();

				if (meterSessionInfo == null)
					return m_LastProcessedSeqNum;

				// Read order 0 means nothing processed yet, giving an empty last number.
				m_LastProcessedSeqNum = (meterSessionInfo.MeterSessionReadOrder == 0)?
						  "": 
						  meterSessionInfo.Meter.UtilitySequenceNumber.ToString();
                return m_LastProcessedSeqNum;
			}

		}

		public int CurrentSequence
		{
            get
            {
                var meterSession = CurrentModelManager.CurrentMeterSessionInfo;

                return CurrentModelManager.CurrentMeterSessionInfo.Meter.UtilitySequenceNumber;
            }
		}

		string SuggestedNewSequence
		{
			get
			{
                // Starts at 1 when nothing has been processed; that case is not checked for
                // duplicates.
                var nextSeqNum = 1;

                bool duplicateNumberFound = true;
                if (m_LastProcessedSeqNum != "")
				{
                    nextSeqNum = Convert.ToInt32(m_LastProcessedSeqNum) + 1;

                    //Determine what the next number should be if dups are not allowed
                    if (!m_AllowDupUtilitySeqNum)
                    {
                        // Non-short-circuit & is harmless here since both sides are plain
                        // booleans; the loop stops at the first free number.
                        while (nextSeqNum <= m_MaxUtilitySeqNum & duplicateNumberFound)
                        {
                            duplicateNumberFound = m_Repository.IsExistingUtilitySequenceNumber(m_currentRouteId, nextSeqNum);
                            if (duplicateNumberFound) nextSeqNum = nextSeqNum + 1;
                        }

                        // Every number up to the maximum is taken, so no suggestion is given.
                        if (nextSeqNum > m_MaxUtilitySeqNum)
                            return "";
                    }
                }
                return nextSeqNum.ToString();
            }

		}

		public string NewSequence
		{
			get
			{
				return m_NewSequence;
			}
			set
			{
				var tempNSeq = m_NewSequence;

                //Use pre-validation to perform some initial formatting of the entry field.
                if (!ValidSeqNum(value)) //... if the entry is no considered valid at all then reset and abrt processing.
				{
                    NotificationHelper.Stop();
                    m_NewSequence = tempNSeq;
					RaisePropertyChanged("NewSequence");
					return;
				}
				switch (value)
				{
					case "":
						m_NewSequence = value;
						break;
					case "0":
					case "00":
						m_NewSequence = "0";
						break;
					default:
						// Leading zeros are stripped, so "007" becomes "7"; "0" and "00" are kept
						// as a single zero instead of becoming empty.
						m_NewSequence = value.TrimStart(new Char[] { '0' });
						break;
				}
				RaisePropertyChanged("NewSequence");
			}
		}
		#endregion

		/// <summary>
		/// Validate that the Seq Nums being entered are valid, where valid means 
		///    A. It is within the range of 0 to the maximum utility sequence number
		///    B. It is not a decimal
		///    C. No mathematical symbols
		/// </summary>
		/// <param name="textToValidate"></param>
		/// <returns>true if valid, false if not valid</returns>
        public bool ValidSeqNum(string textToValidate)
        {
            bool returnValue = true;

            //Save empty strings as empty
            if (string.IsNullOrEmpty(textToValidate))
            {
                return returnValue;
            }

            //No special characters
            if (textToValidate.Contains(".") || textToValidate.Contains("-") ||
                textToValidate.Contains("+") || textToValidate.Contains(" "))
            {
                returnValue = false;
            }

            //Range check
            try
            {
                var testValue = Convert.ToInt32(textToValidate);
                // Values above the field-length maximum or beyond Int32 range are both rejected.
                if ((testValue < 0) || (testValue > m_MaxUtilitySeqNum))
                {
                    returnValue = false;
                }
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }
    }
}
