/*
 * Ties one dynamic-form control definition to an Android view and applies the visibility and
 * enabled conditions from a property bag to that view. The wrapper keeps only the control's id and
 * name, and Control is looked up again through DynamicControlsRoot on each access. Create builds
 * the view through the overridable CreateView and stores it as MainView. SetTag, the visibility
 * and enabled methods and HandleControlEnabledUpdate then search MainView by tag, so Create and
 * SetTag must run before visibility is applied. Subclasses register undo steps through AddCleanup,
 * and CleanUp runs them.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using System;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.App.Android.UI.Activities;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public class SimpleControlWrapper<TControlType, TViewType> : IControlWrapper, IWrapper
        where TControlType : DynamicControl
        where TViewType : View
    {
        /// <summary>
        /// CleanUp runs these actions in the order they were added.
        /// </summary>
        private List<Action> _cleanupActions = new List<Action>();

        protected SimpleControlWrapper(TControlType control)
        {
            // Rejects a missing definition up front, so the wrapper never starts without an id and
            // name.
            if (control == null)
            {
                throw new ArgumentException("control parameter is null");
            }

            UpdateBaseControlDefinition(control);
        }

        public DynamicControlType ControlType => Control.ControlType;

        public virtual bool ApplyPadding => true;

        public string ControlName { get; private set; }

        protected object ControlIdObject { get; private set; }

        protected TViewType MainView { get; private set; }

        /// <summary>
        /// Resolved from the id on every access rather than cached, so it can be null;
        /// IsDependentOnProperty and HasControl check for that.
        /// </summary>
        protected TControlType Control => DynamicControlsRoot.GetControl<TControlType>(ControlIdObject);

        protected DynamicFormViewModelShared ViewModel => ServiceRegistry.RequestService<IDynamicFormViewModelShared>() as DynamicFormViewModelShared;

        protected void UpdateBaseControlDefinition(TControlType control)
        {
            // Only the id and name are kept. Because this method is protected, subclasses can call
            // it later to point the wrapper at another definition.
            ControlIdObject = DynamicControlsRoot.GetId(control);
            ControlName = control?.ControlName;
        }

        /// <summary>
        /// Creates the base view and keeps it as the main view
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public virtual View Create(Context c)
        {
            MainView = CreateView(c);
            if (MainView != null)
            {
                MainView.ContentDescription = ControlName;
            }

            return MainView;
        }


        /// <summary>
        /// The default returns whatever MainView already holds, so a subclass that does not
        /// override this gets null on its first Create.
        /// </summary>
        protected virtual TViewType CreateView(Context c)
        {
            return MainView;
        }

        /// <summary>
        /// Gives the view an integer tag only if it has none yet. When a tag already exists, the
        /// definition is tagged with its ControlName instead, so later lookups go by string.
        /// HostControlWrapper passes ((index + 1) * 10000) + i to its children: for host index 2
        /// the children get 30000, 30001 and so on, and i advances only for children that return
        /// true.
        /// </summary>
        public virtual bool SetTag(int index)
        {
            var isSet = MainView.Tag == null;
            if (isSet)
            {
                MainView.Tag = index;
                Control.Tag = index;
            }
            else
            {
                Control.Tag = Control.ControlName;
            }

            return isSet;
        }

        public virtual bool SetControlVisbilityState(IConditionValueSelector propertyBag, ViewStates goneState = ViewStates.Gone, View view = null)
        {
            return SetControlsVisbility(Control, propertyBag, goneState);
        }

        public virtual bool SetControlEnabledState(IConditionValueSelector propertyBag)
        {
            if (MainView == null)
            {
                return false;
            }

            var evaluationContext = EvaluationContext.FromSelector(propertyBag);
            // A missing EnabledCondition means enabled.
            var enabled = Control.EnabledCondition == null || Control.EnabledCondition.Evaluate(evaluationContext);
            MainView.Enabled = enabled;
            var viewGroup = MainView as ViewGroup;
            // Children are switched as well, because setting Enabled on a ViewGroup does not pass
            // down to its children.
            SetEnableControls(enabled, viewGroup);

            return enabled;
        }

        public void HandleControlEnabledUpdate(ControlEnabledEventArgs enabledEventArgs)
        {
            // When both ids are given, the inner control id is used instead of the control id.
            var view = MainView.FindViewWithTag(enabledEventArgs.InnerControlId ?? enabledEventArgs.ControlId);
            if (view != null)
            {
                view.Enabled = enabledEventArgs.IsEnabled;
            }

            var viewgroup = view as ViewGroup;
            // Runs even when no view matched, because SetEnableControls ignores a null group.
            SetEnableControls(enabledEventArgs.IsEnabled, viewgroup);
        }

        public virtual bool IsDependentOnProperty(string propertyName)
        {
            return Control != null && string.Equals(Control.MetadataProperty, propertyName, StringComparison.OrdinalIgnoreCase);
        }

        public virtual bool HasControl(string controlName)
        {
            return Control != null && string.Equals(Control.ControlName, controlName, StringComparison.OrdinalIgnoreCase);
        }

        public virtual void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
        }

        public virtual void Hook()
        {

        }

        public virtual void CleanUp()
        {
            foreach (var cleanup in _cleanupActions)
            {
                cleanup();
            }

            // Clearing the list makes a second CleanUp a no-op.
            _cleanupActions.Clear();
        }

        public virtual void UpdateValidity(ControlValidityEventArgs validArgs)
        {

        }

        protected bool SetControlsVisbility(DynamicControl ctl, IConditionValueSelector propertyBag, ViewStates goneState)
        {
            // Without a tag the view cannot be found, so visibility is left unchanged and false is
            // returned.
            if (ctl.Tag == null || MainView == null)
            {
                return false;
            }

            var isVisible = ctl.VisibilityCondition == null || ctl.VisibilityCondition.Evaluate(EvaluationContext.FromSelector(propertyBag));

            var view = FindViewToChangeVisbilityOf(ctl);
            if (view != null)
            {
                // The view is Visible when the condition holds. Otherwise a view that is already
                // Invisible stays Invisible and any other view takes goneState; for example, a
                // Visible view with goneState Gone becomes Gone.
                view.Visibility = isVisible ? ViewStates.Visible : view.Visibility == ViewStates.Invisible ? ViewStates.Invisible : goneState;
                view.Invalidate();
            }

            // The definition records the outcome even when no view was found.
            ctl.Invisible = !isVisible;
            return isVisible;
        }

        protected virtual View FindViewToChangeVisbilityOf(DynamicControl ctl)
        {
            // String tags come from SetTag's else branch and integer tags from its first branch.
            var tag = ctl.Tag as string;
            if (!string.IsNullOrEmpty(tag))
            {
                return MainView.FindViewWithTag(tag);
            }

            return MainView.FindViewWithTag((int)ctl.Tag);
        }

        protected static Drawable GetImage(Context c, string imageName, bool loadFromIsolatedStorage)
        {
            // Returns null when the image is not found or its bytes do not decode.
            Drawable drawableImage = null;
            if (loadFromIsolatedStorage)
            {
                // Isolated-storage images are read as bytes and decoded. Theme images are looked
                // up as a resource id instead.
                var result = ServiceRegistry.RequestService<IStorageProvider>()?.LoadImage(IsolatedStorageHelpers.GetUniqueFileName(imageName, false));
                if (result != null)
                {
                    var imageBits = global::Android.Graphics.BitmapFactory.DecodeByteArray(result, 0, result.Length);
                    if (imageBits != null)
                    {
                        drawableImage = new BitmapDrawable(imageBits);
                    }
                }
            }
            else
            {
                var imageResource = global::Smartphone.App.Android.Framework.Theming.ThemeProvider.GetResourceByName(imageName);
                if (imageResource.HasValue)
                {
                    drawableImage = c.Resources.GetDrawable(imageResource.Value);
                }
            }

            return drawableImage;
        }

        /// <summary>
        /// Only ObjectDisposedException is swallowed, so an action that touches a disposed object
        /// just stops. Any other exception still propagates.
        /// </summary>
        protected void RunEventHandlerSafely(Action action)
        {
            try
            {
                action();
            }
            catch (ObjectDisposedException)
            {

            }
        }

        protected void AddCleanup(Action cleanup)
        {
            _cleanupActions.Add(cleanup);
        }

        /// <summary>
        /// Depth-first walk that sets every descendant, not just the direct children.
        /// </summary>
        private void SetEnableControls(bool enabled, ViewGroup viewGroup)
        {
            if (viewGroup != null)
            {
                for (var i = 0; i < viewGroup.ChildCount; i++)
                {
                    var childView = viewGroup.GetChildAt(i);
                    childView.Enabled = enabled;
                    var childViewgroup = childView as ViewGroup;
                    if (childViewgroup != null)
                    {
                        SetEnableControls(enabled, childViewgroup);
                    }
                }
            }
        }
    }
}
