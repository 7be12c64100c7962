/*
 * Pairs string keys with default English alert and label text. AppStringType holds the keys as
 * constants, and AppDefaultStrings builds two lookup tables from them. Messages maps a key to a
 * heading and body pair, and Labels maps a key to a single text. Many texts carry composite-format
 * placeholders such as {0} and {1}, which a caller fills with string.Format before showing them.
 * Both tables are rebuilt on every property read, so nothing is cached, and changes a caller makes
 * to a returned table are lost on the next read.
 */
using System;
using System.Collections.Generic;
using Smartphone.Core.Business;

namespace Smartphone.Core.Framework
{
    /// <summary>
    /// Each constant's value is a lookup key into AppDefaultStrings, not text for display, and most
    /// values repeat the constant's name. Because they are const, the values are copied into any
    /// code that uses them when that code is compiled, so changing a value means rebuilding callers
    /// in other assemblies.
    /// </summary>
    public class AppStringType
    {
		#region Static Fields and Constants

		//Alerts
		//Alerts .. Messages
		public const string InvalidDataMessage = "InvalidDataMessage";
		/// <summary>
		/// The three application-change keys have fixed texts with no placeholders.
		/// </summary>
		public const string ApplicationUpdatedMessage = "ApplicationUpdatedMessage";
		public const string ApplicationRemovedMessage = "ApplicationRemovedMessage";
		public const string ApplicationSetChangedMessage = "ApplicationSetChangedMessage";
		/// <summary>
		/// The Messages table keys this entry with a literal string equal to this value rather than
		/// with the constant, so the two must stay identical or lookups by the constant miss. The
		/// body takes a count: 5 gives "Are you sure you want to cancel 5 scans?".
		/// </summary>
		public const string CancelScansMessage = "CancelScansMessage";
		/// <summary>
		/// The body also takes the scan count in {0}, worded like the cancel text.
		/// </summary>
		public const string SaveScansMessage = "SaveScansMessage";
		/// <summary>
		/// The body takes a count in {0} and a record kind in {1}: 4 and "asset" give "4 asset
		/// records have been removed".
		/// </summary>
		public const string NotificationDeleteMessage = "NotificationDeleteMessage";
		/// <summary>
		/// Takes the same two arguments as the delete text. The add text puts "new" before the
		/// kind, so 2 and "job" give "2 new job records have been received".
		/// </summary>
		public const string NotificationUpdateMessage = "NotificationUpdateMessage";
		public const string NotificationAddMessage = "NotificationAddMessage";
		/// <summary>
		/// The established and stopped keys share one heading and differ only in body text.
		/// </summary>
		public const string NetworkSyncEstablishedMessage = "NetworkSyncEstablishedMessage";
		public const string NetworkSyncStoppedMessage = "NetworkSyncStoppedMessage";
		public const string MappingUnsupportedMessage = "MappingUnsupportedMessage";
		public const string CameraDisabledMessage = "CameraDisabledMessage";
		/// <summary>
		/// The body puts the service's error text in {0}, while the missing-services key below
		/// takes no arguments.
		/// </summary>
		public const string GooglePlayErrorMessage = "GooglePlayErrorMessage";
		public const string GooglePlayMissingMessage = "GooglePlayMissingMessage";
		/// <summary>
		/// The five permission info keys share the heading "Permission Required" and have fixed
		/// bodies.
		/// </summary>
		public const string StoragePermissionInfoMessage = "StoragePermissionInfoMessage";
		public const string CalendarPermissionInfoMessage = "CalendarPermissioninfoMessage";
		public const string CameraPermissionInfoMessage = "CameraPermissionInfoMessage";
		public const string LocationPermissionInfoMessage = "LocationPermissionInfoMessage";
		public const string PhonePermissionInfoMessage = "PhonePermissionInfoMessage";
		/// <summary>
		/// Survey keys follow; only the format and missing-data bodies take arguments.
		/// </summary>
		public const string CancelSurveyMessage = "CancelSurveyMessage";
		public const string InvalidSurveyBarcodeMessage = "InvalidSurveyBarcodeMessage";
		/// <summary>
		/// The body takes a question number in {0} and a second question detail in {1}.
		/// </summary>
		public const string SurveyInvalidFormatMessage = "SurveyInvalidFormatMessage";
		/// <summary>
		/// Takes the same two arguments as the format text: 3 and "Serial" give "You must enter
		/// data for question 3 (Serial)".
		/// </summary>
		public const string SurveyMissingDataMessage = "SurveyMissingDataMessage";
		public const string SurveyFailedQuestionDataMessage = "SurveyFailedQuestionDataMessage";
		/// <summary>
		/// This value and the next drop the Message suffix of their names, so the key text has to
		/// come from the constant rather than be written out.
		/// </summary>
		public const string ConfirmAnnotatedImageClearMessage = "ConfirmAnnotatedImageClear";
		public const string ConfirmAnnotatedImageSaveMessage = "ConfirmAnnotatedImageSave";
		/// <summary>
		/// The body puts the launch error text in {0}.
		/// </summary>
		public const string EvsanixErrorMessage = "EvsanixErrorMessage";
		public const string InvalidIDSConnectionMessage = "InvalidIDSConnectionMessage";

