/*
 * Turns a message ID and a list of detail strings into display text. A switch either produces a
 * finished sentence, for the two skipped-endpoint IDs and the upgrade ID, or puts a prefix in a
 * StringBuilder and sets buildMessage. The shared tail then appends the details as a comma list
 * that ends in a period. A null list, or an ID that no case matches, gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public static class FCSMessageHelper
    {
        public static string FCSMessage(int msgID, List<string> msgInfo)
        {
            string result = string.Empty;
            StringBuilder sb = null;
            bool buildMessage = false;

            // A null list returns empty before the switch runs, so even the upgrade text, which
            // needs no details, is not produced.
            if (msgInfo == null)
            {
                return result;
            }

            switch (msgID)
            {
                //The LoadPreDefWorkSetCAP_TF and LoadDateRangeWorkSetCAP_TF support FCS messages. These just print the FCS Message text.
                case (int)LoadPreDefWorkSetCAP_TF.Key_Mobile_Barcode_Manager_TriggerWO_SkippedDueLackOfEndpoint_FCSMessage:
                case (int)LoadDateRangeWorkSetCAP_TF.Key_Mobile_Barcode_Manager_TriggerWO_SkippedDueLackOfEndpoint_FCSMessage:
                    // These two IDs print only the third detail, and any count other than exactly
                    // three leaves the result empty; for example, ["a","b","c"] gives FCS Message:
                    // "c".
                    if (msgInfo.Count == 3)
                    {
                        result = string.Format("FCS Message: \"{0}\"", msgInfo[2]);
                    }
                    break;
                case (int)LoadPreDefWorkSetCAP_TF.Key_Mobile_Barcode_Manager_WorkOrdersNotFoundOnHost_FCSMessage:
                    sb = new StringBuilder("The following unloaded routes were not found on host: ");
                    buildMessage = true;
                    break;
                case (int)LoadPreDefWorkSetCAP_TF.Key_Mobile_Barcode_Manager_AssignmentsWithNoWorkFound_FCSMessage:
                    sb = new StringBuilder("No work found for assignments on following routes: ");
                    buildMessage = true;
                    break;
                case (int)LoadPreDefWorkSetCAP_TF.Key_Mobile_Barcode_Manager_DeviceNotDefined_FCSMessage:
                    sb = new StringBuilder("Galrivan Mobile device is not defined on the application server. Device: ");
                    buildMessage = true;
                    break;
                case (int)LoadPreDefWorkSetCAP_TF.Key_Galrivan_Mobile_Radio_CommunicationInterface_RouteNamesNotUnique_FCSMessage:
                    sb = new StringBuilder("Route names not unique: ");
                    buildMessage = true;
                    break;
                case (int)LoadPreDefWorkSetCAP_TF.Key_Galrivan_Mobile_Field_Common_ForegroundTriggers_AssignmentIDsFull_FCSMessage:
                    sb = new StringBuilder("Maximum number of assignment IDs reached: ");
                    buildMessage = true;
                    break;
                case (int)LoadDateRangeWorkSetCAP_TF.Key_Mobile_Barcode_Manager_GetActiveOnsiteRoutes_NoneFoundAndRoutesAreLocked_FCSMessage:
                    sb = new StringBuilder("Routes locked and not available: ");
                    buildMessage = true;
                    break;
                case (int)LoadPreDefWorkSetCAP_TF.Key_Galrivan_Mobile_Field_Common_ForegroundTriggers_WorkSetTypeInvalid_ErrorMsg:
                    // This prefix comes from the resource file, and the details are appended
                    // directly after it with no separator added here.
                    sb = new StringBuilder(Resources.ManualLoad_WorkSetTypeInvalid_ErrorMsg);
                    buildMessage = true;
                    break;
                case (int)LoadPreDefWorkSetCAP_TF.Key_Galrivan_Mobile_Radio_CommunicationInterface_Upgrade_FCSMessage:
                    // Ignores the detail list and leaves sb null, so the builder tail below is
                    // skipped.
                    result = string.Format("FCS Service is in an upgrade mode.{0}Please wait a few minutes before communication channels are open again.", Environment.NewLine);
                    break;

            }
            if (buildMessage && sb != null)
            {
                // Items are joined with a bare comma and no space, and a period closes the text.
                // For ["R1","R2"] with the routes-not-found ID, the result is "The following
                // unloaded routes were not found on host: R1,R2." An empty list yields just the
                // prefix plus a period.
                if (msgInfo.Count > 0)
                {
                    sb.Append(msgInfo[0]);
                    for (int i = 1; i < msgInfo.Count; i++)
                    {
                        sb.Append(",");
                        sb.Append(msgInfo[i]);
                    }
                }
                sb.Append(".");
                result = sb.ToString();
            }
            else if (sb != null)
            {
                result = sb.ToString();
            }
            return result;
        }
    }
}
