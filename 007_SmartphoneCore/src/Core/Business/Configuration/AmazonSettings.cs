namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// The S3 bucket photos are sent to and the role assumed to write to it, read from the "AmazonSettings"
    /// object of the global configuration.
    /// </summary>
    public class AmazonSettings
    {
        public string BucketName { get; set; }

        public string RoleArn { get; set; }
    }
}