		//Alerts .. Labels
		public const string SwitchAppLabel = "SwitchAppLabel";
		public const string NextLabel = "NextLabel";
		public const string ProvisioningLabel = "ProvisioningLabel";
		public const string AboutLabel = "AboutLabel";
		public const string ScanCountLabel = "ScanCountLabel";
		public const string OKLabel = "OKLabel";
		public const string CancelLabel = "CancelLabel";
		public const string YesLabel = "YesLabel";
		public const string NoLabel = "NoLabel";
		public const string OptionsLabel = "OptionsLabel";
		public const string BackLabel = "BackLabel";
		public const string MapViewLabel = "MapViewLabel";
		public const string LoadingDirectionsLabel = "LoadingDirectionsLabel";
		public const string DirectionsLabel = "DirectionsLabel";
		/// <summary>
		/// The text formats a distance to two decimals and a time in the current culture's short
		/// time pattern: 12.346 and 14:30 give "Distance: 12.35 km    ETA: 14:30" under a culture
		/// whose short time is HH:mm.
		/// </summary>
		public const string DistanceEtaLabel = "DistanceEtaLabel";
		public const string SaveLabel = "SaveLabel";
		public const string ScanLabel = "ScanLabel";
		/// <summary>
		/// The text takes the count in {0}: 7 gives "7 barcodes scanned".
		/// </summary>
		public const string BarcodesScannedLabel = "BarcodesScannedLabel";
		/// <summary>
		/// Although it sits among the labels, this key's entry is in the Messages table, so it has
		/// a heading and body and no Labels entry.
		/// </summary>
		public const string DatabaseErrorDetected = "DatabaseErrorDetected";
		public const string DoneLabel = "DoneLabel";
		public const string ConfirmLabel = "ConfirmLabel";
		public const string KeepScansLabel = "KeepScansLabel";
		public const string LoadingApplicationLabel = "LoadingApplicationLabel";
		public const string MapActivityTitleLabel = "MapActivityTitleLabel";
		public const string PrintActivityTitleLabel = "PrintActivityTitleLabel";
		public const string LoadingPrinterLabel = "LoadingPrinterLabel";
		public const string BlueToothErrorLabel = "BlueToothErrorLabel";
		public const string ArDetectingSurface = "ArDetectingSurface";
		public const string ArTapContent = "ArTapContent";
		public const string ArBoxChange = "ArBoxChange";
		/// <summary>
		/// The text takes one value in {0}, placed after "Please wait for tracking - ".
		/// </summary>
		public const string ArPleaseWait = "ArPleaseWait";
		public const string ScannerDisabled = "ScannerDisabled";
		public const string GpsUpdateNotification = "GpsUpdateNotification";
		public const string GpsNotificationDescription = "GpsNotificationDescription";
		public const string GpsNotificationMessage = "GpsNotificationMessage";
		/// <summary>
		/// The channel label values drop the ChannelLabel suffix. Their Labels texts are "Push
		/// notification" and "High Priority Push notification".
		/// </summary>
		public const string PushNotificationChannelLabel = "PushNotification";
		public const string HighPushNotificationChannelLabel = "HighPushNotification";
		public const string AlarmNotificationDescription = "AlarmNotificationDescription";
		public const string AlarmNotificationMessage = "AlarmNotificationMessage";
		public const string AlarmNotificationChannelLabel = "AlarmNotificationChannelLabel";

