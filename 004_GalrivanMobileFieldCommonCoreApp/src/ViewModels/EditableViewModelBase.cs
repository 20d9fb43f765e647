using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// A page that shows one model and can edit it: the page opens in view mode; Edit switches to
    /// edit mode, where every change of the model marks it dirty; leaving edit mode raises
    /// ReadOnlyChanged, whose handler saves a dirty model; Cancel puts the model back as it was when
    /// editing began and leaves edit mode with nothing to save.
    /// </summary>
    public abstract class EditableViewModelBase<T> : ViewModelBase<T> where T : EntityBase
    {
        protected IRepository m_Repository;

        bool m_IsReadOnlyMode = true;
        bool m_IsDirty;
        string m_Title;
        Dictionary<PropertyInfo, object> m_ValuesBeforeEdit;

        /// <summary>
        /// Raised after each switch between view and edit mode.
        /// </summary>
        public event Action ReadOnlyChanged;

        public EditableViewModelBase(IMobileNavigationService navigationService, ICurrentModelManager currentModelManager, ITelemetryManager telemetryManager,
                                     IRepository repository, IDialogs dialog, T model, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialog, model)
        {
            CurrentModelManager = currentModelManager;
            m_Repository = repository;

            // Changes made while the page fills itself, or while only viewing, are not edits.
            Model.PropertyChanged += Model_PropertyChanged;

            EditCommand = new RelayCommand(() => IsReadOnlyMode = !IsReadOnlyMode);
            CancelEditCommand = new RelayCommand(CancelEdit, () => !IsReadOnlyMode);
        }

        public ICurrentModelManager CurrentModelManager { get; }

        public string Title
        {
            get => m_Title;
            set => Set(ref m_Title, value);
        }

        /// <summary>
        /// True until the page has filled its fields from the model.
        /// </summary>
        public bool IsInitalSetup { get; set; } = true;

        /// <summary>
        /// Whether the model changed since editing began.
        /// </summary>
        public bool IsDirty
        {
            get => m_IsDirty;
            set => Set(ref m_IsDirty, value);
        }

        public bool IsReadOnlyMode
        {
            get => m_IsReadOnlyMode;
            set
            {
                if (m_IsReadOnlyMode == value)
                {
                    return;
                }

                if (!value)
                {
                    // Editing begins: keep the values to go back to on cancel.
                    m_ValuesBeforeEdit = EditableProperties().ToDictionary(property => property, property => property.GetValue(Model));
                    IsDirty = false;
                }

                m_IsReadOnlyMode = value;
                RaisePropertyChanged(nameof(IsReadOnlyMode));
                RaisePropertyChanged(nameof(EditIconTitle));
                ((RelayCommand)CancelEditCommand).RaiseCanExecuteChanged();
                ReadOnlyChanged?.Invoke();

                // Leaving edit mode: the handlers have saved what was changed.
                if (value)
                {
                    IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Edit in view mode, Save in edit mode.
        /// </summary>
        public ICommand EditCommand { get; }

        public ICommand CancelEditCommand { get; }

        public string EditIconTitle => IsReadOnlyMode ? "Edit" : SaveIconTitle;

        public string SaveIconTitle => Resources.Save;

        public string CancelIconTitle => Resources.Cancel;

        /// <summary>
        /// The part of a fixed-width utility string that starts at startPosition (from 0) and is
        /// length characters long, shortened where the string ends first; null when the field is
        /// not configured (no start position or no length) or there is no string.
        /// </summary>
        public string SetUtilityData(string utilityData, int startPosition, int length)
        {
            if (utilityData == null || startPosition < 0 || length <= 0)
            {
                return null;
            }

            if (startPosition >= utilityData.Length)
            {
                return string.Empty;
            }

            return utilityData.Substring(startPosition, Math.Min(length, utilityData.Length - startPosition));
        }

        /// <summary>
        /// Puts the model back as it was when editing began and returns to view mode, saving nothing.
        /// </summary>
        void CancelEdit()
        {
            foreach (var value in m_ValuesBeforeEdit)
            {
                value.Key.SetValue(Model, value.Value);
            }

            IsDirty = false;
            IsReadOnlyMode = true;
            // The page's fields read the model, so all of them are read again.
            RaisePropertyChanged(string.Empty);
        }

        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsReadOnlyMode && !IsInitalSetup)
            {
                IsDirty = true;
            }
        }

        IEnumerable<PropertyInfo> EditableProperties()
        {
            return typeof(T).GetRuntimeProperties().Where(property => property.CanRead && property.CanWrite
                && property.GetMethod.IsPublic && property.SetMethod.IsPublic && !property.GetMethod.IsStatic
                && property.GetIndexParameters().Length == 0);
        }
    }
}
