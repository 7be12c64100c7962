/*
 * Gives access to system messages and labels by asking the configuration manager for them, and
 * separately supplies built-in English default text keyed by the same SystemStringType values.
 * SystemMessages fetches the configuration manager from the service registry on first use and
 * keeps it in a static field. After that, every property read makes a fresh GetMessages or
 * GetLabels call on that instance. SystemDefaultStrings builds a brand-new dictionary on every
 * access, so a caller may change what it receives without affecting later reads. Message defaults
 * pair a short heading with longer text, and several texts and labels are format strings whose
 * placeholders the caller fills.
 */
using System;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Framework
{
	/// <summary>
	/// Each property maps to exactly one SystemStringType. Nothing is cached beyond the manager
	/// itself, so each read repeats the lookup.
	/// </summary>
	public static class SystemMessages
	{
		/// <summary>
		/// Null until ConfigurationManager is first read.
		/// </summary>
		private static Business.Configuration.IConfigurationManager _cm;
		/// <summary>
		/// The service is requested only while the cache is null, so a null result is retried on
		/// the next access. There is no lock, so concurrent first reads may each request it.
		/// </summary>
		private static Business.Configuration.IConfigurationManager ConfigurationManager
			=> _cm ?? (_cm = ServiceRegistry.RequestService<Business.Configuration.IConfigurationManager>());

		/// <summary>
		/// Messages come back as a DynamicControlMessage list from GetMessages rather than as one
		/// string.
		/// </summary>
		public static List<DynamicControlMessage> InvalidDataMessages
			=> ConfigurationManager.GetMessages(SystemStringType.InvalidDataMessage);

		public static List<DynamicControlMessage> ApplicationUpdatedMessages
			=> ConfigurationManager.GetMessages(SystemStringType.ApplicationUpdatedMessage);

		public static List<DynamicControlMessage> CurrentApplicationRemovedMessages
			=> ConfigurationManager.GetMessages(SystemStringType.ApplicationRemovedMessage);

		public static List<DynamicControlMessage> ApplicationSetChangedMessages
			=> ConfigurationManager.GetMessages(SystemStringType.ApplicationSetChangedMessage);

		public static List<DynamicControlMessage> NetworkSyncEstablishedMessages
			=> ConfigurationManager.GetMessages(SystemStringType.NetworkSyncEstablishedMessage);

		/// <summary>
		/// The property name and the enum member differ here: it reads NetworkSyncStoppedMessage.
		/// </summary>
		public static List<DynamicControlMessage> NetworkSyncLostMessages
			=> ConfigurationManager.GetMessages(SystemStringType.NetworkSyncStoppedMessage);

		/// <summary>
		/// Reads MappingUnsupportedMessage.
		/// </summary>
		public static List<DynamicControlMessage> NoMappingProviderMessages
			=> ConfigurationManager.GetMessages(SystemStringType.MappingUnsupportedMessage);

		/// <summary>
		/// Reads CameraDisabledMessage.
		/// </summary>
		public static List<DynamicControlMessage> NoCameraAllowedMessages
			=> ConfigurationManager.GetMessages(SystemStringType.CameraDisabledMessage);

		/// <summary>
		/// Singular in name but still a list, keyed by NotificationAddMessage.
		/// </summary>
		public static List<DynamicControlMessage> NotificationAddRecordsMessage
			=> ConfigurationManager.GetMessages(SystemStringType.NotificationAddMessage);

		public static List<DynamicControlMessage> NotificationUpdateRecordsMessage
			=> ConfigurationManager.GetMessages(SystemStringType.NotificationUpdateMessage);

		public static List<DynamicControlMessage> NotificationDeleteRecordsMessage
			=> ConfigurationManager.GetMessages(SystemStringType.NotificationDeleteMessage);

		public static List<DynamicControlMessage> SaveScansMessage
			=> ConfigurationManager.GetMessages(SystemStringType.SaveScansMessage);

		public static List<DynamicControlMessage> CancelScansMessage
			=> ConfigurationManager.GetMessages(SystemStringType.CancelScansMessage);

		/// <summary>
		/// Lacks the Messages suffix of its neighbours but still returns a message list, keyed by
		/// DatabaseErrorDetected.
		/// </summary>
		public static List<DynamicControlMessage> DatabaseErrorDetected
			=> ConfigurationManager.GetMessages(SystemStringType.DatabaseErrorDetected);

		/// <summary>
		/// Labels come from GetLabels as DynamicControlLabel lists. Every property from here on
		/// uses that call.
		/// </summary>
		public static List<DynamicControlLabel> SwitchAppLabels
			=> ConfigurationManager.GetLabels(SystemStringType.SwitchAppLabel);

		public static List<DynamicControlLabel> UpdateAppLabels
			=> ConfigurationManager.GetLabels(SystemStringType.UpdateAppLabel);

		public static List<DynamicControlLabel> NextLabels
			=> ConfigurationManager.GetLabels(SystemStringType.NextLabel);

		public static List<DynamicControlLabel> ProvisioningLabel
			=> ConfigurationManager.GetLabels(SystemStringType.ProvisioningLabel);

		public static List<DynamicControlLabel> AboutLabel
			=> ConfigurationManager.GetLabels(SystemStringType.AboutLabel);

		public static List<DynamicControlLabel> OKLabel
			=> ConfigurationManager.GetLabels(SystemStringType.OKLabel);
		public static List<DynamicControlLabel> CancelLabel
			=> ConfigurationManager.GetLabels(SystemStringType.CancelLabel);
		public static List<DynamicControlLabel> YesLabel
			=> ConfigurationManager.GetLabels(SystemStringType.YesLabel);
		public static List<DynamicControlLabel> NoLabel
			=> ConfigurationManager.GetLabels(SystemStringType.NoLabel);
		public static List<DynamicControlLabel> OptionsLabel
			=> ConfigurationManager.GetLabels(SystemStringType.OptionsLabel);
		public static List<DynamicControlLabel> BackLabel
			=> ConfigurationManager.GetLabels(SystemStringType.BackLabel);
		public static List<DynamicControlLabel> MapViewLabel
			=> ConfigurationManager.GetLabels(SystemStringType.MapViewLabel);
		public static List<DynamicControlLabel> LoadingDirectionsLabel
			=> ConfigurationManager.GetLabels(SystemStringType.LoadingDirectionsLabel);
		public static List<DynamicControlLabel> DirectionsLabel
			=> ConfigurationManager.GetLabels(SystemStringType.DirectionsLabel);
		public static List<DynamicControlLabel> DistanceEtaLabel
			=> ConfigurationManager.GetLabels(SystemStringType.DistanceEtaLabel);
		public static List<DynamicControlLabel> SaveLabel
			=> ConfigurationManager.GetLabels(SystemStringType.SaveLabel);
		public static List<DynamicControlLabel> BarcodesScannedLabel
			=> ConfigurationManager.GetLabels(SystemStringType.BarcodesScannedLabel);
		public static List<DynamicControlLabel> DoneLabel
			=> ConfigurationManager.GetLabels(SystemStringType.DoneLabel);
	}

	/// <summary>
	/// Built-in English text for each SystemStringType. This class reads no configuration and holds
	/// no state.
	/// </summary>
	public static class SystemDefaultStrings
	{
		/// <summary>
		/// Item1 holds a short heading and Item2 the longer text. For example, string.Format on the
		/// SaveScansMessage text with 3 gives "Are you sure you want to save 3 scans?". The
		/// NotificationAddMessage text with 5 and "order" gives "5 new order records have been
		/// received".
		/// </summary>
		public static Dictionary<SystemStringType, Tuple<string, string>> Messages =>
			new Dictionary<SystemStringType, Tuple<string, string>> {
				{
					SystemStringType.CancelScansMessage, new Tuple<string, string>("Cancel Scans", "Are you sure you want to cancel {0} scans?")
				}, {
					SystemStringType.SaveScansMessage, new Tuple<string, string>("Save Scans", "Are you sure you want to save {0} scans?")
				}, {
					SystemStringType.NotificationDeleteMessage, new Tuple<string, string>("Data Update", "{0} {1} records have been removed")
				}, {
					SystemStringType.NotificationUpdateMessage,
					new Tuple<string, string>("Data Update", "{0} {1} updates have been received")
				}, {
					SystemStringType.NotificationAddMessage,
					new Tuple<string, string>("Data Update", "{0} new {1} records have been received")
				}, {
					SystemStringType.InvalidDataMessage,
					new Tuple<string, string>("Invalid Data", "Some form data is invalid. Please correct these errors before continuing.")
				}, {
					SystemStringType.ApplicationUpdatedMessage,
					new Tuple<string, string>("Application Changed", "The current application has been updated")
				}, {
					SystemStringType.ApplicationRemovedMessage,
					new Tuple<string, string>("Application Removed", "You no longer have access to the current application")
				}, {
					SystemStringType.ApplicationSetChangedMessage,
					new Tuple<string, string>("Applications Changed", "Applications on your device have been updated")
				}, {
					SystemStringType.NetworkSyncEstablishedMessage,
					new Tuple<string, string>("BackgroundColor Sync Notification", "Network connection established: background sync starting")
				}, {
					SystemStringType.NetworkSyncStoppedMessage,
					new Tuple<string, string>("BackgroundColor Sync Notification", "Network connection lost: background sync stopping")
				}, {
					SystemStringType.MappingUnsupportedMessage,
					new Tuple<string, string>("Maps Unavailable", "Mapping is not supported on this platform.")
				}, {
					SystemStringType.CameraDisabledMessage,
					new Tuple<string, string>("Camera Unavailable", "Camera permission not enabled. Please enable this in your device settings.")
				}, {
					SystemStringType.DatabaseErrorDetected,
					new Tuple<string, string>("Database Error", "A database error has been detected. Please close and relaunch the application.")
				}
			};

		/// <summary>
		/// Several labels are format strings. DistanceEtaLabel prints {0} with two decimals, so
		/// 3.456 becomes "3.46 km", and {1} as a short time. BarcodesScannedLabel with 12 gives "12
		/// barcodes scanned".
		/// </summary>
		public static Dictionary<SystemStringType, string> Labels => new Dictionary<SystemStringType, string> {
			{SystemStringType.SwitchAppLabel, "Switch App"},
			{SystemStringType.UpdateAppLabel, "Update App"},
			{SystemStringType.NextLabel, "Next"},
			{SystemStringType.ProvisioningLabel, "Provisioning"},
			{SystemStringType.AboutLabel, "About"},
			{SystemStringType.ScanCountLabel, "Scan Count:"},
			{SystemStringType.OKLabel, "OK"},
			{SystemStringType.CancelLabel, "Cancel"},
			{SystemStringType.YesLabel, "Yes"},
			{SystemStringType.NoLabel, "No"},
			{SystemStringType.OptionsLabel, "Options"},
			{SystemStringType.BackLabel, "Back"},
			{SystemStringType.MapViewLabel, "Map View"},
			{SystemStringType.LoadingDirectionsLabel, "Loading directions..."},
			{SystemStringType.DirectionsLabel, "Directions"},
			{SystemStringType.DistanceEtaLabel, "Distance: {0:F2} km    ETA: {1:t}"},
			{SystemStringType.SaveLabel, "Save"},
			{SystemStringType.BarcodesScannedLabel, "{0} barcodes scanned"},
			{SystemStringType.DoneLabel, "Done"},
		};
	}
}