		public const string DefaultErrorLabel = "DefaultErrorLabel";
		public const string ForceLogoffLabel = "ForceLogoffLabel";
		public const string InsufficientPermissionTitle = "InsufficientPermissionTitle";
		/// <summary>
		/// This key is in both tables with different text. Messages gives a short heading and body,
		/// and Labels gives a longer sentence about the file permission, so the text shown depends
		/// on which table a caller reads.
		/// </summary>
		public const string InsufficientPermissionMessage = "InsufficientPermissionMessage";

		/// <summary>
		/// Both texts, like the Labels text for InsufficientPermissionMessage, join "permission has
		/// not" with non-breaking spaces (U+00A0), so a wrapping text view keeps those words on one
		/// line.
		/// </summary>
		public const string InsufficientPermissionLocationMessage = "InsufficientPermissionLocationMessage";
		public const string InsufficientPermissionCameraMessage = "InsufficientPermissionCameraMessage";

		/// <summary>
		/// The printer connection keys have plain Labels texts with no placeholders.
		/// </summary>
		public const string BTPrinterNotConnectedTitle = "BTPrinterNotConnectedTitle";
		public const string BTPrinterNotConnectedMessage = "BTPrinterNotConnectedMessage";
		public const string BrotherPrinterNotConnectedMessage = "BrotherPrinterNotConnectedMessage";

		/// <summary>
		/// The printer status keys from here through the failed-to-open key live in the Messages
		/// table and share the heading "Error". Most of their bodies put "\n" before the status so
		/// it shows on a second line.
		/// </summary>
		public const string PrinterLanguageErrorMessage = "PrinterLanguageErrorMessage";
		public const string PrinterHeadColdMessage = "PrinterHeadColdMessage";
		public const string PrinterHeadTooHotMessage = "PrinterHeadTooHotMessage";
		public const string PrinterHeadOpenMessage = "PrinterHeadOpenMessage";
		public const string PrinterPaperOutMessage = "PrinterPaperOutMessage";
		public const string PrinterPartialFormatInProgressMessage = "PrinterPartialFormatInProgressMessage";
		public const string PrinterPausedMessage = "PrinterPausedMessage";
		public const string PrinterReceiveBufferFullMessage = "PrinterReceiveBufferFullMessage";
		public const string PrinterRibbonOutMessage = "PrinterRibbonOutMessage";
		public const string PrinterLanguageNotSetErrorMessage = "PrinterLanguageNotSetErrorMessage";
		public const string PrinterFailedToOpenMessage = "PrinterFailedToOpenMessage";

		/// <summary>
		/// The card payment keys have fixed Labels texts with no placeholders.
		/// </summary>
		public const string MissingCardDetailsMessage = "MissingCardDetailsMessage";
		public const string MissingPublicKeyMessage = "MissingPublicKeyMessage";
		public const string PresentCardPaymentMessage = "PresentCardPaymentMessage";

		public const string FingerPrintCapturedTitle = "FingerPrintCapturedTitle";

		/// <summary>
		/// The profiler keys map to one-word texts: Profiler, Start, Stop, View, Dump and Clear.
		/// </summary>
		public const string ProfilerLabel = "ProfilerLabel";
		public const string StartProfilingLabel = "StartProfilingLabel";
		public const string StopProfilingLabel = "StopProfilingLabel";
		public const string ViewProfilingLabel = "ViewProfilingLabel";
		public const string DumpProfilingLabel = "DumpProfilingLabel";
		public const string ClearProfilingLabel = "ClearProfilingLabel";

		/// <summary>
		/// nameof yields the constant's own name, so renaming the constant also changes its key
		/// value. Both tables refer to the constant and follow a rename, but any stored or literal
		/// copy of the old key stops matching.
		/// </summary>
		public const string TakePhotoLabel = nameof(TakePhotoLabel);
		public const string AnnotateImageLabel = nameof(AnnotateImageLabel);
		public const string PleaseSelectLabel = nameof(PleaseSelectLabel);
		/// <summary>
		/// Unlike its neighbours, this value is not the constant's name; the key is
		/// "EnterLabelText".
		/// </summary>
		public const string EnterLabelTextPrompt = "EnterLabelText";
		public const string SelectPhotoLabel = nameof(SelectPhotoLabel);

		/// <summary>
		/// Both location keys use nameof, so their key values equal their names.
		/// </summary>
		public const string LocationPermissionLabel = nameof(LocationPermissionLabel);
		public const string LocationPermissionExplanationMessage = nameof(LocationPermissionExplanationMessage);

		#endregion



	}

