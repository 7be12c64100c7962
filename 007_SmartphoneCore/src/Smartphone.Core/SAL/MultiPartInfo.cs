using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;

namespace Smartphone.Core.SAL
{
    /// <summary>
    /// Describes how a message is posted as multipart content: the file part, its content type and the header part.
    /// </summary>
    public class MultiPartInfo
    {
        /// <summary>
        /// The name of the content part.
        /// </summary>
        public string MultipartContentName { get; set; }

        /// <summary>
        /// The content type of the content part.
        /// </summary>
        public string MultipartContentType { get; set; }

        /// <summary>
        /// The name of the header part.
        /// </summary>
        public string MultipartHeaderName { get; set; }

        /// <summary>
        /// The property that holds the file name of the content part.
        /// </summary>
        public string MultipartFileNameProperty { get; set; }

        /// <summary>
        /// Builds the header part.
        /// </summary>
        public MessageBuilder MultipartHeaderBuilder { get; set; }
    }
}
