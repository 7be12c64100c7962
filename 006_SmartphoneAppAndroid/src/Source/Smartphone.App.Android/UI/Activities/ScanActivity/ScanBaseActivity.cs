/*
 * Base activity that forwards lifecycle events to a scanner through CallScanner, which subclasses
 * override to supply the scanner.
 */
using System;
using Android.OS;
using AndroidX.AppCompat.App;

namespace Smartphone.App.Android.UI.Activities.ScanActivity
{
    public abstract class ScanBaseActivity<T> : AppCompatActivity where T : ScannerBase
    {
        /// <summary>
        /// A new Guid for each activity instance.
        /// </summary>
        protected readonly Guid acw = Guid.NewGuid();      
        
        /// <summary>
        /// The default does nothing, so without an override no lifecycle event reaches a scanner.
        /// </summary>
        public virtual void CallScanner(Action<T> action) { }

        /// <summary>
        /// Creation forwards after the base call; resume, pause and destroy forward before theirs.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CallScanner((i) => i.OnCreate());

        }

        protected override void OnResume()
        {
            CallScanner((i) => i.OnResume());
            base.OnResume();
        }

        protected override void OnPause()
        {
            CallScanner((i) => i.OnPause());
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            CallScanner((i) => i.OnDestroy());
            base.OnDestroy();
        }
    }
}
