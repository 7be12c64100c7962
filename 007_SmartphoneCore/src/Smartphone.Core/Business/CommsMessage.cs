/*
 * Holds outbound HTTP requests queued in SQLite, where the table assigns Id on insert.
 * BackupMessage snapshots a message's fields with a UTC tick timestamp and can rebuild a fresh
 * CommsMessage from them, with Id left at its default so a reinsert gets a new key. The extension
 * maps each message type to the HttpMethod used to send it.
 */
using SQLite;
using System;
using System.Net.Http;
using Smartphone.Core.Business.Contracts;
using Smartphone.Core.SAL;
using Smartphone.Core.Settings;

namespace Smartphone.Core.Business
{
    public class CommsMessage : IBusinessEntity
    {
        public CommsMessage()
        {
            // Every new message, including each BackupMessage, starts with the current messaging
            // version, so code copying an older message must overwrite it, as both copy paths
            // below do.
            Version = AppSettings.MessagingVersion;
        }

        /// <summary>
        /// Stays 0 until SQLite inserts the row and assigns the next value.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Uri { get; set; }
        public string JsonBody { get; set; }
        public byte Version { get; set; }
        public string UserName { get; set; }
        public CommsMessageType MessageType { get; set; }
        public string UrlKey { get; set; }
        public PoisonMessageHandlingOptions PoisonMessageHandling { get; set; }
        public string EnvironmentName { get; set; }
        public bool RequiresWifi { get; set; }
        public string CleanupId { get; set; }
        public string CleanupData { get; set; }
        public string BackupFile { get; set; }
        public bool DeleteFlag { get; set; }
        public string ContentType { get; set; }
        public string CustomHeaders { get; set; }
        public string Location { get; set; }
        public string UserSessionId { get; set; }
    }

    public class BackupMessage : CommsMessage
    {
        public long BackupTime { get; set; }
        
        /// <summary>
        /// Still runs the base constructor, so Version comes from settings rather than from a
        /// copied message.
        /// </summary>
        public BackupMessage()
        {
        }

        /// <summary>
        /// Copies every field except Id, so the backup gets its own row key; BackupTime is taken at
        /// copy time in 100 ns ticks, so a copy made 1 ms later reads 10,000 higher.
        /// </summary>
        public BackupMessage(CommsMessage original)
        {
            Uri = original.Uri;
            JsonBody = original.JsonBody;
            Version = original.Version;
            UserName = original.UserName;
            MessageType = original.MessageType;
            UrlKey = original.UrlKey;
            PoisonMessageHandling = original.PoisonMessageHandling;
            EnvironmentName = original.EnvironmentName;
            RequiresWifi = original.RequiresWifi;
            CleanupId = original.CleanupId;
            CleanupData = original.CleanupData;
            BackupFile = original.BackupFile;
            BackupTime = DateTime.UtcNow.Ticks;
            DeleteFlag = original.DeleteFlag;
            ContentType = original.ContentType;
            CustomHeaders = original.CustomHeaders;
            Location = original.Location;
            UserSessionId = original.UserSessionId;
        }

        /// <summary>
        /// Drops Id and BackupTime; Version is set explicitly so the restored message keeps its
        /// stored version instead of the current setting.
        /// </summary>
        public CommsMessage ToCommsMessage()
        {
            return new CommsMessage
            {
                Version = Version,
                Uri = Uri,
                JsonBody = JsonBody,
                UserName = UserName,
                MessageType = MessageType,
                UrlKey = UrlKey,
                PoisonMessageHandling = PoisonMessageHandling,
                EnvironmentName = EnvironmentName,
                RequiresWifi = RequiresWifi,
                CleanupId = CleanupId,
                CleanupData = CleanupData,
                BackupFile = BackupFile,
                DeleteFlag = DeleteFlag,
                ContentType = ContentType,
                CustomHeaders = CustomHeaders,
                Location = Location,
                UserSessionId = UserSessionId
            };
        }
    }

    public static class CommsMessageTypeExtensions
    {
        /// <summary>
        /// Any value other than Put, Patch or Delete falls to POST, so an unmapped type is sent as
        /// POST rather than failing.
        /// </summary>
        public static HttpMethod ToHttpMethod(this CommsMessageType commsMessageType)
        {
            switch (commsMessageType)
            {
                case CommsMessageType.Put:
                    return HttpMethod.Put;
                case CommsMessageType.Patch:
                    // Built from the method name string, unlike the other cases, which use
                    // HttpMethod's static members.
                    return new HttpMethod("PATCH");
                case CommsMessageType.Delete:
                    return HttpMethod.Delete;
                default:
                    return HttpMethod.Post;
            }
        }
    }
}
