/*
 * Base wrapper that links one layout control definition to its Android view and keeps the view in
 * step with a form's property bag. The constructor registers the definition and keeps only its
 * token. Control therefore re-resolves the definition through the registry on every access, and it
 * can come back null once the registry no longer maps the token. Create asks CreateView for the
 * view and labels it with the control name. Later calls evaluate visibility and enabled conditions
 * against that view, and CleanUp runs the actions gathered through AddCleanup.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public class SimpleLayoutWrapper<TControlType, TViewType> : ILayoutWrapper, IWrapper
        where TControlType : LayoutControlDefinition
        where TViewType : View
    {
        protected readonly GravityFlags ParentGravity;
        private readonly bool _grow;
        private List<Action> _cleanupActions = new List<Action>();

        protected SimpleLayoutWrapper(
            TControlType control,
            GravityFlags parentGravity,
            int spacing = 0,
            bool grow = false)
        {
            if (control == null)
            {
                throw new ArgumentException("control parameter is null");
            }

            ParentGravity = parentGravity;
            Spacing = spacing;
            _grow = grow;
            UpdateBaseControlDefinition(control);
        }

        public LayoutControlType ControlType { get => this.Control.Type; }

        protected JObject HostObject { get; set; }

        public void SetHostObject(JObject data)
        {
            this.HostObject = data;
        }

        protected bool Grow
        {
            get
            {
                return _grow;
            }
        }

        protected int Spacing
        {
            get; set;
        }

        public virtual bool ApplyPadding => true;

        public string ControlName
        {
            get; private set;
        }

        protected object ControlIdObject
        {
            get; private set;
        }

        protected TViewType MainView
        {
            get;
            private set;
        }

        protected TControlType Control
        {
            get
            {
                return IValueControlsRoot.GetControl<TControlType>(ControlIdObject);
            }
        }

        protected DynamicFormViewModelShared ViewModel
        {
            get
            {
                // Looked up from the service registry on every access. It is null when the
                // registered view model is not a DynamicFormViewModelShared.
                return ServiceRegistry.RequestService<IDynamicFormViewModelShared>() as DynamicFormViewModelShared;
            }
        }

        protected void UpdateBaseControlDefinition(TControlType control)
        {
            // Re-registering the same definition returns its existing token, while a different
            // definition gets a new one. This is how a subclass can point the wrapper at another
            // definition.
            ControlIdObject = IValueControlsRoot.GetId(control);
            ControlName = control?.ControlName;
        }

        public virtual View Create(Context c)
        {
            MainView = this.CreateView(c);

            if (this.MainView != null)
            {
                // The control name becomes the view's content description, its accessibility text.
                this.MainView.ContentDescription = this.ControlName;
            }

            return MainView;
        }

        protected virtual TViewType CreateView(Context c)
        {
            // The base creates nothing, so Create leaves MainView null unless a subclass overrides
            // this method.
            return MainView;
        }

        public virtual bool SetTag(int index)
        {
            // Expects a view from Create. An existing tag is never overwritten: the integer tag is
            // set only on an untagged view, and the return value says whether it was set.
            bool added = this.MainView.Tag == null;

            if (added)
            {
                this.MainView.Tag = new Java.Lang.Integer(index);
            }

            return added;
        }

        public virtual bool SetControlVisbilityState(IConditionValueSelector propertyBag, ViewStates goneState = ViewStates.Gone, View view = null)
        {
            return this.SetControlsVisbility(Control, propertyBag, goneState, view);
        }

        public virtual bool SetControlEnabledState(IConditionValueSelector propertyBag)
        {
            if (MainView == null)
            {
                return false;
            }

            // A missing EnabledCondition means enabled. The result is applied to the view and then
            // to every descendant through SetEnableControls.
            bool controlEnabled = Control.EnabledCondition == null || Control.EnabledCondition.Evaluate(EvaluationContext.FromSelector(propertyBag));
            this.MainView.Enabled = controlEnabled;

            var group = (this.MainView as ViewGroup);
            SetEnableControls(controlEnabled, group);
            return controlEnabled;
        }

        public void HandleControlEnabledUpdate(ControlEnabledEventArgs enabledEventArgs)
        {
            // The target is the descendant tagged with the inner control id, or with the control
            // id when the inner id is null; FindViewWithTag also matches MainView itself. When
            // nothing matches, only a null group reaches SetEnableControls, which does nothing.
            var view = this.MainView.FindViewWithTag(new Java.Lang.String(enabledEventArgs.InnerControlId ?? enabledEventArgs.ControlId));

            if (view != null)
            {
                view.Enabled = enabledEventArgs.IsEnabled;
            }

            var group = view as ViewGroup;
            SetEnableControls(enabledEventArgs.IsEnabled, group);
        }

        public virtual bool IsDependentOnProperty(string propertyName)
        {
            // Matching is case-insensitive, and the result is false while the definition cannot be
            // resolved.
            return this.Control != null && string.Equals(this.Control.MetadataProperty, propertyName, StringComparison.OrdinalIgnoreCase);
        }

        public virtual bool HasControl(string controlName)
        {
            return this.Control != null && string.Equals(this.Control.ControlName, controlName, StringComparison.OrdinalIgnoreCase);
        }

        public virtual void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
        }

        public virtual void Hook()
        {
        }

        public virtual void CleanUp()
        {
            // Actions run in registration order and the list is then emptied, so a second CleanUp
            // runs none of them.
            foreach (var cleanupAction in _cleanupActions)
            {
                cleanupAction();
            }

            _cleanupActions.Clear();
        }

        public virtual void UpdateValidity(ControlValidityEventArgs validArgs)
        {
        }

        protected bool SetControlsVisbility(LayoutControlDefinition ctl, IConditionValueSelector propertyBag, ViewStates goneState, View view)
        {
            // Without a control name or a created view, nothing is evaluated and false is
            // returned, leaving Invisible as it was.
            if (ctl.ControlName == null || MainView == null)
            {
                return false;
            }

            EvaluationContext context = EvaluationContext.FromSelector(propertyBag);
            bool visible = ctl.VisibilityCondition == null || context.Evaluate(ctl.VisibilityCondition, source: null);
            // An explicitly passed view takes precedence over the tag lookup. Invisible is
            // recorded on the definition even when no view was found.
            View toBeHiddenView = view ?? this.FindViewToChangeVisbilityOf(ctl);

            if (toBeHiddenView != null)
            {
                toBeHiddenView.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
                toBeHiddenView.Invalidate();
            }

            ctl.Invisible = !visible;
            return visible;
        }

        protected virtual View FindViewToChangeVisbilityOf(LayoutControlDefinition ctl)
        {
            string controlName = ctl.ControlName;

            // Growing controls may have an outer view tagged with the control name plus
            // "CtlGrowOuter". When that view is present it is the one shown or hidden; otherwise
            // the view tagged with the plain name is used.
            if (this._grow)
            {
                // Search for the grow container view
                var old_ctl = MainView.FindViewWithTag(new Java.Lang.String(controlName + "CtlGrowOuter"));

                if (old_ctl != null)
                {
                    return old_ctl;
                }
            }

            if (!string.IsNullOrEmpty(controlName))
            {
                return this.MainView.FindViewWithTag(new Java.Lang.String(controlName));
            }

            return null;
        }

        protected static Drawable GetImage(Context c, string imageName, bool loadFromIsolatedStorage)
        {
            Drawable drawable = null;

            // Images come either as bytes from the storage provider, keyed by a unique file name
            // derived from imageName, or as a theme resource looked up by name. A missing
            // provider, file, decode result or resource yields null.
            if (loadFromIsolatedStorage)
            {
                IStorageProvider storageProvider = ServiceRegistry.RequestService<IStorageProvider>();
                byte[] source = storageProvider?.LoadImage(IsolatedStorageHelpers.GetUniqueFileName(imageName, false));

                if (source != null)
                {
                    var image = global::Android.Graphics.BitmapFactory.DecodeByteArray(source, 0, source.Length);

                    if (image != null)
                    {
                        drawable = new BitmapDrawable(image);
                    }
                }
            }
            else
            {
                int? id = ThemeProvider.GetResourceByName(imageName);

                if (id.HasValue)
                {
                    drawable = c.Resources.GetDrawable(id.Value);
                }
            }

            return drawable;
        }

        protected void RunEventHandlerSafely(Action action)
        {
            // Only ObjectDisposedException is swallowed, so a handler that runs against disposed
            // objects ends quietly while any other exception still propagates.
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
            this._cleanupActions.Add(cleanup);
        }

        private void SetEnableControls(bool enabled, ViewGroup viewGroup)
        {
            // Walks the whole subtree depth first, setting every descendant to the same state. A
            // null group, as for a non-container view, ends the recursion.
            if (null != viewGroup)
            {
                for (int i = 0; i < viewGroup.ChildCount; i++)
                {
                    var childView = viewGroup.GetChildAt(i);
                    childView.Enabled = enabled;

                    var group = (childView as ViewGroup);
                    SetEnableControls(enabled, group);
                }
            }
        }
    }
}
