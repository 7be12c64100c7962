/*
 * Wraps a LogbookGraphView in a dynamic-form control. CreateView sizes the graph to the screen,
 * loads it from the control's metadata property and subscribes to its phase selection. Update
 * reloads the graph from the property bag on each change, and PhaseChanged turns a selected phase
 * into an UpdateLogbookSegment action for the view model.
 */
using Android.Content;
using Android.Views;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using System;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroLogBook : SimpleControlWrapper<DynamicControl, LogbookGraphView>
    {
        public LogbookGraphView logbook;

        public PelsaroLogBook(DynamicControl control) : base(control)
        {
        }

        protected override LogbookGraphView CreateView(Context c)
        {
            var control = Control;
            var viewModel = ViewModel;
            var data = viewModel.PropertyBag[control.MetadataProperty];

            // Width is the screen width less 10 units converted to pixels, and the height is half
            // of that plus 25; for example, if 1060 pixels remain, the view is 1060 by 555.
            var viewWidth = c.Resources.DisplayMetrics.WidthPixels - c.ConvertToPixels(10);

            logbook = new LogbookGraphView(c, control.MetadataProperty)
            {
                LayoutParameters = new ViewGroup.LayoutParams(viewWidth, (viewWidth / 2) + 25),
                ContentDescription = control.ControlName,
                Tag = control.ControlName
            };
            logbook.SetData(data);
            logbook.PhaseChanged += PhaseChanged;
            // Unhooks the handler when the wrapper cleans up, so the graph no longer calls back
            // into this wrapper after it is discarded.
            AddCleanup(() => { logbook.PhaseChanged -= PhaseChanged; });
            return logbook;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var control = Control;
                if (control == null)
                {
                    return;
                }

                // The value is read again from the passed view model on every change, whichever
                // property changed, since e is not inspected.
                var data = viewModel.PropertyBag[control.MetadataProperty];
                MainView.SetData(data);

                base.Update(e, viewModel);
            });
        }
    
        private void PhaseChanged(object sender, EventArgs args)
        {
            RunEventHandlerSafely(() =>
            {
                var entry = logbook.GetSelectedPhase(ViewModel);

                if (entry != null)
                {
                    // The action is sent on a thread-pool thread, so the UI event returns before
                    // the view model handles it; ViewModel and Control are read with null checks
                    // inside that work item, not captured beforehand.
                    System.Threading.ThreadPool.QueueUserWorkItem(o =>
                    {
                        ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.UpdateLogbookSegment)
                        {Identifier = Control?.ControlName, Data = entry});
                    });
                }
            });
        }
    }
}
