namespace Evsanix.DataCapture.Core.License
{
    /// <summary>
    /// The licence information of a data capture context.
    /// </summary>
    public sealed class LicenseInfo
    {
        internal LicenseInfo(Com.Evsanix.DataCapture.Core.Internal.License.LicenseInfo impl)
        {
            Impl = impl;
        }

        internal Com.Evsanix.DataCapture.Core.Internal.License.LicenseInfo Impl { get; }
    }
}
