/*
 * Runs a screen where the user answers the surveys of the first meter in the current session, and
 * decides whether the Done and Cancel buttons may go back to "RouteDetailListView". The
 * constructor builds a SurveyList. Each button handler passes it to IsDone or CanCancel, which
 * check its flags, show alerts or confirmations, and then save, sync, skip or restore results.
 * Navigation happens only when the check returns true. Back navigation is discouraged two ways: a
 * message is sent when the view appears, and OnBackButtonPressed returns true for every press.
 */
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity;
using System;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class RouteStartupSurveyViewModel : ViewModelBase
    {
        SurveyList m_SurveyModel;

        public RouteStartupSurveyViewModel(IMobileNavigationService navigationService, 
                                      IServerCommunicationController serverCommunicationsController,
                                      IRepository repository, 
                                      ICurrentModelManager currentModelManager,
                                      IIdentityConnectivityService connectivity,
                                      ITelemetryManager telemetryManager,
                                      IAppSettings appSettings,
                                      ICryptography cryptography,
                                      IDialogs dialogs,
                                      IOAuthOIDCHelper OAuthOIDCHelper,
                                      ISurveyHelper surveyHelper) : base(navigationService, telemetryManager, dialogs)
        {
            // Index 0 requires the session list to have at least one entry, or this throws. Only
            // the first meter's surveys are loaded.
            m_SurveyModel = new SurveyList(currentModelManager.DisplayableMeterSessionInfoProxyList[0].Meter, surveyHelper, repository);

            // The model is assigned either way. The change notification is raised only when route
            // startup surveys exist for the active routes.
            if (m_SurveyModel.HasSurveysOfType(SurveyDisplayIndicator.RouteStartup, currentModelManager.ActiveRoutes))
            {
                RaisePropertyChanged("SurveyModel");
            }
        }

        public SurveyList SurveyModel
        {
            get { return m_SurveyModel; }
        }

        public override async Task OnAppearing()
        {
            // Raise the event to hide the back button
            MessengerInstance.Send<HideBackButtonEvent>(new HideBackButtonEvent(true));

            await base.OnAppearing();
        }
        public void Notify()
        {
            if (SurveyModel != null)
            {
                // The survey model's beep, vibrate and flash flags choose the alert channels,
                // always with the warning sound.
                NotificationHelper.Alert(SurveyModel.Beep, SurveyModel.Vibrate, SurveyModel.Flash, SoundFileType.Warning);
            }
        }

        public async void HandleButtonDoneClick()
        {
            // Navigation happens only when IsDone accepts the answers. Otherwise the user stays on
            // the survey screen.
            if(await IsDone(SurveyModel))
            {
                // Natigate back to detail
                m_NavigationService.UpdateDetail("RouteDetailListView");
            }
        }

        public async Task<bool> IsDone(SurveyList SurveyModel)
        {
            // Freeform status is updated first, before any of the flags below are read.
            SurveyModel.SetFreeformStatus();
            if (SurveyModel.DisplayIndicator == SurveyDisplayIndicator.RouteStartup)
            {
                SurveyModel.UpdateSurveyHelper();
                // For route startup surveys, every survey must be processed, with no option to
                // skip. The alert is not awaited, so false is returned while the dialog is still
                // showing.
                if (!SurveyModel.AllProcessed)
                {
                    Dialogs.AlertAsync(Environment.NewLine + "Can't complete Route Startup surveys." + Environment.NewLine + "Answer all Route Startup surveys before continuing.", "Survey Error", "Ok");

                    return false;
                }
            }

            // Save and sync the survey results
            if (SurveyModel.AllRequiredComplete)
            {
                // The checks run in order: required completion, then a confirmation about failed
                // validation, then one about unanswered optional surveys. Answering No at either
                // prompt returns false, and nothing is saved.
                if (SurveyModel.AnyFailedValidation)
                {
                    var dialogResult = await Dialogs.ConfirmAsync(Environment.NewLine + "Some surveys have unexpected responses." + Environment.NewLine
                                  + "Do you want to complete them anyway?" + Environment.NewLine
                                  + Environment.NewLine
                                  + "Yes - complete all surveys." + Environment.NewLine
                                  + "No - correct unexpected responses.", "Survey Warning", "Yes", "No");
                    if (!dialogResult)
                    {
                        return dialogResult;
                    }
                }

                if (!SurveyModel.AllProcessed)
                {
                    var dialogResult = await Dialogs.ConfirmAsync(Environment.NewLine + "Some optional surveys are not answered." + Environment.NewLine
                                  + "Do you want to skip them?" + Environment.NewLine
                                  + Environment.NewLine
                                  + "Yes - skip and complete unanswered." + Environment.NewLine
                                  + "No - answer incomplete responses.", "Survey Warning", "Yes", "No");
                    if (!dialogResult)
                    {
                        return dialogResult;
                    }
                    // Unanswered optional surveys are marked skipped only after the user agrees,
                    // and before the save and sync.
                    SurveyModel.SetSkipedStatus();
                }

                SurveyModel.SyncAndSave();
                return true; 
            }
            else
            {
                // This branch runs when required surveys are incomplete. It blocks completion
                // whatever the other flags say.
                Dialogs.AlertAsync(Environment.NewLine + "Can't complete surveys." + Environment.NewLine 
                                   + "Not all required surveys are complete." + Environment.NewLine +
                                     "Answer all required surveys before continuing.", "Survey Error", "Ok");
                return false;
            }
           
        }
        public async void HandleButtonCancelClick()
        {
           // Leaving the screen is allowed only when CanCancel returns true.
           if(await CanCancel(SurveyModel))
            {
                // Natigate back to detail
                m_NavigationService.UpdateDetail("RouteDetailListView");
            }
        }

        public async Task<bool> CanCancel(SurveyList SurveyModel)
        {
            if (SurveyModel.DisplayIndicator == SurveyDisplayIndicator.Any)
            {
                // With the Any indicator, cancelling restores each survey's earlier results and
                // always lets the user leave without syncing.
                foreach (SurveyItem nextSurvey in SurveyModel.MeterSurveys)
                {
                    nextSurvey.RestoreSurveyResults();
                }
                return true;
            }
            else if (SurveyModel.AnyRequired)
            {
                await Dialogs.AlertAsync(Environment.NewLine + "Can't skip required surveys." + Environment.NewLine
                                 + "These surveys must be answered before continuing.", "Survey Error", "Ok");
                return false;
            }
            else if (SurveyModel.DisplayIndicator == SurveyDisplayIndicator.RouteStartup)
            {
                await Dialogs.AlertAsync(Environment.NewLine + "Can't skip Route Startup surveys." + Environment.NewLine
                                + "Answer all Route Startup surveys before continuing.", "Survey Error", "Ok");
                return false;
            }

            // Skip and Sync
            SurveyModel.SkipandSync();
            return true;
        }
        public override bool OnBackButtonPressed()
        {
            // Returns true for every back press, whatever the survey state.
            return true;
        }
    }
}
