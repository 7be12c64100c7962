/*
 * Default no-op lifecycle hooks that ScanBaseActivity forwards to; subclasses override only what
 * they need.
 */
namespace Smartphone.App.Android.UI.Activities.ScanActivity
{
    public class ScannerBase
    {
        public virtual void OnCreate() { }

        public virtual void OnResume() { }

        public virtual void OnPause() { }

        public virtual void OnDestroy() { }

        public virtual void InitializeScannerOnConfigChange() { }
    }
}
