using System.Collections.Generic;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Helper class to be used by view models when presenting the scheduled read date validation pop-up.
    /// </summary>
    public static class ScheduledReadDateHelper
    {
        /// <summary>
        /// List of route ids that have been prompted to the user.
        /// </summary>
        internal static List<string> m_RouteIdsThatHaveDisplayedSRDMessage = new List<string>();

        /// <summary>
        /// Helper method for the view model to decide if the scheduled read date
        /// message should be displayed for a given route
        /// </summary>
        /// <param name="routeId"></param>
        /// <returns></returns>
        public static bool ShouldShowScheduledReadDateMessage(string routeId)
        {
            // Lookup is by exact, case-sensitive string match against every route id recorded so
            // far in this process; a route id not yet recorded returns true.
            return !m_RouteIdsThatHaveDisplayedSRDMessage.Contains(routeId);
        }

        /// <summary>
        /// Helper method for the view model to know to display the 
        /// scheduled read date validation prompt
        /// </summary>
        /// <param name="routeId"></param>
        /// <returns></returns>
        public static void SetScheduledReadDateMessageDisplayed(string routeId)
        {
            // The contains check keeps each route id at most once, so calling this repeatedly for
            // the same route is harmless. The list is static and never cleared here, so a route
            // stays marked until the process ends.
            if (!m_RouteIdsThatHaveDisplayedSRDMessage.Contains(routeId))
                m_RouteIdsThatHaveDisplayedSRDMessage.Add(routeId);
        }

        /// <summary>
        /// General method to confirm the scheduled read dates for a given
        /// route.
        /// </summary>
        /// <param name="Route"></param>
        /// <returns></returns>
        public static bool IsScheduledReadDateValid(
            Route Route,
            ScheduledReadDateValidationType hhParam)
        {
            // Starts true so None and any unlisted enum value treat every date as valid.
            bool flag = true;

            switch (hhParam)
            {
                case ScheduledReadDateValidationType.Exact:
                    // Only the date parts are compared, so a route scheduled for 23:59 yesterday
                    // fails DAY today while one for 00:01 today passes.
                    flag = Route.ScheduledReadDate.Date.Equals(System.DateTime.Now.Date);
                    break;
                case ScheduledReadDateValidationType.Future:
                    // This passes when the scheduled date is today or
                    // later. For example, scheduled 03/10 passes on 03/09 and 03/10 but fails on
                    // 03/11.
                    flag = Route.ScheduledReadDate.Date >= System.DateTime.Now.Date;
                    break;
                case ScheduledReadDateValidationType.Expired:
                    // This passes when the scheduled date is today or earlier. For example,
                    // scheduled 03/10 fails on 03/09 and passes on 03/10 and 03/11.
                    flag = Route.ScheduledReadDate.Date <= System.DateTime.Now.Date;
                    break;
                case ScheduledReadDateValidationType.None:
                default:
                    break;
            }

            return flag;
        }

        /// <summary>
        /// Gets the scheduled read dates notification alert configuration object.
        /// </summary>
        /// <param name="Route">Route being notified.</param>
        /// <returns>AlertConfig object with configuration defined.</returns>
        public static AlertConfig GetNotifyScheduledReadDateAlert(Route Route)
        {
            AlertConfig alertConfig = new AlertConfig();
            alertConfig.Title = "Read Date Check";
            // Both dates use the fixed MM/dd/yyyy pattern, but ToString still applies the current
            // culture's date separator, so the output is not guaranteed to use slashes.
            alertConfig.Message = "The Scheduled Read Date for route " + Route.DisplayRouteIdFileId + " does not match the System Date."
                                    + System.Environment.NewLine
                                    + System.Environment.NewLine
                                    + "Scheduled: " + Route.ScheduledReadDate.ToString("MM/dd/yyyy")
                                    + System.Environment.NewLine
                                    + System.Environment.NewLine
                                    + "System: " + System.DateTime.Now.ToString("MM/dd/yyyy");
            alertConfig.OkText = "OK";
            return alertConfig;
        }

        /// <summary>
        /// Gets the configuration object to set up the prompt message when selecting routes that have invalid scheduled reads
        /// </summary>
        /// <returns></returns>
        public static ConfirmConfig GetScheduledReadDateConfirm()
        {
            // A null route selects the generic multi-route message, which has no route id and no
            // dates.
            return GetScheduledReadDateConfirm(null);
        }

        /// <summary>
        /// Gets the configuration object to set up the prompt message when selecting routes that have invalid scheduled reads
        /// </summary>
        /// <returns></returns>
        public static ConfirmConfig GetScheduledReadDateConfirm(Route Route)
        {
            ConfirmConfig confirmConfig = new ConfirmConfig();
            confirmConfig.Title = "Read Date Check";
            // Route is dereferenced only inside this branch, so passing null is valid and gives
            // the summary wording.
            if (Route != null)
                confirmConfig.Message = "The Scheduled Read Date for route " + Route.DisplayRouteIdFileId + " does not match the System Date."
                    + System.Environment.NewLine
                    + System.Environment.NewLine
                    + "Scheduled: " + Route.ScheduledReadDate.ToString("MM/dd/yyyy")
                    + System.Environment.NewLine
                    + System.Environment.NewLine
                    + "System: " + System.DateTime.Now.ToString("MM/dd/yyyy")
                    + System.Environment.NewLine
                    + System.Environment.NewLine
                    + "Continue processing this route?";
            else
                confirmConfig.Message = "One or more selected routes have invalid scheduled read dates. Would you like to continue?";

            confirmConfig.OkText = "Yes";
            confirmConfig.CancelText = "No";
            return confirmConfig;
        }

        /// <summary>
        /// Generic method that will display a prompt to the user when the scheduled read date of a given
        /// route differs from DateTime.Now, indicating to the user that the route in question has scheduled reads
        /// that are beyond the intended date to be read.
        /// </summary>
        /// <param name="Route">Route being selected.</param>
        /// <returns>True if the prompt was positively confirmed (user selected yes), OR if the schedued read date was valid in the first place.</returns>
        public static async Task<bool> PromptForScheduledReadDate(
            Route Route,
            IDialogs dialogs,
            ScheduledReadDateValidationType validationType)
        {
            // validate scheduled read dates
            bool scheduledReadDateIsValid = IsScheduledReadDateValid(Route, validationType);

            // check the current user's role permission
            bool userHasPermission = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.OverrideScheduledReadDateValidation) == RoleAuthorizationType.Enabled;

            // A valid date returns true without checking permission and without any dialog.
            if (!scheduledReadDateIsValid)
            {
                // if the current user has permission to process scheduled read dates out of the window, role permission = allow.
                if (userHasPermission)
                {
                    // allow the current user to continue
                    return !ShouldShowScheduledReadDateMessage(Route.Id) || await dialogs.ConfirmAsync(GetScheduledReadDateConfirm(Route));
                }
                // user does not have permission to process scheduled read dates out of the window

                // unselecting the route.
                Route.IsSelected = false;

                // forcing the notification on the user.
                await dialogs.AlertAsync(GetNotifyScheduledReadDateAlert(Route));

                // For a user without permission the route is unselected and always alerted,
                // regardless of whether it was marked as shown; the result is always false here.
                return false;
            }

            // scheduled read date is valid
            return true;
        }

        /// <summary>
        /// Determines if a route should be available to the user by checking for valid scheduled read dates OR
        /// if the user has supervisor role permission.
        /// </summary>
        /// <param name="Route">Route to be evaluated</param>
        /// <param name="validationType">Type of validation to use</param>
        /// <returns>True if the scheduled read date is valid or if the current user has the permission to ignore the scheduled read date validation</returns>
        public static bool IsRouteAvailableToUser(
            Route Route,
            ScheduledReadDateValidationType validationType)
        {
            // validate scheduled read dates
            bool scheduledReadDateIsValid = IsScheduledReadDateValid(Route, validationType);

            // Permission is looked up only when the date check fails, so a valid date never
            // queries the role manager.
            if (!scheduledReadDateIsValid)
            {
                // check the current user's role permission
                scheduledReadDateIsValid = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.OverrideScheduledReadDateValidation) == RoleAuthorizationType.Enabled;
            }

            // Unlike PromptForScheduledReadDate, this shows no dialog and does not change
            // Route.IsSelected.
            return scheduledReadDateIsValid;
        }
    }
}