	/// <summary>
	/// Supplies the default text for the AppStringType keys through its two properties.
	/// </summary>
	public static class AppDefaultStrings
	{
		#region Static Properties + Methods

		/// <summary>
		/// In each value, the first item reads as a heading and the second as body text. An entry
		/// whose key repeats one already present makes the collection initializer throw
		/// ArgumentException on every read of this property, not at startup.
		/// </summary>
		public static Dictionary<string, Tuple<string, string>> Messages
		{
			// Builds a fresh 42-entry dictionary on each read, so a caller that looks up many keys
			// should keep one instance rather than read the property for each lookup.
			get
			{
				// Bodies with placeholders need at least as many format arguments as the highest
				// index plus one. For example, string.Format on the add-notification body with a
				// single argument throws FormatException because {1} has no value. The indexer
				// throws KeyNotFoundException for keys without an entry here, such as the label
				// keys.
				return new Dictionary<string, Tuple<string, string>>
				{
					{"CancelScansMessage", new Tuple<string, string>("Cancel Scans", "Are you sure you want to cancel {0} scans?") },
					{AppStringType.SaveScansMessage, new Tuple<string, string>("Save Scans", "Are you sure you want to save {0} scans?")},
					{AppStringType.NotificationDeleteMessage, new Tuple<string, string>("Data Update", "{0} {1} records have been removed")},
					{AppStringType.NotificationUpdateMessage, new Tuple<string, string>("Data Update", "{0} {1} updates have been received")},
					{AppStringType.NotificationAddMessage, new Tuple<string, string>("Data Update", "{0} new {1} records have been received")},
					{AppStringType.InvalidDataMessage, new Tuple<string, string>("Invalid Data", "Some form data is invalid. Please correct these errors before continuing.")},
					{AppStringType.ApplicationUpdatedMessage, new Tuple<string, string>("Application Changed", "The current application has been updated")},
					{AppStringType.ApplicationRemovedMessage, new Tuple<string, string>("Application Removed", "You no longer have access to the current application")},
					{AppStringType.ApplicationSetChangedMessage, new Tuple<string, string>("Applications Changed", "Applications on your device have been updated")},
					{AppStringType.NetworkSyncEstablishedMessage,new Tuple<string, string>("BackgroundColor Sync Notification", "Network connection established: background sync starting")},
					{AppStringType.NetworkSyncStoppedMessage,new Tuple<string, string>("BackgroundColor Sync Notification", "Network connection lost: background sync stopping")},
					{AppStringType.MappingUnsupportedMessage, new Tuple<string, string>("Maps Unavailable", "Mapping is not supported on this platform.")},
					{AppStringType.CameraDisabledMessage, new Tuple<string, string>("Camera Unavailable", "Camera permission not enabled. Please enable this in your device settings.")},
					{AppStringType.DatabaseErrorDetected, new Tuple<string, string>("Database Error", "A database error has been detected. Please close and relaunch the application.")},
					{AppStringType.GooglePlayErrorMessage, new Tuple<string, string>("Google Play Services", "Google play services have returned the following error: {0}. Until this is resolved, fused location services and mapping will be unavailable")},
					{AppStringType.GooglePlayMissingMessage, new Tuple<string, string>("Mapping error", "Unfortunately we are unable to display a map this may be because your device doesn't have the google play services installed")},
					{AppStringType.InsufficientPermissionMessage, new Tuple<string, string>("Insufficient permissions", "Permissions not granted by user.")},
					{AppStringType.StoragePermissionInfoMessage, new Tuple<string, string>("Permission Required", "MobileSTAR requires the file permission for storing photos, generating PDF files and sending emails.")},
					{AppStringType.CalendarPermissionInfoMessage, new Tuple<string, string>("Permission Required", "MobileSTAR requires the calendar permission for creating and deleting events on the calendar.")},
					{AppStringType.CameraPermissionInfoMessage, new Tuple<string, string>("Permission Required", "MobileSTAR requires the photo and file permission for taking photos and scanning barcodes.")},
					{AppStringType.LocationPermissionInfoMessage, new Tuple<string, string>("Permission Required", "MobileSTAR requires the location permission for GPS tracking and geofencing.")},
					{AppStringType.PhonePermissionInfoMessage, new Tuple<string, string>("Permission Required", "MobileSTAR requires the phone permission for capturing device details.")},
					{AppStringType.InvalidIDSConnectionMessage, new Tuple<string, string>("Cannot connect", "Cannot establish a connection to the identity server.")},

					{AppStringType.CancelSurveyMessage, new Tuple<string, string>("Confirm Cancel", "Are you sure you want to cancel this survey?")},
					{AppStringType.InvalidSurveyBarcodeMessage, new Tuple<string, string>("Invalid Barcode", "The scanned barcode matches no valid masks for this survey.")},
					{AppStringType.SurveyInvalidFormatMessage, new Tuple<string, string>("Invalid Data", "The value does not match the required format for question {0} ({1})")},
					{AppStringType.SurveyMissingDataMessage, new Tuple<string, string>("Invalid Data", "You must enter data for question {0} ({1})")},
					{AppStringType.SurveyFailedQuestionDataMessage, new Tuple<string, string>("Invalid Data", "Your check will be failed due to one or more answers provided. Are you sure you want to continue?")},
					{AppStringType.ConfirmAnnotatedImageClearMessage, new Tuple<string, string>("Confirm Clear", "Are you sure you want to remove all annotations?")},
					{AppStringType.ConfirmAnnotatedImageSaveMessage, new Tuple<string, string>("Confirm Save", "Are you sure you want to save these annotations?")},
					{AppStringType.EvsanixErrorMessage, new Tuple<string, string>("Evsanix Error", "Error launching Evsanix: {0}")},
					{AppStringType.PrinterLanguageErrorMessage, new Tuple<string, string>("Error","Switching printer to ZPL Control Language.") },
					{AppStringType.PrinterHeadColdMessage, new Tuple<string, string>("Error","The printer is not ready.\nStatus: The head is cold.") },
					{AppStringType.PrinterHeadTooHotMessage, new Tuple<string, string>("Error","The printer is not ready.\nStatus: The head is too hot.") },
					{AppStringType.PrinterHeadOpenMessage, new Tuple<string, string>("Error","The printer is not ready.\nStatus: The head is open.") },
					{AppStringType.PrinterPaperOutMessage, new Tuple<string, string>("Error","The printer is not ready.\nStatus: Insufficient paper.") },
					{AppStringType.PrinterPartialFormatInProgressMessage, new Tuple<string, string>("Error","The printer is not ready.\n Status: There is a partial format in progress.") },
					{AppStringType.PrinterPausedMessage, new Tuple<string, string>("Error","The printer is not ready.\nStatus: The printer is paused.") },
					{AppStringType.PrinterReceiveBufferFullMessage, new Tuple<string, string>("Error","The printer is not ready.\nStatus: The receive buffer is full.") },
					{AppStringType.PrinterRibbonOutMessage, new Tuple<string, string>("Error","The printer is not ready.\nStatus: Insufficient ribbon.") },
					{AppStringType.PrinterLanguageNotSetErrorMessage, new Tuple<string, string>("Error","Printer language not set. Not a ZPL printer.") },
					{AppStringType.PrinterFailedToOpenMessage, new Tuple<string, string>("Error", "Failed to open a connection with the printer. Please check printer.")},
				};
			}
		}
		

