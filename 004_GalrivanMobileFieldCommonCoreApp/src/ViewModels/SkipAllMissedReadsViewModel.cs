/*
 * Walks the user through two steps to apply one skip code to every missed meter session in the
 * routes they pick. OnAppearing loads this device's routes, initialises a route helper for each
 * one and shows the route selection step. Changes to a route's IsSelected keep the select-all box
 * and the Next button up to date. Next loads the skip codes and the missed sessions of the
 * selected routes on a background task, then moves to skip code selection and swaps the command
 * for Apply. Apply asks for confirmation, skips each collected session, saves them all in one
 * update and navigates back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Field.Common.CoreApplication.Styles;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class SkipAllMissedReadsViewModel : SkipViewModelBase<Route>
    {
        private readonly ICurrentModelManager m_CurrentModelManager;

        private readonly IRepository m_Repository;

        /// <summary>
        /// Replaced on every SetupRouteData call; the route and code steps both read selection from
        /// these route objects.
        /// </summary>
        private List<Route> m_Routes;
        /// <summary>
        /// Gets the missed sessions of each selected route appended by LoadMeterSessions;
        /// ApplySkipCode skips every entry, and MeterSessions and MissedMeterSessions both return
        /// this same list.
        /// </summary>
        private List<MeterSession> m_MeterSessions;

        private readonly IAppSettings m_AppSettings;
        private IViewControlFactory m_viewFactory;

        /// <summary>
        /// Backing field for the select-all box; UpdateRoutesSelectAllCheckbox writes it directly
        /// and then raises the change itself.
        /// </summary>
        private bool m_RoutesSelectAllChecked;

        public SkipAllMissedReadsViewModel(ICurrentModelManager currentModelManager,
            IRepository repository,
            IAppSettings appSettings,
            IMobileNavigationService navigationService, IViewControlFactory viewFactory,
            ITelemetryManager telemetryManager,
            IDialogs dialog,
            IRadioHelper radioHelper,
            IKeyboardManager keyboardManager
            ) : base(navigationService, telemetryManager, dialog, null, radioHelper)
        {
            m_CurrentModelManager = currentModelManager;
            m_Repository = repository;
            m_AppSettings = appSettings;
            m_viewFactory = viewFactory;
            m_Routes = new List<Route>();
            m_MeterSessions = new List<MeterSession>();

            CancelCommand = new RelayCommand(async () => await Cancel());
            // Starts as Next; GotoSkipCodeView replaces this command with one that runs
            // ApplySkipCode once the code step is shown.
            NextApplyCommand = new RelayCommand(async () => await GotoSkipCodeView());
        }

        public RelayCommand CancelCommand { get; set; }

        public RelayCommand NextApplyCommand { get; set; }

        /// <summary>
        /// Go back to previous page
        /// </summary>
        /// <returns></returns>
        public async Task Cancel()
        {
            // Leaves without saving; nothing is written to the repository before ApplySkipCode
            // runs.
            m_NavigationService.GoBack();
        }

        /// <summary>
        /// Go to skip code selection page - Loads the skip code selection flow and also gives access to selection skip code selection page
        /// </summary>
        /// <returns></returns>
        public async Task GotoSkipCodeView()
        {
            Dialogs.ShowLoading("Loading Codes...");
            try
            {
                // Codes and meter sessions load off the UI thread while the loading dialog is
                // shown. On an exception the dialog is hidden and the page stays on route
                // selection.
                await Task.Run(() =>
                {
                    AddCodes();
                    LoadMeterSessions();
                });
            }
            catch (Exception)
            {
                Dialogs.HideLoading();
                return;
            }

            //to switch between Route_Selection_Control and Skip_Code_selecion_Control
            CurrentWorkFlowState = WorkFlowState.SkipCodeSelection;
            // The state setter raises content, button text and title but not the enabled flag, so
            // the new command and the enabled state are raised here; on entering the code step no
            // code is checked yet, so Apply starts disabled.
            NextApplyCommand = new RelayCommand(async () => await ApplySkipCode());
            RaisePropertyChanged(() => NextApplyCommand);
            RaisePropertyChanged(() => NextApplyButtonEnbled);
            Dialogs.HideLoading();
        }

        private WorkFlowState _currentWorkFlowState;
        /// <summary>
        /// Every value drives ContentViewContent, NextApplyButtonText and ContentTitle, so the
        /// setter raises all three whenever the step changes.
        /// </summary>
        private WorkFlowState CurrentWorkFlowState
        {
            get => _currentWorkFlowState;
            set
            {
                _currentWorkFlowState = value;
                RaisePropertyChanged(() => ContentViewContent);
                RaisePropertyChanged(() => NextApplyButtonText);
                RaisePropertyChanged(() => ContentTitle);
            }
        }
        /// <summary>
        /// Resolves the control for the current step by name from the view factory. Before
        /// OnAppearing runs, the field still holds the enum default, RouteSelection.
        /// </summary>
        public ISimpleNavigationControl ContentViewContent
        {
            get
            {
                ISimpleNavigationControl control = null;
                switch (CurrentWorkFlowState)
                {
                    case WorkFlowState.RouteSelection:
                        control = m_viewFactory.GetSimpleNavigationControlByName(ViewControlFactory.Route_Selection_Control);
                        break;
                    case WorkFlowState.SkipCodeSelection:
                        control = m_viewFactory.GetSimpleNavigationControlByName(ViewControlFactory.SkipCode_Selection_Control);
                        break;
                }
                return control;
            }
        }

        /// <summary>
        /// In the route step at least one route must be selected; in the code step at least one
        /// code must be checked. For example, three routes with none selected gives false.
        /// </summary>
        public bool NextApplyButtonEnbled
        {
            get
            {
                var isButtonEnabled = false;
                switch (CurrentWorkFlowState)
                {
                    case WorkFlowState.RouteSelection:
                        isButtonEnabled = Routes.Any(item => item.IsSelected);
                        break;
                    case WorkFlowState.SkipCodeSelection:
                        isButtonEnabled = Codes.Any(item => item.Checked);
                        break;
                }

                return isButtonEnabled;
            }
        }


        public string CancelButtonText
        {
            get
            {
                return Resources.Cancel;
            }
        }
        /// <summary>
        /// Gives Next in the route step and Apply in the code step, matching the command that
        /// GotoSkipCodeView swaps in.
        /// </summary>
        public string NextApplyButtonText
        {
            get
            {
                string applyButtonText = null;
                switch (CurrentWorkFlowState)
                {
                    case WorkFlowState.RouteSelection:
                        applyButtonText = Resources.Next;
                        break;
                    case WorkFlowState.SkipCodeSelection:
                        applyButtonText = Resources.Apply;
                        break;
                }
                return applyButtonText;
            }
        }

        /// <summary>
        /// Runs inside Task.Run from GotoSkipCodeView. Each cached skip code is wrapped unchecked,
        /// given a theme text colour and hooked to SkipCode_PropertyChanged, so that checking it
        /// enforces a single selection. IsCurrentItemChanging stays true while the list is built.
        /// </summary>
        private void AddCodes()
        {
            IsCurrentItemChanging = true;
            var handheldskipCodes = m_Repository.CodesCache.SkipCodes;
            foreach (var skipCode in handheldskipCodes)
            {
                var isSkipCodeSelected = false;
                var skipC = new SkipCode(skipCode, isSkipCodeSelected);

                // White text on the dark theme, black otherwise, converted from the Xamarin.Forms
                // colour to the System.Drawing colour that the wrapper holds.
                skipC.TextColor = (Color)(FieldApplication.AppTheme == Theme.Dark ? Xamarin.Forms.Color.White : Xamarin.Forms.Color.Black);

                skipC.PropertyChanged += SkipCode_PropertyChanged;
                SkipCodes.Add(skipC);
            }
            // Codes is a new list taken from SkipCodes; the unchecked branch of the handler
            // searches this list for a code that is still checked.
            Codes = SkipCodes.ToList<INestedCodes>();
            RaisePropertyChanged(() => GroupedCodes);
            IsCurrentItemChanging = false;
        }
        public string Title
        {
            get
            {
                return Resources.SkipAllMissedReads_Title;
            }
        }

        public string ContentTitle
        {
            get
            {
                string title = null;
                switch (CurrentWorkFlowState)
                {
                    case WorkFlowState.RouteSelection:
                        title = Resources.RouteSelection_Heading;
                        break;
                    case WorkFlowState.SkipCodeSelection:
                        title = Resources.SkipCodeSelection_Heading;
                        break;
                }
                return title;
            }
        }


        /// <summary>
        /// Event Handler for when a user checks one of the SkipCodes
        /// </summary>
        internal async void SkipCode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName.Equals("Checked"))
                {
                    IsCurrentItemChanging = true;

                    var skipCode = (SkipCode)sender;

                    // A code whose Code is blank changes neither EnteredCode nor any bound state.
                    if (!string.IsNullOrWhiteSpace(skipCode.Code))
                    {
                        if (skipCode.Checked)
                        {
                            //Uncheck all other skipcodes
                            var selectedSkipCode = SkipCodes.Where(x => x.Checked && x.Code != skipCode.Code).FirstOrDefault();
                            if (selectedSkipCode != null && selectedSkipCode.Checked)
                                selectedSkipCode.Checked = false;

                            EnteredCode = skipCode.Code;
                        }
                        else
                        {
                            // After an uncheck, any other checked code becomes EnteredCode; if
                            // none is left, EnteredCode is cleared and the grouped list is
                            // refreshed.
                            var gcSkipCode = Codes.Where(cd => cd.Checked).FirstOrDefault();

                            if (gcSkipCode != null)
                            {
                                EnteredCode = gcSkipCode.Code;
                            }
                            else
                            {
                                EnteredCode = string.Empty;
                                RaisePropertyChanged(() => GroupedCodes);
                            }
                        }

                        RaisePropertyChanged(() => IsSkipCodeSelected);
                        RaisePropertyChanged(() => NextApplyButtonEnbled);
                    }
                }
            }
            finally
            {
                IsCurrentItemChanging = false;
            }
        }

        /// <summary>
        /// Routes are loaded before the state is set, so the route control resolved by the state
        /// change already sees the filled Routes list.
        /// </summary>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            await SetupRouteData();
            //initiate Route Selection
            CurrentWorkFlowState = WorkFlowState.RouteSelection;
        }

        private async Task SetupRouteData()
        {
            // The select-all box and the button state depend on the new list, so both are
            // refreshed after the swap.
            m_Routes = await GetListOfRoutes();
            UpdateRoutesSelectAllCheckbox();

            RaisePropertyChanged(() => Routes);
            RaisePropertyChanged(() => NextApplyButtonEnbled);
        }

        /// <summary>
        /// Keeps only routes whose DeviceId matches the app's device id, ignoring case under the
        /// current culture, and orders them by DisplayId and then FileId.
        /// </summary>
        private async Task<List<Route>> GetListOfRoutes()
        {
            var enabledRoutes = new List<Route>();
            {
                var routes = m_Repository.GetRoutes();
                foreach (var route in routes?.Where(p => p.DeviceId.Equals(m_AppSettings.DeviceId, StringComparison.CurrentCultureIgnoreCase)).OrderBy(x => x.DisplayId).ThenBy(x => x.FileId))
                {
                    // The matching route helper is initialised with each route before the route is
                    // used; a route that is not active has none, so a helper is made for it.
                    await (m_CurrentModelManager.RouteHelpers.Find(x => x.Model.Id == route.Id) ?? new RouteHelper(m_Repository, route)).Initialize(route);

                    // A completed route is forced out of the selection, so it is never part of an
                    // apply; select-all treats it as done.
                    if (route.IsRouteComplete && route.IsSelected)
                        route.IsSelected = false;

                    // Each kept route reports selection changes to Rvm_PropertyChanged, which
                    // keeps the select-all box and the Next button current.
                    route.PropertyChanged += Rvm_PropertyChanged;
                    enabledRoutes.Add(route);
                }
            }
            return enabledRoutes;
        }
        public List<Route> Routes
        {
            get
            {
                return m_Routes;
            }
        }
        public List<MeterSession> MeterSessions
        {
            get
            {
                return m_MeterSessions;
            }
        }


        /// <summary>
        /// MvvmLight's Set raises the change only when the value differs. Setting this does not
        /// select routes; PerformRoutesSelectAllSelection does that.
        /// </summary>
        public bool RoutesSelectAllChecked
        {
            get { return m_RoutesSelectAllChecked; }
            set { Set(ref m_RoutesSelectAllChecked, value); }
        }

        void Rvm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Route.IsSelected))
            {
                UpdateRoutesSelectAllCheckbox();
                RaisePropertyChanged(() => NextApplyButtonEnbled);

            }
        }

        /// <summary>
        /// Does nothing outside the route step. Each IsSelected change below also fires
        /// Rvm_PropertyChanged, so the box is recomputed per route and then once more at the end.
        /// </summary>
        public void PerformRoutesSelectAllSelection(bool value)
        {
            if (CurrentWorkFlowState == WorkFlowState.RouteSelection)
            {
                foreach (Route route in m_Routes)
                {
                    // Select-all touches only routes that are available to the user under the
                    // handheld's scheduled-read-date validation setting (None if unset) and not
                    // complete. Other routes keep their current selection.
                    var checkISRouteAvailable = ScheduledReadDateHelper.IsRouteAvailableToUser(route,
                        this.m_Repository.DataCollectorCache.GetHandheldParameterValue
                        <ScheduledReadDateValidationType>(DataCollectorParameterNames.SignOnSignOff_ScheduledReadDateValidation,
                            ScheduledReadDateValidationType.None));
                    // A route that fails the availability check or is complete keeps its current
                    // selection.
                    if (checkISRouteAvailable && !route.IsRouteComplete)
                        route.IsSelected = value;
                }

                UpdateRoutesSelectAllCheckbox();
            }
        }

        /// <summary>
        /// The box is checked when every route is selected or complete, and unchecked when none is
        /// selected. A mixed set, such as A selected and C unselected, leaves the previous value.
        /// An empty route list counts as all selected and gives true.
        /// </summary>
        internal void UpdateRoutesSelectAllCheckbox()
        {
            if (m_Routes.All(item => item.IsSelected || item.IsRouteComplete))
                m_RoutesSelectAllChecked = true;
            else
            {
                if (m_Routes.All(item => !item.IsSelected))
                    m_RoutesSelectAllChecked = false;
            }
            RaisePropertyChanged(() => RoutesSelectAllChecked);
        }

        /// <summary>
        /// Apply Skip Code to all missed reads in selected Route(s)
        /// </summary>
        /// <returns></returns>
        public async Task ApplySkipCode()
        {
            // Lists the DisplayRouteIdFileId of each selected route, separated by commas, after
            // the code and its translation.
            var message = $"Skip Code '" + CurrentCode.Code + " - " + CurrentCode.Translation + "' will be applied to all missed meters in the following Route(s) : " +
                                string.Join(", ", Routes.Where(rt => rt.IsSelected).Select(rt => rt.DisplayRouteIdFileId)) + ".";

            // If the user declines, the method returns before the loading dialog is shown and
            // nothing is changed.
            bool result = await Dialogs.ConfirmAsync(message, Resources.SkipAllMissedReads_Title, "Ok", "Cancel", false, false, false);
            if (!result)
                return;

            Dialogs.ShowLoading("Applying Skip Code...");

            try
            {
                await Task.Run(() =>
                {
                    // When no code is selected, nothing is skipped or saved, but the page still
                    // navigates back after the task ends.
                    if (IsSkipCodeSelected)
                    {
                        // The meter session helper is taken from the default SimpleIoc container
                        // when the apply runs.
                        var mSearchHelper = SimpleIoc.Default.GetInstance<IMeterSessionHelper>();

                        foreach (var item in m_MeterSessions)
                        {
                            mSearchHelper.Skip(CurrentCode.Code, item);
                        }
                        // All sessions are saved in one call, only after Skip has run on each of
                        // them.
                        m_Repository.UpdateMeterSessions(m_MeterSessions);
                    }
                });

            }
            catch (Exception)
            {
                Dialogs.HideLoading();
                return;
            }
            // The page is left only after a successful apply; on an exception loading is hidden
            // and the page stays.
            Dialogs.HideLoading();
            m_NavigationService.GoBack();
        }
        public List<MeterSession> MissedMeterSessions
        {
            get
            {
                return m_MeterSessions;
            }
        }

        /// <summary>
        /// Runs inside Task.Run from GotoSkipCodeView. Looks sessions up by RouteId and keeps only
        /// those with ReadCode Missed. For example, a selected route with five sessions, two of
        /// them missed, adds two; unselected routes add none.
        /// </summary>
        private void LoadMeterSessions()
        {
            var selectedRoutes = Routes.Where(rt => rt.IsSelected);
            foreach (var route in selectedRoutes)
            {
                m_MeterSessions.AddRange(m_Repository.GetMeterSessionsByRouteId(route.RouteId)
                    .Where(ms => ms.ReadCode == ReadCodeType.Missed));
            }
        }

        /// <summary>
        /// RouteSelection is the first member, so it is the value the state field holds before any
        /// assignment.
        /// </summary>
        private enum WorkFlowState
        {
            RouteSelection,
            SkipCodeSelection
        }
    }
}
