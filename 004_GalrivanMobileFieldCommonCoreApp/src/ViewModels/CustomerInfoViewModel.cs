namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using System;
    using Galrivan.Mobile.Common.Data;
    using Galrivan.Mobile.Common.Enumerations;
    using Galrivan.Mobile.Common.Interfaces;
    using Galrivan.Mobile.Common.Repository;
    using Galrivan.Mobile.Field.Common.CoreApplication.Data;
    using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
    using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
    using GalaSoft.MvvmLight.Ioc;
    using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
    using System.Linq;

    /// <summary>
    /// View model for customer information
    /// </summary>
    public class CustomerInfoViewModel : EditableViewModelBase<Customer>
    {
        #region Constants
        /// <summary>
        /// Default length for the Customer Message
        /// </summary>
        private const int DEFAULT_CUST_MESSAGE_LENGTH = 160;

        /// <summary>
        /// Default length for the Customer Full Location Address
        /// </summary>
        private const int DEFAULT_FULL_ADDRESS_LENGTH = 60;
        
        /// <summary>
        /// Default length for the Contact Information
        /// </summary>
        private const int DEFAULT_CONTACT_INFO_LENGTH = 30;
        /// <summary>
        /// Default length for the Location Information
        /// </summary>
        private const int DEFAULT_LOC_INFO_LENGTH = 21;
        #endregion

        /// <summary>
        /// Customer Message MaxLength
        /// </summary>
        private int m_CustMessageMaxLength;

        /// <summary>
        /// True if meter session is for new service.
        /// </summary>
        private bool isNewService;

        /// <summary>
        /// True if user has Authorization to edit customer message
        /// </summary>
        private RoleAuthorizationType m_CanEditCustomerMessageRole;

        /// <summary>
        /// True if user has Authorization to edit customer info(customer name, address, contact, location)
        /// </summary>
        private RoleAuthorizationType m_CanEditCustomerInfoRole;

        /// <summary>
        /// True if user has Authorization to edit utility customer data
        /// </summary>
        private RoleAuthorizationType m_CanEditCustomerAdditionalInfoRole;

        #region Constructors

        /// <summary>
        /// The base receives the session customer as the model, so Model is usable from the first
        /// line of the body.
        /// </summary>
        [PreferredConstructor]
        public CustomerInfoViewModel(IMobileNavigationService navigationService, 
                                     ICurrentModelManager currentModelManager,
                                     ITelemetryManager telemetryManager,
                                     IDialogs dialog,
                                     IRepository repository,
                                     IRadioHelper radioHelper)
            : base(navigationService, currentModelManager, telemetryManager, repository, dialog, currentModelManager.CurrentMeterSessionInfo.Customer, radioHelper)
        {
            // IMPORTANT: This needs to happen before the model is updated so the message hightlighted comes from stored value
            isNewService = (uint)Model.NewServiceType != 0;

            // Subscribed before the first mode change so the save in the handler runs whenever
            // edit mode ends.
            ReadOnlyChanged += CustomerInfoViewModel_ReadOnlyChanged;

            this.Title = "Account Information";

            try
            {
                // Falls back to 160 characters both when the parameter is absent and when reading
                // it throws.
                m_CustMessageMaxLength = (int)m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_CustomerMsgLength, DEFAULT_CUST_MESSAGE_LENGTH);
            }
            catch
            {
                m_CustMessageMaxLength = DEFAULT_CUST_MESSAGE_LENGTH;
            }

            // get the code from the role that allows UI to allow editing - if catching exception - its readonly
            try
            {
                 // Each role is read separately, so a failure on one permission only makes that
                 // group read-only.
                 m_CanEditCustomerMessageRole = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableEditCustomerMessage);
            }
            catch (Exception e)
            {
                m_CanEditCustomerMessageRole = RoleAuthorizationType.Disabled;
            }

            try
            {
                m_CanEditCustomerInfoRole = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableEditCustomerInformation);
            }
            catch (Exception e)
            {
                m_CanEditCustomerInfoRole = RoleAuthorizationType.Disabled;
            }

            try
            {
                m_CanEditCustomerAdditionalInfoRole = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableEditCustomerAdditionalInformation);
            }
            catch (Exception e)
            {
                m_CanEditCustomerAdditionalInfoRole = RoleAuthorizationType.Disabled;
            }

        }
        #endregion

        #region OnDisappearing

        public async override System.Threading.Tasks.Task OnDisappearing()
        {
            // Only an edit session can have changed data, so the session refresh is skipped when
            // merely viewing.
            if (!IsReadOnlyMode)
            {
                CurrentModelManager.CurrentMeterSessionInfo.ForceMeterSessionRefresh();
            }

            await base.OnDisappearing();
        }

        #endregion

        #region OnAppearing

        /// <summary>
        /// Called when [appearing].
        /// </summary>
        public async override System.Threading.Tasks.Task OnAppearing()
        {
            // Forced before the base OnAppearing so the page always opens in view mode, whatever
            // mode it was left in.
            IsReadOnlyMode = true;

            await base.OnAppearing();

            // Splits the stored fixed-width utility string into three fields using the configured
            // start positions and lengths; GetUtilityData reverses this when saving.
            this.UtilityCustomData1 = this.SetUtilityData(Model.UtilityCustomData, StartPosition1, Length_CustomerInfoField1);
            this.UtilityCustomData2 = this.SetUtilityData(Model.UtilityCustomData, StartPosition2, Length_CustomerInfoField2);
            this.UtilityCustomData3 = this.SetUtilityData(Model.UtilityCustomData, StartPosition3, Length_CustomerInfoField3);

            IsInitalSetup = false;

            // Run once by hand so the permission-driven properties are raised for the view mode
            // set above; a dirty model would also be saved here.
            CustomerInfoViewModel_ReadOnlyChanged();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds the utility string from an empty string, field by field in order 1 to 3; each
        /// field is placed at its start position and padded as needed, so characters outside the
        /// three fields are not kept.
        /// </summary>
        private string GetUtilityData()
        {
            string sData = "";

            this.AdjustUtilityData(ref sData, StartPosition1, Length_CustomerInfoField1, this.UtilityCustomData1);
            this.AdjustUtilityData(ref sData, StartPosition2, Length_CustomerInfoField2, this.UtilityCustomData2);
            this.AdjustUtilityData(ref sData, StartPosition3, Length_CustomerInfoField3, this.UtilityCustomData3);

            return sData;
        }

        private void AdjustUtilityData(ref string dataToModify, int startPosition, int length, string subString)
        {
            // Negative when the string is shorter than the start position, e.g. length 3 and start
            // 5 gives -2.
            int dataLength = dataToModify.Length - startPosition;// save the remaining length of the current string from the starting position

            // check length not greater than string length, and avoid exceptions(false result)
            if (dataToModify.Length > length && dataLength >= 0 && dataLength < dataToModify.Length)
            {
                // Drops everything from the start position onward so the field is written at its
                // offset, e.g. "ABCDEFGH" with start 2 and length 3 becomes "AB" before the
                // insert.
                dataToModify = dataToModify.Remove(startPosition, dataLength);
            }
            else if (dataLength < 0)
            {
                // pad the string if difference is less than 0
                dataToModify = dataToModify.PadRight(startPosition);
            }

            // A null field leaves the string padded up to its start position with nothing
            // inserted.
            if (subString != null)
            {
                dataToModify = dataToModify.Insert(startPosition, subString);
            }
        }
        #endregion

        #region EventListeners
        /// <summary>
        /// Keep track of changes to Customer Data
        /// </summary>
        private void CustomerInfoViewModel_ReadOnlyChanged()
        {
            // Saves only when leaving edit mode with changes; entering edit mode or leaving with
            // no changes just refreshes the bindings.
            if (this.IsDirty && this.IsReadOnlyMode)
            {
                // Save to Model
                Model.UtilityCustomData = GetUtilityData();

                // Save to DataBase
                m_Repository.UpdateCustomer(Model);
                // The model goes to the repository first, then the in-memory session is told about
                // the updated customer so other screens see it.
                CurrentModelManager.UpdateCustomerInformation(CurrentModelManager.CurrentMeterSessionInfo.Customer);
            }

            this.Refresh();
        }

        /// <summary>
        /// Refreshes the UI
        /// </summary>
        private void Refresh()
        {
            // Every flag below depends on IsReadOnlyMode, so all of them must be raised again
            // after each mode change.
            this.RaisePropertyChanged("CanEditCustomerMessage");
            this.RaisePropertyChanged("CanEditCustomerInfo");
            this.RaisePropertyChanged("CanEditCustomerInfoWithNewService");
            this.RaisePropertyChanged("CanEditCustomerAdditionalInfo");
            this.RaisePropertyChanged("AllowUpdate_CustomerInfoField1");
            this.RaisePropertyChanged("AllowUpdate_CustomerInfoField2");
            this.RaisePropertyChanged("AllowUpdate_CustomerInfoField3");
            this.RaisePropertyChanged("IsBeepVibrateEnabled");
        }

        #endregion

        #region Properties

        #region CustomerInfoAdditionalInformationLabel
        public string CustomerInfoAdditionalInformationLabel
        {
            get
            {
                return Resources.CustomerInfo_AdditionalInformationLabel;
            }
        }
        #endregion CustomerInfoAdditionalInformationLabel
 
        #region CustomerMessage

        /// <summary>
        /// Gets or sets the customer message.
        /// </summary>
        /// <value>The customer message.</value>
        public string CustomerMessage
        {
            get
            {
                return Model.Message;
            }

            set
            {
                // Null and empty strings are stored as given, so clearing the field never triggers
                // truncation.
                if (!string.IsNullOrEmpty(value))
                {
                    // Longer input calls this setter again with the first m_CustMessageMaxLength
                    // characters, e.g. 170 characters with the default limit leaves 160; that
                    // inner call stores the value, so the outer call only raises the change.
                    if (value.Length > m_CustMessageMaxLength)
                    {
                        // Play Notification Sound
                        NotificationHelper.Stop();

                        // Cut Off Additional Characters
                        this.CustomerMessage = value.Substring(0, m_CustMessageMaxLength);
                    }
                    else
                    {
                        Model.Message = value;
                    }
                }
                else
                {
                    Model.Message = value;
                }

                this.RaisePropertyChanged("CustomerMessage");
            }
        }
        #endregion

        #region FullAddress

        /// <summary>
        /// Gets or sets the full address.
        /// </summary>
        /// <value>The full address.</value>
        public string FullAddress
        {
            get
            {
                return Model.FullAddress;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // The 60-character limit is fixed; any longer value is cut to 60 through a
                    // second pass of this setter.
                    if (value.Length > DEFAULT_FULL_ADDRESS_LENGTH)
                    {
                        //Play Notification Sound
                        NotificationHelper.Stop();

                        // Cut Off Additional Characters 
                        this.FullAddress = value.Substring(0, DEFAULT_FULL_ADDRESS_LENGTH);
                    }
                    else
                    {
                        Model.FullAddress = value;
                    }
                }
                else
                {
                    Model.FullAddress = value;
                }

                RaisePropertyChanged("FullAddress");
            }
        }
        #endregion

        #region ContactInformation

        /// <summary>
        /// Gets or sets the name of the contact.
        /// </summary>
        /// <value>The name of the contact.</value>
        public string ContactInformation
        {
            get
            {
                return Model.ContactInformation;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Contact information is cut to 30 characters.
                    if (value.Length > DEFAULT_CONTACT_INFO_LENGTH)
                    {
                        // Play Notification Sound
                        NotificationHelper.Stop();
                        
                        // Cut Off Additional Characters
                        this.ContactInformation = value.Substring(0, DEFAULT_CONTACT_INFO_LENGTH);
                    }
                    else
                    {
                        Model.ContactInformation = value;
                    }
                }
                else
                {
                    Model.ContactInformation = value;
                }

                RaisePropertyChanged("ContactInformation");
            }
        }
        #endregion

        #region LocationInformation

        /// <summary>
        /// Gets or sets the meter location.
        /// </summary>
        /// <value>The meter location.</value>
        public string LocationInformation
        {
            get
            {
                return Model.LocationInformation;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Location information is cut to 21 characters.
                    if (value.Length > DEFAULT_LOC_INFO_LENGTH)
                    {
                        // Play Notification Sound
                        NotificationHelper.Stop();

                        // Cut Off Additional Characters
                        this.LocationInformation = value.Substring(0, DEFAULT_LOC_INFO_LENGTH);
                    }
                    else
                    {
                        Model.LocationInformation = value;
                    }
                }
                else
                {
                    Model.LocationInformation = value;
                }

                RaisePropertyChanged("LocationInformation");
            }
        }
        #endregion

        #region Can Edit Customer Message
        /// <summary>
        /// Gets a value indicating whether this instance can edit customer message.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can edit customer message; otherwise, <c>false</c>.
        /// </value>
        public bool CanEditCustomerMessage
        {
            get
            {
                // New-service accounts never allow message edits, whatever the role; isNewService
                // is fixed when the view model is constructed.
                return !IsReadOnlyMode && m_CanEditCustomerMessageRole == RoleAuthorizationType.Enabled && !isNewService;
            }
        }
        #endregion

        #region CanEditCustomerInfo
        /// <summary>
        /// Determines whether this instance can edit customer info (customer name, address, contact, location)
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can edit customer info; otherwise, <c>false</c>.
        /// </returns>
        public bool CanEditCustomerInfo
        {
            get
            {
                return !IsReadOnlyMode && m_CanEditCustomerInfoRole == RoleAuthorizationType.Enabled;
            }
        }

        /// <summary>
        /// Lets some customer info fields stay locked on new-service accounts while the rest remain
        /// editable under the same role.
        /// </summary>
        public bool CanEditCustomerInfoWithNewService
        {
            get
            {
                return CanEditCustomerInfo && !isNewService;
            }
        }
        #endregion

        #region CanEditCustomerAdditionalInfo
        
        /// <summary>
        /// Determines whether this instance can edit customer additional info (utility custom data)
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can edit customer additional info; otherwise, <c>false</c>.
        /// </returns>
        public bool CanEditCustomerAdditionalInfo
        {
            get
            {
                return !IsReadOnlyMode && m_CanEditCustomerAdditionalInfoRole == RoleAuthorizationType.Enabled && !isNewService;
            }
        }
        #endregion

        #region IsBeepVibrateEnabled
        public bool IsBeepVibrateEnabled
        {
            get
            {
                // The beep and vibrate options are enabled only in edit mode, only when the message
                // is shown before or after the read (the dialog that beeps and vibrates), and only
                // with full message rights.
                if (!IsReadOnlyMode)
                {
                    if (Model.MessageDisplayIndicator == DisplayIndicator.Before ||
                        Model.MessageDisplayIndicator == DisplayIndicator.After)
                    {
                        return m_CanEditCustomerMessageRole == RoleAuthorizationType.Enabled;
                    }
                }

                return false;
            }
        }
        #endregion

        #region MessageDisplayIndicator

        /// <summary>
        /// Gets or sets the message display indicator.
        /// </summary>
        /// <value>The message display indicator.</value>
        public DisplayIndicator MessageDisplayIndicator
        {
            get
            {
                return Model.MessageDisplayIndicator;
            }

            set
            {
                Model.MessageDisplayIndicator = value;
                this.RaisePropertyChanged("MessageDisplayIndicator");
                // IsBeepVibrateEnabled depends on the indicator, so it has to be raised together
                // with it.
                this.RaisePropertyChanged("IsBeepVibrateEnabled");
            }
        }

        #endregion

        #region UtilityCustomData1
        /// <summary>
        /// Gets or sets the UtilityCutomData1 from MDB
        /// </summary>
        /// <value>The UtilityCustomData1.</value>
        public string UtilityCustomData1
        {
            get
            {
                return Model.UtilityData1;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Cut Off Additional Characters
                    if (value.Length > Length_CustomerInfoField1)
                    {
                        // Play Notification Sound
                        NotificationHelper.Stop();

                        this.UtilityCustomData1 = value.Substring(0, Length_CustomerInfoField1);
                    }
                    else
                    {
                        // Set Utility Data
                        Model.UtilityData1 = value;
                    }
                }
                else
                {
                    Model.UtilityData1 = value;
                }

                RaisePropertyChanged("UtilityCustomData1");
            }
        }
        #endregion

        #region UtilityCustomData2
        /// <summary>
        /// Gets or sets the UtilityCutomData2 from MDB
        /// </summary>
        /// <value>The UtilityCustomData2.</value>
        public string UtilityCustomData2
        {
            get
            {
                return Model.UtilityData2;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Cut Off Additional Characters
                    if (value.Length > Length_CustomerInfoField2)
                    {
                        // Play Notification Sound
                        NotificationHelper.Stop();

                        this.UtilityCustomData2 = value.Substring(0, Length_CustomerInfoField2);
                    }
                    else
                    {
                        // Set Utility Data
                        Model.UtilityData2 = value;
                    }
                }
                else
                {
                    Model.UtilityData2 = value;
                }

                RaisePropertyChanged("UtilityCustomData2");
            }
        }
        #endregion

        #region UtilityCustomData3
        /// <summary>
        /// Gets or sets the UtilityCutomData3 from MDB
        /// </summary>
        /// <value>The UtilityCustomData3.</value>
        public string UtilityCustomData3
        {
            get
            {
                return Model.UtilityData3;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Cut Off Additional Characters
                    if (value.Length > Length_CustomerInfoField3)
                    {
                        // Play Notification Sound
                        NotificationHelper.Stop();

                        this.UtilityCustomData3 = value.Substring(0, Length_CustomerInfoField3);
                    }
                    else
                    {
                        // Set Utility Data
                        Model.UtilityData3 = value;
                    }
                }
                else
                {
                    Model.UtilityData3 = value;
                }

                RaisePropertyChanged("UtilityCustomData3");
            }
        }
        #endregion

        #region AllowUpdate_CustomerInfoField1
        /// <summary>
        /// Gets the allow update_ customer info field1.
        /// </summary>
        /// <value>The allow update_ customer info field1.</value>
        public bool AllowUpdate_CustomerInfoField1
        {
            get
            {
                // The field can be changed only when the role is Enabled and the handheld parameter
                // marks it as updatable; the parameter defaults to false.
                return !IsReadOnlyMode && m_CanEditCustomerAdditionalInfoRole == RoleAuthorizationType.Enabled && m_Repository.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.AdditionalInfo_AllUpdateCustomerInfoField1, false);
            }
        }
        #endregion

        #region Description_CustomerInfoField1
        /// <summary>
        /// Gets the description_ customer info field1.
        /// </summary>
        /// <value>The description_ customer info field1.</value>
        public string Description_CustomerInfoField1
        {
            get
            {
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionCustomerInfoField1, null);
            }
        }
        #endregion

        #region Length_CustomerInfoField1
        /// <summary>
        /// Gets the length of the customer info field
        /// </summary>
        /// <value>The length_ customer info field1.</value>
        public int Length_CustomerInfoField1
        {
            get
            {
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfCustomerInfoField1, 0);
            }
        }
        #endregion

        #region AllowUpdate_CustomerInfoField2
        /// <summary>
        /// Gets the allow update_ customer info field2.
        /// </summary>
        /// <value>The allow update_ customer info field2.</value>
        public bool AllowUpdate_CustomerInfoField2
        {
            get
            {
                return !IsReadOnlyMode && m_CanEditCustomerAdditionalInfoRole == RoleAuthorizationType.Enabled && m_Repository.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.AdditionalInfo_AllUpdateCustomerInfoField2, false);
            }
        }
        #endregion

        #region Description_CustomerInfoField2
        /// <summary>
        /// Gets the description_ customer info field2.
        /// </summary>
        /// <value>The description_ customer info field2.</value>
        public string Description_CustomerInfoField2
        {
            get
            {
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionCustomerInfoField2, null);
            }
        }
        #endregion

        #region Length_CustomerInfoField2
        /// <summary>
        /// Gets the length_ customer info field2.
        /// </summary>
        /// <value>The length_ customer info field2.</value>
        public int Length_CustomerInfoField2
        {
            get
            {
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfCustomerInfoField2, 0);
            }
        }
        #endregion

        #region AllowUpdate_CustomerInfoField3
        /// <summary>
        /// Gets the allow update_ customer info field3.
        /// </summary>
        /// <value>The allow update_ customer info field3.</value>
        public bool AllowUpdate_CustomerInfoField3
        {
            get
            {
                return !IsReadOnlyMode && m_CanEditCustomerAdditionalInfoRole == RoleAuthorizationType.Enabled && m_Repository.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.AdditionalInfo_AllUpdateCustomerInfoField3, false);
            }
        }
        #endregion

        #region Description_CustomerInfoField3
        /// <summary>
        /// Gets the description_ customer info field3.
        /// </summary>
        /// <value>The description_ customer info field3.</value>
        public string Description_CustomerInfoField3
        {
            get
            {
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionCustomerInfoField3, null);
            }
        }
        #endregion

        #region Length_CustomerInfoField3
        /// <summary>
        /// Gets the length_ customer info field3.
        /// </summary>
        /// <value>The length_ customer info field3.</value>
        public int Length_CustomerInfoField3
        {
            get
            {
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfCustomerInfoField3, 0);
            }
        }
        #endregion
      
        #region StartPosition1
        /// <summary>
        /// Gets the start position1.
        /// </summary>
        /// <value>The start position1.</value>
        public int StartPosition1
        {
            get
            {
                // Configured positions count from 1, while the string methods count from 0: 1
                // becomes 0. An unset parameter gives -1.
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionCustomerInfoField1, 0) - 1;
            }
        }
        #endregion

        #region StartPosition2
        /// <summary>
        /// Gets the start position2.
        /// </summary>
        /// <value>The start position2.</value>
        public int StartPosition2
        {
            get
            {
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionCustomerInfoField2, 0) - 1;
            }
        }
        #endregion

        #region StartPosition3
        /// <summary>
        /// Gets the start position3.
        /// </summary>
        /// <value>The start position3.</value>
        public int StartPosition3
        {
            get
            {
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionCustomerInfoField3, 0) - 1;
            }
        }
        #endregion

        #endregion
        #region Commands

        public override bool OnBackButtonPressed()
        {
            // Check the mode
            if (!IsReadOnlyMode)
            {
                // Refresh happens while still in edit mode; switching to view mode next raises
                // ReadOnlyChanged, which saves dirty data before the page closes.
                CurrentModelManager.CurrentMeterSessionInfo.ForceMeterSessionRefresh();

                // Allows user to view data without data being overwritten from App
                IsReadOnlyMode = true;
                return base.OnBackButtonPressed();
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
        #endregion
    }
}