        /// <summary>
        /// Follows the same pattern as Messages but with one text per key; a repeated key likewise
        /// throws ArgumentException when the property is read.
        /// </summary>
        public static Dictionary<string, string> Labels
		{
			// Also rebuilt on each read, so entries a caller adds or changes do not persist.
			get
			{
				// A format specifier inside a placeholder applies to its argument. {0:F2} rounds a
				// number to two decimals, and {1:t} needs a DateTime or DateTimeOffset to give a
				// short time; a string argument in either place is printed unchanged.
				return new Dictionary<string, string>
				{
					{AppStringType.SwitchAppLabel, "Switch App"},
					{AppStringType.NextLabel, "Next"},
					{AppStringType.ProvisioningLabel, "Provisioning"},
					{AppStringType.AboutLabel, "About"},
					{AppStringType.ScanCountLabel, "Scan Count:"},
					{AppStringType.ScanLabel, "Scan"},
					{AppStringType.OKLabel, "OK"},
					{AppStringType.CancelLabel, "Cancel"},
					{AppStringType.YesLabel, "Yes"},
					{AppStringType.NoLabel, "No"},
					{AppStringType.OptionsLabel, "Options"},
					{AppStringType.BackLabel, "Back"},
					{AppStringType.MapViewLabel, "Map View"},
					{AppStringType.LoadingDirectionsLabel, "Loading directions..."},
					{AppStringType.DirectionsLabel, "Directions"},
					{AppStringType.DistanceEtaLabel, "Distance: {0:F2} km    ETA: {1:t}"},
					{AppStringType.SaveLabel, "Save"},
					{AppStringType.BarcodesScannedLabel, "{0} barcodes scanned"},
					{AppStringType.DoneLabel, "Done"},
					{AppStringType.ConfirmLabel, "Confirm"},
					{AppStringType.KeepScansLabel, "You have scanned barcodes, would you like to keep these scans?"},
					{AppStringType.LoadingApplicationLabel, "Loading Application"},
					{AppStringType.MapActivityTitleLabel, "Map"},
					{AppStringType.PrintActivityTitleLabel, "Print" },
					{AppStringType.LoadingPrinterLabel," Loading Printer... " },
					{AppStringType.BlueToothErrorLabel, "Turning on bluetooth failed" },
					{AppStringType.ArDetectingSurface, "Attempting to detect plane surface..."},
					{AppStringType.ArTapContent, "Please tap the contents"},
					{AppStringType.ArBoxChange, "Use the buttons to select the correct size box"},
					{AppStringType.ArPleaseWait, "Please wait for tracking - {0}"},

					{AppStringType.ScannerDisabled, "Tap screen to resume scanning"},
					{AppStringType.GpsUpdateNotification, "GPS location update"},
					{AppStringType.GpsNotificationDescription, "Update Current location"},
					{AppStringType.GpsNotificationMessage, "Location update service is running."},
					{AppStringType.PushNotificationChannelLabel, "Push notification"},
					{AppStringType.HighPushNotificationChannelLabel, "High Priority Push notification"},
					{AppStringType.AlarmNotificationDescription, "Wake device CPU up"},
					{AppStringType.AlarmNotificationMessage, "Server synchronization service is running."},
					{AppStringType.AlarmNotificationChannelLabel, "AlarmManager notification"},
					{AppStringType.DefaultErrorLabel, "Please enter valid data"},

					{AppStringType.ForceLogoffLabel, "You have been logged out because you cannot be logged onto multiple devices at the same time."},
					{AppStringType.InsufficientPermissionTitle, "Insufficient permissions"},
					{AppStringType.InsufficientPermissionMessage, "The application cannot be started as the file permission\u00A0has\u00A0not been granted. This is required for functions such as capturing photos."},

					{AppStringType.InsufficientPermissionLocationMessage, "The application cannot be started as the location permission\u00A0has\u00A0not been granted. This is required for functions such as GPS tracking."},
					{AppStringType.InsufficientPermissionCameraMessage, "The application cannot be started as the camera permission\u00A0has\u00A0not been granted. This is required for using a in-built scanner."},

					{AppStringType.BTPrinterNotConnectedTitle, "Printer not connected"},
					{AppStringType.BTPrinterNotConnectedMessage, "Bluetooth printer is not connected."},
					{AppStringType.BrotherPrinterNotConnectedMessage, "Please pair with a printer before printing."},

					{AppStringType.MissingCardDetailsMessage, "Missing some card details. Please provide all necessary details."},
					{AppStringType.MissingPublicKeyMessage, "Missing public key. Please contact your supervisor."},
					{AppStringType.PresentCardPaymentMessage, "Please present the credit card to be scanned."},

					{AppStringType.FingerPrintCapturedTitle, "Finger Print Captured."},

					{AppStringType.ProfilerLabel, "Profiler"},
					{AppStringType.StartProfilingLabel, "Start"},
					{AppStringType.StopProfilingLabel, "Stop"},
					{AppStringType.ViewProfilingLabel, "View"},
					{AppStringType.DumpProfilingLabel, "Dump"},
					{AppStringType.ClearProfilingLabel, "Clear"},

					{AppStringType.TakePhotoLabel, "Take Photo"},
					{AppStringType.AnnotateImageLabel, "Annotate Image"},
					{AppStringType.PleaseSelectLabel, "Please Select..."},
					{AppStringType.EnterLabelTextPrompt, "Enter label text"},
					{AppStringType.SelectPhotoLabel, "Select Photo"},

					{AppStringType.LocationPermissionLabel, "Location Permission"},
					{AppStringType.LocationPermissionExplanationMessage, "Allow MobileSTAR to use the device location all of the time, so that MobileSTAR is able to access the location while in the background for tracking purposes. The location will only be accessed while using the application."},
				};
			}
		}

		

        #endregion
    }
}
