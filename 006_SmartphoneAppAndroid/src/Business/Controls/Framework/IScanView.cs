/*
 * Contract for views whose scanner can be switched on or off.
 */
namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface IScanView
    {
        void SetScannerState(bool enabled);
    }
}
