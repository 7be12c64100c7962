using System.Collections.Generic;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Framework
{
    /// <summary>
    /// Provides a wrapper around the configuration manager access for messages.
    /// </summary>
	public static class AppMessages
    {
        /// <summary>
        /// Get the configuration manager associated with the application.
        /// </summary>
        private static IConfigurationManager _cm = null;
        /// <summary>
        /// All getters below go through this property rather than reading _cm, so that the lookup
        /// runs before first use. Read directly, _cm stays null until some getter here has run
        /// once.
        /// </summary>
        private static IConfigurationManager ConfigurationManager
		{
			get
			{
                // The first non-null result from ServiceRegistry is stored in _cm and kept for as
                // long as the process runs. A configuration manager registered later is never seen
                // by this class. A null result is not stored, so the registry is asked again on
                // each access until it returns an instance. While it stays null, every getter here
                // throws a NullReferenceException when it calls through it.
                return _cm ?? (_cm = ServiceRegistry.RequestService<IConfigurationManager>());
			}
		}

        #region messages
		/// <summary>
        /// Get the list of messages to display if invalid data is detected.
        /// </summary>
		public static List<DynamicControlMessage> InvalidDataMessages
		{
			get
			{
				// Nothing is cached per key. Each read of one of these properties calls
				// GetAppMessages again, so reading the same property twice repeats the lookup. The
				// string passed is the configuration key, and it does not always match the
				// property name. Search by the key when tracing where a message comes from.
				return ConfigurationManager.GetAppMessages("InvalidDataMessage");
			}
		}

        /// <summary>
        /// Get the list of messages to display after updating the app set.
        /// </summary>
        public static List<DynamicControlMessage> ApplicationUpdatedMessages
        {
            get
            {
                return ConfigurationManager.GetAppMessages("ApplicationUpdatedMessage");
            }
        }
        
		/// <summary>
        /// Get the list of messages to display if the current app set is removed.
        /// </summary>
        public static List<DynamicControlMessage> CurrentApplicationRemovedMessages
        {
            get
            {
                // The key here is "ApplicationRemovedMessage", with no "Current" prefix, so
                // configuration must use that name rather than the property name.
                return ConfigurationManager.GetAppMessages("ApplicationRemovedMessage");
            }
        }

		/// <summary>
        /// Get the list of messages to display if the current app set name changes.
        /// </summary>
		public static List<DynamicControlMessage> ApplicationSetChangedMessages
		{
			get
			{
                return ConfigurationManager.GetAppMessages("ApplicationSetChangedMessage");
			}
		}

        /// <summary>
        /// Get the list of messages to display when a network connection is established.
        /// </summary>
        public static List<DynamicControlMessage> NetworkSyncEstablishedMessages
        {
            get
            {
                return ConfigurationManager.GetAppMessages("NetworkSyncEstablishedMessage");
            }
        }

        /// <summary>
        /// Get the list of messages to display if the network connection is lost.
        /// </summary>
        public static List<DynamicControlMessage> NetworkSyncLostMessages
        {
            get
            {
                // The property is named "Lost", but the key it reads is
                // "NetworkSyncStoppedMessage". Renaming either one on its own changes which entry
                // is found.
                return ConfigurationManager.GetAppMessages("NetworkSyncStoppedMessage");
            }
        }

        /// <summary>
        /// The message to display if a mapping provider is not supported.
        /// </summary>
        public static List<DynamicControlMessage> NoMappingProviderMessages
        {
            get
            {
                // The property reads the "MappingUnsupportedMessage" entry, whose name shares no
                // words with NoMappingProviderMessages.
                return ConfigurationManager.GetAppMessages("MappingUnsupportedMessage");
            }
        }

        /// <summary>
        /// The message to display if the camera is disabled.
        /// </summary>
        public static List<DynamicControlMessage> NoCameraAllowedMessages
        {
            get
            {
                // The property reads the "CameraDisabledMessage" entry, whose name shares no words
                // with NoCameraAllowedMessages.
                return ConfigurationManager.GetAppMessages("CameraDisabledMessage");
            }
        }

		/// <summary>
		/// The message to display when a user tries to scan add data in sync push v2
		/// </summary>
		public static List<DynamicControlMessage> NotificationAddRecordsMessage
		{
			get
			{
                // The three notification properties read keys without the "Records" part of their
                // names, for example "NotificationAddMessage" for NotificationAddRecordsMessage.
                return ConfigurationManager.GetAppMessages("NotificationAddMessage");
			}
		}

		/// <summary>
        /// The message to display when a user tries to scan update data that exits in sync push v2
		/// </summary>
		public static List<DynamicControlMessage> NotificationUpdateRecordsMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("NotificationUpdateMessage");
			}
		}

		/// <summary>
        /// The message to display when a user tries to scan something that signals to delete some entries in sync push v2
		/// </summary>
		public static List<DynamicControlMessage> NotificationDeleteRecordsMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("NotificationDeleteMessage");
			}
		}

        /// <summary>
        /// The message to display for saving scans.
        /// </summary>
        public static List<DynamicControlMessage> SaveScansMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("SaveScansMessage");
            }
        }

        /// <summary>
        /// The message to display for canceling scans.
        /// </summary>
        public static List<DynamicControlMessage> CancelScansMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("CancelScansMessage");
            }
        }
        public static List<DynamicControlMessage> GooglePlayErrorMessage
        {
            get
            {
                // From here to the end of the region, properties without a summary follow the same
                // pattern. For these the key is the property name with no extra prefix or suffix.
                return ConfigurationManager.GetAppMessages("GooglePlayErrorMessage");
            }
        }

        public static List<DynamicControlMessage> GooglePlayMissingMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("GooglePlayMissingMessage");
            }
        }

        public static List<DynamicControlMessage> StoragePermissionInfoMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("StoragePermissionInfoMessage");
            }
        }

        public static List<DynamicControlMessage> CalendarPermissionInfoMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("CalendarPermissioninfoMessage");
            }
        }

        public static List<DynamicControlMessage> CameraPermissionInfoMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("CameraPermissionInfoMessage");
            }
        }

        public static List<DynamicControlMessage> LocationPermissionInfoMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("LocationPermissionInfoMessage");
            }
        }

        public static List<DynamicControlMessage> PhonePermissionInfoMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("PhonePermissionInfoMessage");
            }
        }

        /// <summary>
        /// The message to display for canceling survey.
        /// </summary>
        public static List<DynamicControlMessage> CancelSurveyMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("CancelSurveyMessage");
            }
        }

        /// <summary>
        /// The message to display when an Invalid Barcode is scanned or entered.
        /// </summary>
        public static List<DynamicControlMessage> InvalidSurveyBarcodeMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("InvalidSurveyBarcodeMessage");
            }
        }

        /// <summary>
        /// The message to display when the survey data is in an incorrect format.
        /// </summary>
        public static List<DynamicControlMessage> SurveyInvalidFormatMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("SurveyInvalidFormatMessage");
            }
        }

        /// <summary>
        /// The message to display when the survey data is missing.
        /// </summary>
        public static List<DynamicControlMessage> SurveyMissingDataMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("SurveyMissingDataMessage");
            }
        }

        /// <summary>
        /// The message to display if the survey has a failed question, but doesn't have failed question data.
        /// </summary>
        public static List<DynamicControlMessage> SurveyFailedQuestionDataMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("SurveyFailedQuestionDataMessage");
            }
        }

        /// <summary>
        /// Get the list of messages to display when a user has the option to clear an annotated image.
        /// </summary>
        public static List<DynamicControlMessage> ConfirmAnnotatedImageClearMessage
        {
            get
            {
                // The two annotated-image confirmation keys have no "Message" suffix, unlike the
                // properties that read them.
                return ConfigurationManager.GetAppMessages("ConfirmAnnotatedImageClear");
            }
        }

        /// <summary>
        /// Get the list of messages to display when a user has the option to save an annotated image.
        /// </summary>
        public static List<DynamicControlMessage> ConfirmAnnotatedImageSaveMessage
        {
            get
            {
                return ConfigurationManager.GetAppMessages("ConfirmAnnotatedImageSave");
            }
        }

		/// <summary>
		/// The message to display if there are issues with the evsanix scanner.
		/// </summary>
		public static List<DynamicControlMessage> EvsanixErrorMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("EvsanixErrorMessage");
			}
		}

		/// <summary>
        /// The message to display to indicate that no IDS connection is available.
		/// </summary>
		public static List<DynamicControlMessage> InvalidIDSConnectionMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("InvalidIDSConnectionMessage");
			}
		}

		/// <summary>
        /// The message to display if the database is detected to have an error.
		/// </summary>
		public static List<DynamicControlMessage> DatabaseErrorDetected
		{
			get
			{
                // This property name has no "Message" suffix and matches its key,
                // "DatabaseErrorDetected", exactly.
                return ConfigurationManager.GetAppMessages("DatabaseErrorDetected");
            }
		}

        /// <summary>
        /// The message if the printer language is not set
        /// </summary>
		public static List<DynamicControlMessage> PrinterLanguageNotSetErrorMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterLanguageNotSetErrorMessage");
			}
		}

        /// <summary>
        /// The message is the printer returns a bad language command
        /// </summary>
		public static List<DynamicControlMessage> PrinterLanguageErrorMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterLanguageErrorMessage");
			}
		}

        /// <summary>
        /// The message is the printer head is cold
        /// </summary>
		public static List<DynamicControlMessage> PrinterHeadColdMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterHeadColdMessage");
			}
		}

        /// <summary>
        /// The message is the printer head is too hot
        /// </summary>
		public static List<DynamicControlMessage> PrinterHeadTooHotMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterHeadTooHotMessage");
			}
		}

        /// <summary>
        /// The message is the printer head is open
        /// </summary>
		public static List<DynamicControlMessage> PrinterHeadOpenMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterHeadOpenMessage");
			}
		}

        /// <summary>
        /// The message when printing with an empty printer
        /// </summary>
		public static List<DynamicControlMessage> PrinterPaperOutMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterPaperOutMessage");
			}
		}

        /// <summary>
        /// The message when a partial format is in progress on the printer
        /// </summary>
		public static List<DynamicControlMessage> PrinterPartialFormatInProgressMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterPartialFormatInProgressMessage");
			}
		}

        /// <summary>
        /// The message for when the printer is paused
        /// </summary>
		public static List<DynamicControlMessage> PrinterPausedMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterPausedMessage");
			}
		}

        /// <summary>
        /// The message when the printers receive buffer fills up
        /// </summary>
		public static List<DynamicControlMessage> PrinterReceiveBufferFullMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterReceiveBufferFullMessage");
			}
		}

        /// <summary>
        /// The message when the printer ribbon is out
        /// </summary>
		public static List<DynamicControlMessage> PrinterRibbonOutMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterRibbonOutMessage");
			}
		}

        /// <summary>
        /// The message if there is some issue connecting to the printer
        /// </summary>
		public static List<DynamicControlMessage> PrinterFailedToOpenMessage
		{
			get
			{
                return ConfigurationManager.GetAppMessages("PrinterFailedToOpenMessage");
			}
		}
        #endregion


		#region labels
		/// <summary>
        /// The label to display on the button to switch app sets.
		/// </summary>
        public static List<DynamicControlLabel> SwitchAppLabels
        {
            get
            {
                // Entries in this region go through GetAppLabels and return DynamicControlLabel,
                // not DynamicControlMessage. Moving a property between the two regions means
                // changing both the method and the return type, so callers that hold the old list
                // type stop compiling. Several entries further down are named "...Message" but are
                // still labels.
                return ConfigurationManager.GetAppLabels("SwitchAppLabel");
            }
        }

		/// <summary>
		/// The label to display on the button to move to the next screen.
		/// </summary>
        public static List<DynamicControlLabel> NextLabels
        {
            get
            {
                // Most label properties here are plural or singular by habit only. Each returns a
                // whole list regardless of its name.
                return ConfigurationManager.GetAppLabels("NextLabel");
            }
        }

        public static List<DynamicControlLabel> ScanLabels
        {
            get
            {
                return ConfigurationManager.GetAppLabels("ScanLabel");
            }
        }

        public static List<DynamicControlLabel> ProvisioningLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("ProvisioningLabel");
            }
        }

        public static List<DynamicControlLabel> AboutLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("AboutLabel");
            }
        }

        public static List<DynamicControlLabel> OKLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("OKLabel");
            }
        }

        public static List<DynamicControlLabel> CancelLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("CancelLabel");
            }
        }

        public static List<DynamicControlLabel> YesLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("YesLabel");
            }
        }

        public static List<DynamicControlLabel> NoLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("NoLabel");
            }
        }

		public static List<DynamicControlLabel> OptionsLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("OptionsLabel");
			}
		}

        public static List<DynamicControlLabel> BackLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("BackLabel");
            }
        }

		/// <summary>
        /// The label to display on the button to show the map view.
		/// </summary>
		public static List<DynamicControlLabel> MapViewLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("MapViewLabel");
			}
		}

		public static List<DynamicControlLabel> LoadingDirectionsLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("LoadingDirectionsLabel");
			}
		}

		/// <summary>
		/// The label to display on the button to show the Directions view.
		/// </summary>
		public static List<DynamicControlLabel> DirectionsLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("DirectionsLabel");
			}
		}

        public static List<DynamicControlLabel> DistanceEtaLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("DistanceEtaLabel");
            }
        }

		/// <summary>
		/// The label to display on the save button.
		/// </summary>
        public static List<DynamicControlLabel> SaveLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("SaveLabel");
            }
        }

		/// <summary>
		/// The label to display on the scans button.
		/// </summary>
        public static List<DynamicControlLabel> BarcodesScannedLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("BarcodesScannedLabel");
            }
        }

        /// <summary>
        /// The label to display on the done button.
        /// </summary>
        public static List<DynamicControlLabel> DoneLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("DoneLabel");
            }
        }

		/// <summary>
		/// The label to display on the confirm button.
		/// </summary>
        public static List<DynamicControlLabel> ConfirmLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("ConfirmLabel");
            }
        }

        /// <summary>
        /// The label to display on the 'keep scans' button.
        /// </summary>
        public static List<DynamicControlLabel> KeepScansLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("KeepScansLabel");
            }
        }

		/// <summary>
		/// The label to display when loading the application.
		/// </summary>
		public static List<DynamicControlLabel> LoadingApplicationLabel
		{
			get
			{
				return ConfigurationManager.GetAppLabels("LoadingApplicationLabel");
			}
		}

		/// <summary>
		/// The label to display on the map screen title.
		/// </summary>
        public static List<DynamicControlLabel> MapActivityTitleLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("MapActivityTitleLabel");
			}
		}

		/// <summary>
		/// The label to display on the print screen title.
		/// </summary>
		public static List<DynamicControlLabel> PrintActivityTitleLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("PrintActivityTitleLabel");
			}
		}

		/// <summary>
		/// The label to display when loading a printer protocol
		/// </summary>
		public static List<DynamicControlLabel> LoadingPrinterLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("LoadingPrinterLabel");
			}
		}

		/// <summary>
		/// The label to display when there is a bluetooth error
		/// </summary>
		public static List<DynamicControlLabel> BlueToothErrorLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("BlueToothErrorLabel");
			}
		}

		/// <summary>
		/// The label to display when ArCore is looking for a surface to anchor models on
		/// </summary>
		public static List<DynamicControlLabel> ArDetectingSurface
		{
			get
			{
                // The four AR properties use keys without a "Label" suffix, and each key equals
                // its property name.
                return ConfigurationManager.GetAppLabels("ArDetectingSurface");
			}
		}

		/// <summary>
		/// The label to display when ArCore is ready to anchor models
		/// </summary>
		public static List<DynamicControlLabel> ArTapContent
		{
			get
			{
                return ConfigurationManager.GetAppLabels("ArTapContent");
			}
		}

		/// <summary>
		/// The label to display when the content in the ar view is changed
		/// </summary>
		public static List<DynamicControlLabel> ArBoxChange
		{
			get
			{
                return ConfigurationManager.GetAppLabels("ArBoxChange");
			}
		}

		/// <summary>
		/// Please wait Label
		/// </summary>
		public static List<DynamicControlLabel> ArPleaseWait
		{
			get
			{
                return ConfigurationManager.GetAppLabels("ArPleaseWait");
			}
		}

        public static List<DynamicControlLabel> ScannerDisabled
        {
            get
            {
                // The key "ScannerDisabled" is read as a label, although other disabled-feature
                // texts, such as the camera one, are read as messages.
                return ConfigurationManager.GetAppLabels("ScannerDisabled");
            }
        }

		/// <summary>
        /// The label to display on the gps update notification
		/// </summary>
		public static List<DynamicControlLabel> GpsNotification
		{
			get
			{
                // The key is "GpsUpdateNotification", not "GpsNotification". The two related
                // properties below use keys that do match their names.
                return ConfigurationManager.GetAppLabels("GpsUpdateNotification");
			}
		}

		/// <summary>
		/// The label to display on the gps update notification description
		/// </summary>
		public static List<DynamicControlLabel> GpsNotificationDescription
		{
			get
			{
                return ConfigurationManager.GetAppLabels("GpsNotificationDescription");
			}
		}

		/// <summary>
		/// The label to display on the gps update notification detail
		/// </summary>
		public static List<DynamicControlLabel> GpsNotificationMessage
		{
			get
			{
                return ConfigurationManager.GetAppLabels("GpsNotificationMessage");
			}
		}

		/// <summary>
		/// The channel string to use for notification.
		/// </summary>
		public static List<DynamicControlLabel> PushNotificationChannelLabel
		{
			get
			{
                // The key is "PushNotification", without the "ChannelLabel" part of the property
                // name.
                return ConfigurationManager.GetAppLabels("PushNotification");
			}
		}

        /// <summary>
		/// The channel string to use for high priority notification.
		/// </summary>
		public static List<DynamicControlLabel> HighPushNotificationChannelLabel
        {
            get
            {
                // The key is "HighPushNotification", without the "ChannelLabel" part of the
                // property name.
                return ConfigurationManager.GetAppLabels("HighPushNotification");
            }
        }

		/// <summary>
        /// The description to use for alarm notification.
		/// </summary>
		public static List<DynamicControlLabel> AlarmNotificationDescription
		{
			get
			{
                return ConfigurationManager.GetAppLabels("AlarmNotificationDescription");
			}
		}

		/// <summary>
		/// The message to use for alarm notification.
		/// </summary>
		public static List<DynamicControlLabel> AlarmNotificationMessage
		{
			get
			{
                // This entry is named "Message" but is fetched with GetAppLabels, so it must be
                // configured as a label.
                return ConfigurationManager.GetAppLabels("AlarmNotificationMessage");
			}
		}

		/// <summary>
		/// The channel to use for alarm notification display.
		/// </summary>
		public static List<DynamicControlLabel> AlarmNotificationChannelLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("AlarmNotificationChannelLabel");
			}
		}

        public static List<DynamicControlLabel> DefaultErrorLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("DefaultErrorLabel");
            }
        }

        public static List<DynamicControlLabel> ForceLogoffLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("ForceLogoffLabel");
            }
        }

		/// <summary>
		/// The title of a popup shown when the device lacks a required permission.
		/// </summary>
		public static List<DynamicControlLabel> InsufficientPermissionTitle
		{
			get
			{
                return ConfigurationManager.GetAppLabels("InsufficientPermissionTitle");
			}
		}

		/// <summary>
		/// The message in a popup shown when the device lacks a required permission.
		/// </summary>
		public static List<DynamicControlLabel> InsufficientPermissionMessage
		{
			get
			{
                // The three InsufficientPermission...Message entries are read as labels through
                // GetAppLabels. Configuring them as messages leaves these lookups without a match.
                return ConfigurationManager.GetAppLabels("InsufficientPermissionMessage");
			}
		}

		/// <summary>
		/// The message in a popup shown when the device lacks a required permission set to allow location services.
		/// </summary>
		public static List<DynamicControlLabel> InsufficientPermissionLocationMessage
		{
			get
			{
                return ConfigurationManager.GetAppLabels("InsufficientPermissionLocationMessage");
			}
		}

		/// <summary>
		/// The message in a popup shown when the device lacks a required permission set to access the camera.
		/// </summary>
		public static List<DynamicControlLabel> InsufficientPermissionCameraMessage
		{
			get
			{
                return ConfigurationManager.GetAppLabels("InsufficientPermissionCameraMessage");
			}
		}

        public static List<DynamicControlLabel> MissingCardDetailsMessage
        {
            get
            {
                // The card and public-key texts are named "Message" but are fetched as labels,
                // like the permission texts above.
                return ConfigurationManager.GetAppLabels("MissingCardDetailsMessage");
            }
        }

        public static List<DynamicControlLabel> MissingPublicKeyMessage
        {
            get
            {
                return ConfigurationManager.GetAppLabels("MissingPublicKeyMessage");
            }
        }

        public static List<DynamicControlLabel> PresentCardPaymentMessage
        {
            get
            {
                return ConfigurationManager.GetAppLabels("PresentCardPaymentMessage");
            }
        }

		public static List<DynamicControlLabel> BTPrinterNotConnectedTitle
		{
			get
			{
                return ConfigurationManager.GetAppLabels("BTPrinterNotConnectedTitle");
			}
		}

		public static List<DynamicControlLabel> BTPrinterNotConnectedMessage
		{
			get
			{
                return ConfigurationManager.GetAppLabels("BTPrinterNotConnectedMessage");
			}
		}

		public static List<DynamicControlLabel> BrotherPrinterNotConnectedMessage
		{
			get
			{
                return ConfigurationManager.GetAppLabels("BrotherPrinterNotConnectedMessage");
			}
		}

		public static List<DynamicControlLabel> FingerPrintCapturedTitle
		{
			get
			{
                return ConfigurationManager.GetAppLabels("FingerPrintCapturedTitle");
			}
		}

		/// <summary>
		/// The label for the profiler activity
		/// </summary>
		public static List<DynamicControlLabel> ProfilerLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("ProfilerLabel");
			}
		}

		/// <summary>
		/// The label for a button to start the profiler
		/// </summary>
		public static List<DynamicControlLabel> StartProfilingLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("StartProfilingLabel");
			}
		}

		/// <summary>
		/// The label for a button to stop the profiler
		/// </summary>
		public static List<DynamicControlLabel> StopProfilingLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("StopProfilingLabel");
			}
		}

		/// <summary>
		/// The label for a button to view the profiler
		/// </summary>
		public static List<DynamicControlLabel> ViewProfilingLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("ViewProfilingLabel");
			}
		}

		/// <summary>
		/// The label for a button to dump the profiler data
		/// </summary>
		public static List<DynamicControlLabel> DumpProfilingLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("DumpProfilingLabel");
			}
		}

		/// <summary>
		/// The label for a button to clear the profiler data
		/// </summary>
		public static List<DynamicControlLabel> ClearProfilingLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("ClearProfilingLabel");
			}
		}

        /// <summary>
        /// The label the take photo option
        /// </summary>
        public static List<DynamicControlLabel> TakePhotoLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("TakePhotoLabel");
            }
        }

        /// <summary>
        /// The label for the annotate image option
        /// </summary>
        public static List<DynamicControlLabel> AnnotateImageLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("AnnotateImageLabel");
            }
        }

        /// <summary>
        /// The label for the please select option
        /// </summary>
        public static List<DynamicControlLabel> PleaseSelectLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("PleaseSelectLabel");
            }
        }

        /// <summary>
        /// The label for the enter label option.
        /// </summary>
        public static List<DynamicControlLabel> EnterLabelTextPrompt
        {
            get
            {
                // The key is "EnterLabelText", without the "Prompt" suffix that the property name
                // carries.
                return ConfigurationManager.GetAppLabels("EnterLabelText");
            }
        }

        /// <summary>
        /// The label for the select photo option
        /// </summary>
        public static List<DynamicControlLabel> SelectPhotoLabel
        {
            get
            {
                return ConfigurationManager.GetAppLabels("SelectPhotoLabel");
            }
        }

		public static List<DynamicControlLabel> LocationPermissionLabel
		{
			get
			{
                return ConfigurationManager.GetAppLabels("LocationPermissionLabel");
			}
		}

		public static List<DynamicControlLabel> LocationPermissionExplanationMessage
		{
			get
			{
                // This explanation text is also fetched through GetAppLabels, although it is named
                // "Message", so it belongs with the labels in configuration.
                return ConfigurationManager.GetAppLabels("LocationPermissionExplanationMessage");
			}
		}
		#endregion
	}
}
