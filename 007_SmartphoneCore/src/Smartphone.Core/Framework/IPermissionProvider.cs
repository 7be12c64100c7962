/*
 * Permission contract. AssertPermission checks a PermissionCode asynchronously and shows an error
 * by default. Grant and denial calls take a permission string, and IsWaitingUserInput reports a
 * pending prompt. GpsStatus is also read and written here.
 */
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface IPermissionProvider
    {
        void Initialise();

        Task<bool> AssertPermission(PermissionCode code, bool showError = true);

        void RequestPermissionsGranted(string permission);

        bool RequestPermissionsDenied(string permission);

        bool IsWaitingUserInput();

        Task<bool> ShowPermissionExplanation(string permission);

        GpsStatus GpsStatus { get; set; }
    }
}
