/*
 * Names the profile properties. Most are alert settings grouped as Beep, Flash and Vibrate triples
 * for each event; the rest are trouble prompts and validation and photo options. Values run from
 * zero to thirty-three in declaration order.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ProfilePropertyNames
    {
        /// <summary>
        /// The trailing comments record each implicit value; inserting a member anywhere but the
        /// end shifts every later value.
        /// </summary>
        AckHi1Lo1, //0
	    AckHi2Lo2, //1
	    ConDisconBeep, //2
	    ConDisconFlash, //3
	    ConDisconVibrate, //4
	    ConstantBeep, //5
	    ConstantFlash, //6
	    ConstantVibrate, //7
	    DefaultReadDirection, //8
	    DisplayResetDemandReminderForKeyed, //9
	    ForcedTroubleCodePromptBeep, //10
	    ForcedTroubleCodePromptFlash, //11
	    ForcedTroubleCodePromptVibrate, //12
	    GPSCaptureBeep, //13
	    GPSCaptureFlash, //14
	    GPSCaptureVibrate, //15
	    Hi1Lo1TroublePrompt, //16
	    Hi2Lo2TroublePrompt, //17
	    NoUsageOnActive, //18
	    NoUsageOnActiveTroublePrompt, //19
	    PerformOverflowChecking, //20
	    PromptChangeDirectionsSOD, //21
	    ResetDemandBeep, //22
	    ResetDemandFlash, //23
	    ResetDemandVibrate, //24
	    UsageOnInactive, //25
	    UsageOnInactiveTroublePrompt, //26
	    ValidationFailureBeep, //27
	    ValidationFailureFlash, //28
	    ValidationFailureVibrate, //29
	    DisplayPendingReadOnValidationScreen, //30
	    RequirePhotoValidation, //31
        TamperAlertsforWalkbyAMR, //32
        PIP_FeatureMeterLocationPhotosID //33
    }
}
