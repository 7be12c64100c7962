namespace Smartphone.Core.SAL
{
    /// <summary>
    /// The location and type of data that should be provided on an Auth Request
    /// </summary>
    public enum AuthFieldType
    {
        /// <summary>
        /// RequestHeader is value 0, which is what an unset AuthFieldType holds.
        /// </summary>
        RequestHeader,
        XFormParameter,
        Body,
        UrlParameter
    }
}
