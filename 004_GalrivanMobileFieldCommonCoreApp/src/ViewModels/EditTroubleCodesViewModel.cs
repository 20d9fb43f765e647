/*
 * Keeps six trouble-code entry fields and a checkable list of trouble codes in step for the
 * current meter session. Text typed into an entry reaches the PropertyChanged handler, which
 * checks each keystroke, trims bad input, re-syncs the list's checks and narrows the list filter.
 * Checking a list item goes the other way: TroubleCode_PropertyChanged writes the code into the
 * first free entry or clears it. Both handlers share the IsCurrentItemChanging guard and
 * m_UpdateSkipCount, which stop their own property writes from re-entering validation. When the
 * page disappears, partial entries are cleared and, if anything changed, the codes are saved to
 * this session or to every session of the customer's meters, and navigation moves on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Field.Common.CoreApplication.Styles;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// EditTroubleCodesViewModel class
    /// </summary>
    public class EditTroubleCodesViewModel : GroupedCodesViewModelBase<MeterSession>
    {
        /// <summary>
        /// Used if the handheld parameter lookup throws, and also passed to the lookup as its own
        /// default.
        /// </summary>
        private const Int32 DEFAULT_TROUBLE_MSG_LENGTH = 40;
        /// <summary>
        /// Six matches the six entry properties, so a configured count above six shows no more
        /// entries.
        /// </summary>
        private const Int32 DEFAULT_NUM_OF_TROUBLE_CODES = 6; 

        /// <summary>
        /// Supplies the parameter cache, the codes cache, meter lookup and session updates.
        /// </summary>
        private readonly IRepository m_Repository;
        private readonly ICurrentModelManager m_CurrentModelManager;
        /// <summary>
        /// Maximum TroubleMessage length, read once in the constructor and enforced by both the
        /// setter and the text handler.
        /// </summary>
        private readonly Int32 m_TroubleMessageLength;
        /// <summary>
        /// Caps how many list items may be checked at once and decides which of the six entries are
        /// visible.
        /// </summary>
        private readonly Int32 m_NumOfTroubleCodes;

        /// <summary>
        /// One flag per entry. The first notification for an entry that gets past the guard and the
        /// skip count only sets its flag and is not validated; later notifications are.
        /// </summary>
        internal bool firstCodeInitialized = false;
        internal bool secondCodeInitialized = false;
        internal bool thirdCodeInitialized = false;
        internal bool fourthCodeInitialized = false;
        internal bool fifthCodeInitialized = false;
        internal bool sixthCodeInitialized = false;
        /// <summary>
        /// While positive, code notifications reaching the text handler skip validation and list
        /// re-sync but still refresh the filter. FillFirstEmptyCode sets it, the handler decrements
        /// it and CheckUncheckInvalidCodes resets it.
        /// </summary>
        private Int32 m_UpdateSkipCount = 0;
        /// <summary>
        /// True while a code entry has focus; EntryValueChanged only rebuilds GroupedCodes when
        /// this is set.
        /// </summary>
        private bool entryfocus;

        /// <summary>
        /// Trouble Codes are available to choose from.
        /// </summary>
        public List<TroubleCode> TroubleCodes { get; private set; } = new List<TroubleCode>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationService">Navigation Service</param>
        /// <param name="repository">Repository</param>
        /// <param name="currentModelManager">CurrentModelManager</param>
        /// <param name="telemetryManager">Telemetry manager</param>
        /// <param name="dialogs">Dialog interface</param>
        /// <param name="radioHelper">Radio helper manager</param>
        [PreferredConstructor]
        public EditTroubleCodesViewModel(IMobileNavigationService navigationService,
                                         IRepository repository,
                                         ICurrentModelManager currentModelManager,
                                         ITelemetryManager telemetryManager,
                                         IDialogs dialogs,
                                         IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialogs, currentModelManager.CurrentMeterSessionInfo.MeterSession, radioHelper)
        {
            m_Repository = repository;
            m_CurrentModelManager = currentModelManager;
            // Subscribed before AddCodes; AddCodes holds IsCurrentItemChanging, so its normalising
            // writes reach this handler but return at once.
            PropertyChanged += EditTroubleCodesViewModel_PropertyChanged;
            AddCodes();
            try
            {
                // The default is both given to the lookup and used in the catch, so any failure of
                // the lookup leaves the length at the default.
                m_TroubleMessageLength = m_Repository.DataCollectorCache.GetHandheldParameterValue<Int32>(DataCollectorParameterNames.AdditionalInfo_TroubleMsgLength, DEFAULT_TROUBLE_MSG_LENGTH);
            }
            catch
            {
                //If no value is stored in the data collector params for this, we default to 40
                m_TroubleMessageLength = DEFAULT_TROUBLE_MSG_LENGTH;
            }

            try
            {
                // Read the same way as the message length. The value feeds the six
                // Is...CodeVisible flags and the checked-item cap in TroubleCode_PropertyChanged.
                m_NumOfTroubleCodes = m_Repository.DataCollectorCache.GetHandheldParameterValue<Int32>(DataCollectorParameterNames.AdditionalInfo_NumOfTroubleCodes, DEFAULT_NUM_OF_TROUBLE_CODES);
            }
            catch
            {
                //If no value is stored in the data collector params for this, we default to 6
                m_NumOfTroubleCodes = DEFAULT_NUM_OF_TROUBLE_CODES;
            }
        }

        /// <summary>
        /// Check duplicate code enries
        /// </summary>
        /// <param name="code"></param>
        /// <param name="existingCodes"></param>
        /// <returns></returns>
        private bool IsDuplicateCode(string code, params string[] existingCodes)
        {
            // Null or empty text never counts as a duplicate, so clearing an entry never reaches
            // the trimming path.
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            // Compares list codes that start with the typed prefix and are already checked against
            // all codes with that prefix.
            var codeCount = Codes.Count(x => x.Code.StartsWith(code, StringComparison.OrdinalIgnoreCase) && x.Checked);
            var groupedCodesCount = Codes.Count(x => x.Code.StartsWith(code, StringComparison.OrdinalIgnoreCase));

            // Duplicate when every code with the prefix is checked. With codes A1 and A2 both
            // checked, typing A gives 2 >= 2, true; with only A1 checked it gives 1 < 2, false. A
            // prefix that no code starts with gives 0 >= 0, true, so unmatched prefixes are also
            // trimmed.
            if (codeCount >= groupedCodesCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handle invalid codeEntry
        /// </summary>
        /// <param name="codeToHandle"></param>
        /// <returns></returns>
        private string HandleInvalidCodeEntry(string codeToHandle)
        {
            var handledCode = "";

            // Fallback length used when the list holds no codes.
            var maxCodeLength = 2;
            if (Codes != null && Codes.Count > 0)
            {
                // Length of the longest code in the list.
                maxCodeLength = Codes.Max(x => x.Code.Length);
            }

            // Alert with the stop sound before the text is cut back.
            NotificationHelper.Alert(true, true, true, SoundFileType.Stop);

            // Text longer than the longest code is cut to one character less than that length:
            // with a longest code of 3, ABCDE becomes AB. Otherwise only the last typed character
            // is dropped, so AB becomes A.
            if (codeToHandle.Length > maxCodeLength)
            {
                handledCode = codeToHandle.Substring(0, maxCodeLength - 1);
            }
            else
            {
                // Text is never empty here, because both validity checks accept empty text, so the
                // length passed is at least zero.
                handledCode = codeToHandle.Substring(0, codeToHandle.Length - 1);
            }

            return handledCode;
        }

        /// <summary>
        /// Event raised when text property is changed for an entry.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void EditTroubleCodesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the call that takes the guard releases it in finally, so a nested call made
            // while the guard is held leaves it set for the outer call.
            var ownsGuard = !IsCurrentItemChanging;
            try
            {
                if (!IsCurrentItemChanging)
                {
                    // Taken before the entry setters below run, so their RaisePropertyChanged
                    // re-enters this handler and returns immediately instead of recursing.
                    IsCurrentItemChanging = true;

                    // Text handed to the filter. It stays empty on skipped or first notifications,
                    // and that clears the filter.
                    var isOnCharEvent = string.Empty;
                    // Only the six entry property names enter this block; m_CurrentCodes is
                    // rebuilt from the model on every access.
                    if (m_CurrentCodes.Any(x => string.Equals(x.Item1, e.PropertyName, StringComparison.OrdinalIgnoreCase)))
                    {
                        // The postfix decrement compares the old value: with a count of 2, two
                        // notifications are skipped and the third is processed.
                        if (m_UpdateSkipCount-- <= 0)
                        {
                            // Every branch follows the same pattern. The first notification only
                            // marks its entry as initialised. Later ones send the text to
                            // HandleInvalidCodeEntry when the last character fits no code position
                            // or when every code with that prefix is already checked.
                            if (e.PropertyName == nameof(FirstCode))
                            {
                                if (firstCodeInitialized)
                                {
                                    if (!IsValidCharacter(FirstCode) || IsDuplicateCode(FirstCode, SecondCode, ThirdCode, FourthCode, FifthCode, SixthCode))
                                    {
                                        // The setter raises another notification, which the held
                                        // guard ignores, so the trimmed text is not checked again.
                                        FirstCode = HandleInvalidCodeEntry(FirstCode);
                                    }
                                    // The filter follows the entry's text after any trimming.
                                    isOnCharEvent = FirstCode;
                                }

                                firstCodeInitialized = true;
                            }
                            else if (e.PropertyName == nameof(SecondCode))
                            {
                                if (secondCodeInitialized)
                                {
                                    if (!IsValidCharacter(SecondCode) || IsDuplicateCode(SecondCode, FirstCode, ThirdCode, FourthCode, FifthCode, SixthCode))
                                    {
                                        SecondCode = HandleInvalidCodeEntry(SecondCode);
                                    }
                                    isOnCharEvent = SecondCode;
                                }

                                secondCodeInitialized = true;
                            }
                            else if (e.PropertyName == nameof(ThirdCode))
                            {
                                if (thirdCodeInitialized)
                                {
                                    if (!IsValidCharacter(ThirdCode) || IsDuplicateCode(ThirdCode, FirstCode, SecondCode, FourthCode, FifthCode, SixthCode))
                                    {
                                        ThirdCode = HandleInvalidCodeEntry(ThirdCode);
                                    }
                                    isOnCharEvent = ThirdCode;
                                }

                                thirdCodeInitialized = true;
                            }
                            else if (e.PropertyName == nameof(FourthCode))
                            {
                                if (fourthCodeInitialized)
                                {
                                    if (!IsValidCharacter(FourthCode) || IsDuplicateCode(FourthCode, FirstCode, SecondCode, ThirdCode, FifthCode, SixthCode))
                                    {
                                        FourthCode = HandleInvalidCodeEntry(FourthCode);
                                    }
                                    isOnCharEvent = FourthCode;
                                }

                                fourthCodeInitialized = true;
                            }
                            else if (e.PropertyName == nameof(FifthCode))
                            {
                                if (fifthCodeInitialized)
                                {
                                    if (!IsValidCharacter(FifthCode) || IsDuplicateCode(FifthCode, FirstCode, SecondCode, ThirdCode, FourthCode, SixthCode))
                                    {
                                        FifthCode = HandleInvalidCodeEntry(FifthCode);
                                    }
                                    isOnCharEvent = FifthCode;
                                }

                                fifthCodeInitialized = true;
                            }
                            else if (e.PropertyName == nameof(SixthCode))
                            {
                                if (sixthCodeInitialized)
                                {
                                    if (!IsValidCharacter(SixthCode) || IsDuplicateCode(SixthCode, FirstCode, SecondCode, ThirdCode, FourthCode, FifthCode))
                                    {
                                        SixthCode = HandleInvalidCodeEntry(SixthCode);
                                    }
                                    isOnCharEvent = SixthCode;
                                }

                                sixthCodeInitialized = true;
                            }
                            // Re-syncs the list's checks with the entries after whichever entry
                            // changed.
                            CheckUncheckInvalidCodes();
                        }

                        // Runs even for skipped notifications, so the filter always moves, to the
                        // typed text or back to empty.
                        UpdateFilterCodes(isOnCharEvent);
                    }

                    // The configured length is already enforced in the TroubleMessage setter. This
                    // clamps again to the configured length.
                    if (string.Equals(e.PropertyName, nameof(TroubleMessage), StringComparison.OrdinalIgnoreCase) && Model.TroubleMessage.Length > m_TroubleMessageLength)
                    {
                        // Assigning through TroubleMessage goes through its setter, which marks
                        // the view model dirty and raises a notification that the held guard
                        // ignores. With a length of 40, a 45-character message keeps its first 40.
                        NotificationHelper.Alert(true, true, true, SoundFileType.Stop);
                        TroubleMessage = TroubleMessage.Substring(0, m_TroubleMessageLength);
                    }
                }
            }
            finally
            {
                // Released only by the call that took the guard, so nested handlers do not clear
                // it early.
                if (ownsGuard)
                {
                    IsCurrentItemChanging = false;
                }
            }
        }

        /// <summary>
        /// Updates the filter call if the current code is valid
        /// </summary>
        /// <param name="newValue">updated code</param>
        private void UpdateFilterCodes(string newValue)
        {
            // Decides whether the list stays narrowed to the typed text or is shown in full.
            var showAllListCodes = false;

            // If no code matches exactly, keep the filter active
            showAllListCodes = Codes.Where(x => string.Equals(x.Code, newValue, StringComparison.OrdinalIgnoreCase)).SingleOrDefault() == null;
            // If the code was just the first char, also keep the filter active as long as we have at least 2 trouble codes starting with that char
            if (!showAllListCodes && newValue.Length == 1)
            {
                // With codes A and AB, typing A matches exactly, but two codes start with A, so
                // the filter stays at A.
                showAllListCodes = Codes.Count(x => x.Code.StartsWith(newValue, StringComparison.OrdinalIgnoreCase)) > 1;
            }

            // A unique exact match clears the filter so the whole list shows again. Text matching
            // nothing keeps the list narrowed to that text.
            if (showAllListCodes)
            {
                FilterCodes(newValue);
            }
            else
            {
                FilterCodes(string.Empty);
            }
        }

        /// <summary>
        /// Check unchecked all invalid trouble codes, and check all valid trouble codes.
        /// </summary>
        private void CheckUncheckInvalidCodes()
        {
            // The first pass unchecks codes that no entry holds. The second checks codes that an
            // entry holds. Both passes mark the view model dirty when they change a code.
            foreach (var code in Codes)
            {
                // Matching ignores case. An entry holding only partial text matches no code, so a
                // code whose entry is being edited gets unchecked.
                if (code.Checked && !m_CurrentCodes.Any(x => string.Equals(x.Item2, code.Code, StringComparison.OrdinalIgnoreCase)))
                {
                    // Setting Checked fires TroubleCode_PropertyChanged, but the caller holds the
                    // guard, so it does not touch the entries.
                    code.Checked = false;
                    IsDirty = true;
                }
            }

            foreach (var code in Codes)
            {
                // An entry that now holds a full code checks that list item, even if it was typed
                // rather than picked.
                if (!code.Checked && m_CurrentCodes.Any(x => string.Equals(x.Item2, code.Code, StringComparison.OrdinalIgnoreCase)))
                {
                    code.Checked = true;
                    IsDirty = true;
                }
            }

            m_UpdateSkipCount = 0;  //Reset the skip count in case something goofy happened during indexing
        }

        /// <summary>
        /// Current trouble codes.
        /// </summary>
        private List<Tuple<string, string>> m_CurrentCodes => new List<Tuple<string, string>>{
                        new Tuple<string, string>(nameof(FirstCode), FirstCode),
                        new Tuple<string, string>(nameof(SecondCode), SecondCode),
                        new Tuple<string, string>(nameof(ThirdCode), ThirdCode),
                         new Tuple<string, string>(nameof(FourthCode), FourthCode),
                        new Tuple<string, string>(nameof(FifthCode), FifthCode),
                        new Tuple<string, string>(nameof(SixthCode), SixthCode)};

        /// <summary>
        /// Returns true if value passed is valid character of trouble code
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        internal bool IsValidCharacter(string val)
        {
            // Empty text counts as valid so that clearing an entry never raises the alert.
            if (string.IsNullOrEmpty(val))
                return true;
            // With no codes loaded, any non-empty text is rejected.
            if(Codes.Count>0)
            {
                var maxCodeLength = Codes.Max(x =>x.Code.Length);
                // Only the last typed character is checked, against the character at the same
                // position in any code long enough. With codes AB and CD, the text CB passes here;
                // the prefix check in IsDuplicateCode then catches it, because no code starts with
                // CB.
                return val.Length <= maxCodeLength && Codes.Any(x => x.Code.Length >= val.Length && (Char.ToUpper(x.Code[val.Length - 1]) == Char.ToUpper(val[val.Length - 1])));
            }
            else
            {
                return false;
            }
            
        }

        /// <summary>
        /// current item is changing
        /// </summary>
        private bool IsCurrentItemChanging { get; set; }

        /// <summary>
        /// Saving the trouble codes to database
        /// </summary>
        /// <param name="saveMethod"></param>
        private void TroubleCodesSaveMeterSession(CodesApplyMethod saveMethod)
        {
            //Verify that we haven't left any bogus trouble codes entered before we save them.  Weed out any symbols
            //and then save them to the DB
            if (!IsValidTroubleCode(Model.TroubleCode1))
            {
                // A code is kept only if it exactly matches an item in TroubleCodes, ignoring
                // case; partial or null text becomes empty.
                Model.TroubleCode1 = string.Empty;
            }

            if (!IsValidTroubleCode(Model.TroubleCode2))
            {
                Model.TroubleCode2 = string.Empty;
            }

            if (!IsValidTroubleCode(Model.TroubleCode3))
            {
                Model.TroubleCode3 = string.Empty;
            }

            if (!IsValidTroubleCode(Model.TroubleCode4))
            {
                Model.TroubleCode4 = string.Empty;
            }

            if (!IsValidTroubleCode(Model.TroubleCode5))
            {
                Model.TroubleCode5 = string.Empty;
            }

            if (!IsValidTroubleCode(Model.TroubleCode6))
            {
                Model.TroubleCode6 = string.Empty;
            }
            // A * in the meter value blocks the save: an error alert names the meter, nothing is
            // written and there is no navigation.
            if (Model?.MeterValue?.Contains("*") == true)
            {
                string meterNumber = m_Repository.GetMeterByMeterId(Model.MeterId).MeterNumber;
                // The alert is not awaited, so the method returns without waiting for it to be
                // dismissed.
                Dialogs.AlertAsync(string.Format(Resources.MeterSessionViewModel_FailedToSaveMeterSession, meterNumber), Resources.Error, "Ok");
            }
            else
            {
                // Writes only this session. None saves without leaving the page, while PerReading
                // saves and then advances by meter session.
                m_Repository.UpdateMeterSession(Model);
                if (saveMethod != CodesApplyMethod.None)
                {
                    NavigateToNext(saveMethod);
                }
            }
        }

        /// <summary>
        /// Save the trouble codes
        /// </summary>
        /// <param name="saveMethod"></param>
        public void SaveTroubleCodes(CodesApplyMethod saveMethod)
        {

            // PerReading and None update only this session. Every other method copies the codes to
            // the sessions of the current customer's meters.
            if (saveMethod == CodesApplyMethod.PerReading ||
                saveMethod == CodesApplyMethod.None)
            {
                TroubleCodesSaveMeterSession(saveMethod);
            }
            else
            {
                // Invalid codes become empty strings but keep their place, so position N in the
                // collection is always trouble code N.
                var codes = new Collection<string>();
                codes.Add(IsValidTroubleCode(Model.TroubleCode1) ? Model.TroubleCode1 : string.Empty);
                codes.Add(IsValidTroubleCode(Model.TroubleCode2) ? Model.TroubleCode2 : string.Empty);
                codes.Add(IsValidTroubleCode(Model.TroubleCode3) ? Model.TroubleCode3 : string.Empty);
                codes.Add(IsValidTroubleCode(Model.TroubleCode4) ? Model.TroubleCode4 : string.Empty);
                codes.Add(IsValidTroubleCode(Model.TroubleCode5) ? Model.TroubleCode5 : string.Empty);
                codes.Add(IsValidTroubleCode(Model.TroubleCode6) ? Model.TroubleCode6 : string.Empty);

                // PerMeter and PerCustomer apply the codes the same way here; any other value
                // applies nothing but still navigates.
                if (saveMethod == CodesApplyMethod.PerMeter)
                {
                    ApplyTroubleCodes(codes, Model.TroubleMessage);
                }
                else if (saveMethod == CodesApplyMethod.PerCustomer)
                {
                    ApplyTroubleCodes(codes, Model.TroubleMessage);
                }
                // Every method that reaches this branch navigates by customer, because PerReading
                // is handled above.
                NavigateToNext(saveMethod);
            }

        }

        /// <summary>
        /// Apply trouble codes for Active customer
        /// </summary>
        /// <param name="codes"></param>
        /// <param name="message"></param>
        private void ApplyTroubleCodes(Collection<string> codes, string message)
        {
            // Every session of every meter of the current customer gets the same codes and message
            // and is saved through its own Save call.
            foreach (Meter m in m_CurrentModelManager.CurrentMeterSessionInfo.Customer.CustomerMeters)
            {
                foreach (MeterSession ms in m.MeterMeterSessions)
                {
                    ms.ApplyTroubleCodes(codes, message);
                    ms.Save();
                }
            }
     

        }

        /// <summary>
        /// Checks is value passed is valid trouble code.
        /// </summary>
        /// <param name="value">Code value</param>
        /// <returns></returns>
        private bool IsValidTroubleCode(string value)
        {
            // Requires an exact, case-insensitive match against a list item, so a prefix of a code
            // fails, and so does null.
            return value != null && TroubleCodes.Any(item => item.Code.ToUpper() == value.ToUpper());
        }

        /// <summary>
        /// Fills first empty code.
        /// </summary>
        /// <param name="val"></param>
        private void FillFirstEmptyCode(string val)
        {
            // A count of 2 lets the next two code notifications that reach the text handler pass
            // without validation or list re-sync.
            m_UpdateSkipCount = 2;  //FirstCode, SecondCode

            // The value goes to the first entry that holds no full code (empty or partial) or
            // already holds this code. If entry one holds a full code and entry two holds a
            // partial B, checking another code writes entry two.
            if (!IsValidTroubleCode(FirstCode) || val.Equals(FirstCode, StringComparison.CurrentCultureIgnoreCase))
            {
                FirstCode = val;
            }
            else if (!IsValidTroubleCode(SecondCode) || val.Equals(SecondCode, StringComparison.CurrentCultureIgnoreCase))
            {
                SecondCode = val;
            }
            else if (!IsValidTroubleCode(ThirdCode) || val.Equals(ThirdCode, StringComparison.CurrentCultureIgnoreCase))
            {
                ThirdCode = val;
            }
            else if (!IsValidTroubleCode(FourthCode) || val.Equals(FourthCode, StringComparison.CurrentCultureIgnoreCase))
            {
                FourthCode = val;
            }
            else if (!IsValidTroubleCode(FifthCode) || val.Equals(FifthCode, StringComparison.CurrentCultureIgnoreCase))
            {
                FifthCode = val;
            }
            else if (!IsValidTroubleCode(SixthCode) || val.Equals(SixthCode, StringComparison.CurrentCultureIgnoreCase))
            {
                SixthCode = val;
            }
            else // If not added reset m_skipCount.
            {
                // Every entry holds a different full code, so nothing is written and the skip
                // count is cleared.
                m_UpdateSkipCount = 0;
            }
        }

        /// <summary>
        /// Clear first matching code.
        /// </summary>
        /// <param name="val"></param>
        private void ClearCheckedCode(string val)
        {
            // Only the first entry that matches, ignoring case, is cleared; a later entry holding
            // the same code keeps it.
            if (string.Compare(val, FirstCode, StringComparison.OrdinalIgnoreCase) == 0)
            {
                FirstCode = string.Empty;
            }
            else if (string.Compare(val, SecondCode, StringComparison.OrdinalIgnoreCase) == 0)
            {
                SecondCode = string.Empty;
            }
            else if (string.Compare(val, ThirdCode, StringComparison.OrdinalIgnoreCase) == 0)
            {
                ThirdCode = string.Empty;
            }
            else if (string.Compare(val, FourthCode, StringComparison.OrdinalIgnoreCase) == 0)
            {
                FourthCode = string.Empty;
            }
            else if (string.Compare(val, FifthCode, StringComparison.OrdinalIgnoreCase) == 0)
            {
                FifthCode = string.Empty;
            }
            else if (string.Compare(val, SixthCode, StringComparison.OrdinalIgnoreCase) == 0)
            {
                SixthCode = string.Empty;
            }
        }

        /// <summary>
        /// Triggered when the trouble code has been selected from the list.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Property change event</param>
        internal void TroubleCode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var ownsGuard = !IsCurrentItemChanging;
            try
            {
                // Only changes to Checked are handled, and only when no other handler holds the
                // guard, so checks set by CheckUncheckInvalidCodes or by the undo below are
                // ignored here.
                if (e.PropertyName.Equals(nameof(TroubleCode.Checked)) && !IsCurrentItemChanging)
                {
                    IsCurrentItemChanging = true;
                    // Any user toggle marks the view model dirty, including one that the cap below
                    // undoes.
                    IsDirty = true;

                    var currentTroubleCode = ((TroubleCode)sender);

                    // The count already includes this item. With a cap of 6, the seventh check is
                    // undone; the notification from that undo is ignored under the guard.
                    if (CheckedItemCount > m_NumOfTroubleCodes)
                    {
                        currentTroubleCode.Checked = false;
                        NotificationHelper.Stop();
                    }
                    else if (!string.IsNullOrWhiteSpace(currentTroubleCode.Code))
                    {
                        // Checking writes the code into an entry and unchecking clears the entry
                        // holding it; blank codes change neither.
                        if (currentTroubleCode.Checked)
                        {
                            FillFirstEmptyCode(currentTroubleCode.Code);
                        }
                        else
                        {
                            ClearCheckedCode(currentTroubleCode.Code);
                        }
                    }
                }
            }
            finally
            {
                if (ownsGuard)
                {
                    IsCurrentItemChanging = false;
                }
            }
        }

        /// <summary>
        /// Save Method
        /// </summary>
        public CodesApplyMethod SaveMethod { get; set; }

        /// <summary>
        /// On appearing
        /// </summary>
        /// <returns></returns>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            // Reset after the base setup so that nothing done before the page appears leads to a
            // save on disappearing.
            IsDirty = false;
        }

        /// <summary>
        /// clear the codes that the user has typed partially but not added via selection
        /// This will eliminate saving/ transferring partial codes to AMR.
        /// </summary>
        private void ClearPartialCodes()
        {
            // Empty text matches no code, so empty entries are set to empty again. Each write goes
            // through the text handler, whose list re-sync can set IsDirty before the dirty check
            // in OnDisappearing.
            if (!Codes.Any(x => string.Equals(x.Code, FirstCode, StringComparison.OrdinalIgnoreCase)))
            {
                FirstCode = string.Empty;
            }

            if (!Codes.Any(x => string.Equals(x.Code, SecondCode, StringComparison.OrdinalIgnoreCase)))
            {
                SecondCode = string.Empty;
            }

            if (!Codes.Any(x => string.Equals(x.Code, ThirdCode, StringComparison.OrdinalIgnoreCase)))
            {
                ThirdCode = string.Empty;
            }

            if (!Codes.Any(x => string.Equals(x.Code, FourthCode, StringComparison.OrdinalIgnoreCase)))
            {
                FourthCode = string.Empty;
            }

            if (!Codes.Any(x => string.Equals(x.Code, FifthCode, StringComparison.OrdinalIgnoreCase)))
            {
                FifthCode = string.Empty;
            }

            if (!Codes.Any(x => string.Equals(x.Code, SixthCode, StringComparison.OrdinalIgnoreCase)))
            {
                SixthCode = string.Empty;
            }
        }

        /// <summary>
        /// OnDisappearing.
        /// </summary>
        /// <returns></returns>
        public override async Task OnDisappearing()
        {
            // Runs before the dirty check, so partial text is neither saved nor applied to other
            // sessions.
            ClearPartialCodes();

            if (IsDirty)
            {
                // Uses the SaveMethod set on this view model to choose between a single-session
                // save and applying the codes more widely.
                SaveTroubleCodes(SaveMethod);
            }

            // Cleared so that a later disappearance with no edits saves nothing.
            IsDirty = false;

            await base.OnDisappearing();
        }

        /// <summary>
        /// Is Dirty
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Checked item count.
        /// </summary>
        public int CheckedItemCount
        {
            get
            {
                // Counts TroubleCodes, which holds the same item objects as Codes.
                return TroubleCodes.Count(x => x.Checked);
            }
        }

        /// <summary>
        /// Navigates to next
        /// </summary>
        /// <param name="navigationMode">Navigation mode</param>
        private void NavigateToNext(CodesApplyMethod navigationMode)
        {
            // Only PerReading advances by meter session; every other value advances by customer.
            if (navigationMode == CodesApplyMethod.PerReading)
            {
                m_CurrentModelManager.CurrentRouteDetails.GoToNextPage(NextBy.MeterSession);
            }
            else
            {
                m_CurrentModelManager.CurrentRouteDetails.GoToNextPage(NextBy.Customer);
            }
        }

        /// <summary>
        /// Adds all the codes from cache including the grid type.
        /// </summary>
        private void AddCodes()
        {
            // Held so the normalising writes below return from the text handler at once; released
            // before GroupedCodes is raised.
            IsCurrentItemChanging = true;
            TroubleCodes.Clear();

            // Null entries become empty so that later string calls on the entries work; the
            // setters upper-case whatever they store.
            if (FirstCode == null)
            {
                FirstCode = string.Empty;
            }

            if (SecondCode == null)
            {
                SecondCode = string.Empty;
            }

            if (ThirdCode == null)
            {
                ThirdCode = string.Empty;
            }

            if (FourthCode == null)
            {
                FourthCode = string.Empty;
            }

            if (FifthCode == null)
            {
                FifthCode = string.Empty;
            }

            if (SixthCode == null)
            {
                SixthCode = string.Empty;
            }

            foreach (var troubleCode in m_Repository.CodesCache.TroubleCodes)
            {
                bool fIsChecked = false;

                // The stored codes set each item's starting check; this match is case-sensitive,
                // unlike the matching used elsewhere in this class.
                if (troubleCode.Code.Equals(Model.TroubleCode1) ||
                    troubleCode.Code.Equals(Model.TroubleCode2) ||
                    troubleCode.Code.Equals(Model.TroubleCode3) ||
                    troubleCode.Code.Equals(Model.TroubleCode4) ||
                    troubleCode.Code.Equals(Model.TroubleCode5) ||
                    troubleCode.Code.Equals(Model.TroubleCode6))
                {
                    fIsChecked = true;
                }

                var code = new TroubleCode(troubleCode, fIsChecked);
                code.TextColor = FieldApplication.AppTheme == Theme.Dark ? Color.White : Color.Black;
                // Every list item reports its Checked changes to TroubleCode_PropertyChanged.
                code.PropertyChanged += TroubleCode_PropertyChanged;
               
                TroubleCodes.Add(code);
            }

            // Codes holds the same item objects as TroubleCodes, so a check made through either
            // list shows in both.
            Codes = TroubleCodes.ToList<INestedCodes>();

            Title = "Trouble Codes";
            IsCurrentItemChanging = false;
            // Raised after the guard is released so the grouped list is rebuilt from the new
            // Codes.
            RaisePropertyChanged(nameof(GroupedCodes));
        }

        /// <summary>
        /// Trouble message.
        /// </summary>
        public string TroubleMessage
        {
            get
            {
                return Model.TroubleMessage;
            }
            set
            {
                // Longer text is cut to the configured length with a stop alert: with a length of
                // 40, 50 characters in keeps the first 40.
                if (value.Length > m_TroubleMessageLength)
                {
                    NotificationHelper.Stop();
                    Model.TroubleMessage = (value.Substring(0, m_TroubleMessageLength));
                }
                else
                {
                    Model.TroubleMessage = value;
                }

                // Every assignment marks the view model dirty, even one that does not change the
                // text.
                IsDirty = true;
                RaisePropertyChanged(nameof(TroubleMessage));
            }
        }

        /// <summary>
        /// determines whether the lbl and entry for first code needs to be visible
        /// </summary>
        public bool IsFirstCodeVisible
        {
            get
            {
                // Each flag compares the configured count with its position: a count of 4 shows
                // entries one to four and hides five and six.
                return m_NumOfTroubleCodes >= 1;
            }
        }

        /// <summary>
        /// determines whether the lbl and entry for second code needs to be visible
        /// </summary>
        public bool IsSecondCodeVisible
        {
            get
            {
                return m_NumOfTroubleCodes >= 2;
            }
        }

        /// <summary>
        /// determines whether the lbl and entry for third code needs to be visible
        /// </summary>
        public bool IsThirdCodeVisible
        {
            get
            {
                return m_NumOfTroubleCodes >= 3;
            }
        }

        /// <summary>
        /// determines whether the lbl and entry for fourth code needs to be visible
        /// </summary>
        public bool IsFourthCodeVisible
        {
            get
            {
                return m_NumOfTroubleCodes >= 4;
            }
        }

        /// <summary>
        /// determines whether the lbl and entry for fifth code needs to be visible
        /// </summary>
        public bool IsFifthCodeVisible
        {
            get
            {
                return m_NumOfTroubleCodes >= 5;
            }
        }

        /// <summary>
        /// determines whether the lbl and entry for sixth code needs to be visible
        /// </summary>       
        public bool IsSixthCodeVisible
        {
            get
            {
                return m_NumOfTroubleCodes >= 6;
            }
        }

        /// <summary>
        /// Gets/Sets the first code
        /// </summary>
        public string FirstCode
        {
            get
            {
                return Model.TroubleCode1;
            }
            set
            {
                // Stored upper-cased; a null value would throw here, so clearing paths always
                // write empty strings.
                Model.TroubleCode1 = value.ToUpper();
                // Raises the name the text handler listens for, which starts validation, list
                // re-sync and filtering.
                RaisePropertyChanged(nameof(FirstCode));
            }
        }

        /// <summary>
        /// Gets/Sets the second code
        /// </summary>
        public string SecondCode
        {
            get
            {
                return Model.TroubleCode2;
            }
            set
            {
                // Same pattern as FirstCode: upper-cased storage, then the notification that
                // drives the text handler.
                Model.TroubleCode2 = value.ToUpper();
                RaisePropertyChanged(nameof(SecondCode));
            }
        }

        /// <summary>
        /// Gets/Sets the third code
        /// </summary>
        public string ThirdCode
        {
            get
            {
                return Model.TroubleCode3;
            }
            set
            {
                Model.TroubleCode3 = value.ToUpper();
                RaisePropertyChanged(nameof(ThirdCode));
            }
        }

        /// <summary>
        /// Gets/Sets the fourth code
        /// </summary>
        public string FourthCode
        {
            get
            {
                return Model.TroubleCode4;
            }
            set
            {
                Model.TroubleCode4 = value.ToUpper();
                RaisePropertyChanged(nameof(FourthCode));
            }
        }

        /// <summary>
        /// Gets/Sets the fifth code
        /// </summary>       
        public string FifthCode
        {
            get
            {
                return Model.TroubleCode5;
            }
            set
            {
                Model.TroubleCode5 = value.ToUpper();
                RaisePropertyChanged(nameof(FifthCode));
            }
        }

        /// <summary>
        /// Gets/Sets the sixth code
        /// </summary>        
        public string SixthCode
        {
            get
            {
                return Model.TroubleCode6;
            }
            set
            {
                Model.TroubleCode6 = value.ToUpper();
                RaisePropertyChanged(nameof(SixthCode));
            }
        }

        /// <summary>
        /// Filters the codes based on the filter specified
        /// </summary>
        /// <param name="filter"></param>
        public void FilterCodes(string filter)
        {
            // The filter is kept upper-cased; a null filter stays null.
            m_Filter = filter?.ToUpper();
            // Removing before adding keeps a single EntryValueChanged subscription however often
            // filtering runs.
            PropertyChanged -= EntryValueChanged;
            PropertyChanged += EntryValueChanged;
        }

        private string m_Title = "Trouble Codes";
        /// <summary>
        /// Title for the codes.
        /// </summary>
        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                // The MvvmLight Set raises a change notification only when the value actually
                // differs.
                Set(ref m_Title, value);
            }
        }

        /// <summary>
        ///  Updates the code filter from the focused entry and marks an entry as focused
        /// </summary>
        /// <param name="entry">entry that gained focus</param>
        public void CodeEntryFocused(Entry entry)
        {
            if (entry == null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            // The list is narrowed to the entry's current text as soon as the entry gains focus.
            UpdateFilterCodes(entry.Text);
            entryfocus = true;
        }
            
        /// <summary>
        ///  Marks that no entry is focused
        /// </summary>
        public void CodeEntryUnFocused(Entry entry)
        {
            if (entry == null)
            {
                throw new ArgumentNullException(nameof(entry));
            }
            // After this, entry changes no longer rebuild GroupedCodes through EntryValueChanged.
            entryfocus = false;
        }

        private void EntryValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to the six entry names, and only while an entry has focus, so entry
            // writes made without focus do not rebuild the grouped list.
            if (e.PropertyName == nameof(FirstCode) ||
                e.PropertyName == nameof(SecondCode) ||
                e.PropertyName == nameof(ThirdCode) ||
                e.PropertyName == nameof(FourthCode) ||
                e.PropertyName == nameof(FifthCode) ||
                e.PropertyName == nameof(SixthCode))
            {
                if (entryfocus)
                {
                    RaisePropertyChanged(nameof(GroupedCodes));
                }
            }
        }
    }
}
