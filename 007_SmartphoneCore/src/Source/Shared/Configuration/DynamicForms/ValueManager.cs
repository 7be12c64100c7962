/*
 * Keeps a dynamic form's controls in step with its property bag. AssociateProcess flattens a
 * process's controls and indexes their validators, value generators, change notifiers, and the
 * properties that their visibility, enabled and refresh conditions depend on.
 * HandleBagPropertyChange then runs each public bag change through validation, generator updates,
 * visibility, refresh, enabled and next-button checks, and raises events only for states that
 * actually flip. A set of errored controls tracks validity; in form error mode, changes to it are
 * fed back through the pseudo-property Default_DC_Form_Errored_Property so conditions on it
 * re-evaluate. AssociateProcess must run first, since until then the lookups are empty and there
 * is no bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.DynamicForms
{
    public class ValueManager : IValueManager
    {
        private List<IValueControl> _controls = new List<IValueControl>();
        private List<IValueControl> _controlsWithVisibilityFormStateCondition = new List<IValueControl>();
        /// <summary>
        /// Shared empty lookups: indexing a lookup with a missing key yields an empty sequence, so
        /// change handling before association simply iterates nothing.
        /// </summary>
        private static readonly ILookup<string, IRefreshableControl> EmptyRefreshableLookup = Enumerable.Empty<IRefreshableControl>().ToLookup(x => string.Empty);
        private static readonly ILookup<string, IValueControl> EmptyControlLookup = Enumerable.Empty<IValueControl>().ToLookup(x => string.Empty);
        /// <summary>
        /// After association these map a property name to the controls whose condition reads it,
        /// compared with CurrentCultureIgnoreCase, so a change to "age" also finds controls
        /// depending on "Age".
        /// </summary>
        private ILookup<string, IValueControl> _controlsWithVisibilityConditionLookup = EmptyControlLookup;
        private ILookup<string, IValueControl> _controlsWithEnabledConditionLookup = EmptyControlLookup;
        private ILookup<string, IRefreshableControl> _controlsOfTypeRefreshableLookup = EmptyRefreshableLookup;
        private Dictionary<string, IValidator> _validators = new Dictionary<string, IValidator>();
        private Dictionary<string, IValueGenerator> _generators = new Dictionary<string, IValueGenerator>();
        /// <summary>
        /// Only the keys matter: a property present here makes a change to it forward a
        /// PropertyChanged action to the shared dynamic form view model.
        /// </summary>
        private Dictionary<string, bool> _notifiers = new Dictionary<string, bool>();
        /// <summary>
        /// Rather than being mutated, the set is replaced on every add or remove, so anyone holding
        /// the previous reference keeps an unchanged snapshot.
        /// </summary>
        private HashSet<IValueControl> _erroredControls = new HashSet<IValueControl>();
        private PropertyBag _bag;

        private ICondition _nextCondition;

        public event EventHandler VisibilityStateChanged;
        public event EventHandler<ControlValidityEventArgs> ValidityChanged;
        public event EventHandler<ControlEnabledEventArgs> EnabledChanged;
        public event EventHandler<ControlRefreshEventArgs> RefreshRequired;

        private EvaluationContext Context
        {
            get
            {
                // Built anew from the bag on every read, so callers take one copy per pass and
                // reuse it.
                return EvaluationContext.FromBag(_bag);
            }
        }

        public bool IsFormErrored { get; private set; }
        public bool InFormErrorMode { get; private set; }

        public bool IsControlVisible(string controlName)
        {
            // Matches the first control with that exact name; an unknown name counts as not
            // visible.
            var control = _controls.FirstOrDefault(c => c.ControlName == controlName);
            return control != null && !control.Invisible;
        }

        public void HandleBagPropertyChange(PropertyBagChangedEventArgs e)
        {
            // Null arguments or an empty property name are ignored.
            if (string.IsNullOrEmpty(e?.PropertyName)) return;

            // No need to process bag property updates for private bag properties.
            if (Configuration.Configuration.IsPrivate(e.PropertyName)) return;

            var ctx = this.Context;

            // Evaluate validity
            EvaluateValidity(e.PropertyName, e.PropertyValue, false);

            // Update generator - do before visibility because generators may impact visibility
            if (_generators.TryGetValue(e.PropertyName, out var generator))
            {
                // A generator bound to the changed property itself overrides the written value,
                // and e.PropertyValue is updated so the tracing below reports the generated value.
                var value = ctx.GetValue(generator);
                _bag[e.PropertyName] = value;
                e.PropertyValue = value;
            }

            if (_notifiers.ContainsKey(e.PropertyName))
            {
                ServiceRegistry.RequestService<IDynamicFormViewModelShared>().ProcessEvent(new DynamicFormAction(ActionType.PropertyChanged) { Identifier = e.PropertyName }, null);
            }

            // Update objects if this property is assigned to their dependency property
            foreach (var gen in _generators.Where(g => g.Value.GetDependencyProperties().Any(s => s == e.PropertyName)).ToList())
            {
                var value = ctx.GetValue(gen.Value);

                if (value != null)
                {
                    _bag[gen.Key] = value;
                    _bag.NotifyPropertyChange(gen.Key);
                }
            }

            // Update visibility

            bool visibilityChanged = false;

            foreach (var control in _controlsWithVisibilityConditionLookup[e.PropertyName])
            {
                bool changed = this.CheckControlVisibility(ctx, control);
                visibilityChanged |= changed;

                // A control that is hidden after the check is dropped from the errored set, so
                // hidden fields never keep the form errored.
                if (control.Invisible && _erroredControls.Count > 0)
                {
                    this.RemoveErroredControl(control);
                }
            }

            // Once the last errored control clears, the flag is reset and the pseudo-property is
            // reprocessed so that controls whose conditions read it update too.
            if (this.IsFormErrored && _erroredControls.Count == 0)
            {
                this.IsFormErrored = false;
                this.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_DC_Form_Errored_Property", null));
            }

            // Update refreshable controls

            foreach (var control in this._controlsOfTypeRefreshableLookup[e.PropertyName])
            {
                this.RefreshRequired?.Invoke(this, new ControlRefreshEventArgs { ControlId = control.ControlName });
            }

            // Update enabled states

            foreach (var control in _controlsWithEnabledConditionLookup[e.PropertyName])
            {
                // The comparison below depends on Evaluate having updated EnabledCondition.State;
                // e.g. State true, condition now false, gives an EnabledChanged event with
                // IsEnabled false.
                var formerState = control.EnabledCondition.State;

                // intentionally set for the check below
                control.Enabled = ctx.Evaluate(control.EnabledCondition);

                if (formerState != control.EnabledCondition.State)
                {
                    Tracing.Write(TraceLevel.Diagnostic, SourceOperation.EnabledChanged, null, null, "Control '{0}' enabled changed to {1} from {2} because of change of property {3} to '{4}'", control.ControlName, control.EnabledCondition.State, formerState, e.PropertyName, e.PropertyValue);

                    var eventargs = new ControlEnabledEventArgs
                    {
                        ControlId = control.ControlName,
                        IsEnabled = control.Enabled
                    };

                    // if this control hosts other controls, pass enabled state of application of host condition to InnerConatolId and repoint the ControlId
                    // to the host control - this will allow all controls to be notified of the event, while preserving the ability
                    // to verify which control the event truly applies to.
                    if (!String.IsNullOrEmpty(control.ParentControlName))
                    {
                        // ParentControlName is filled in by AddControls for controls nested in a
                        // host.
                        eventargs.InnerControlId = control.ControlName;
                        eventargs.ControlId = control.ParentControlName;
                    }

                    this.EnabledChanged?.Invoke(this, eventargs);
                }
            }

            // figure out the state of the Next Button
            if (_nextCondition != null && _nextCondition.IsDependantOn(e.PropertyName))
            {
                var formerState = _nextCondition.State;
                var nextEnabled = ctx.Evaluate(_nextCondition);

                if (formerState != _nextCondition.State)
                {
                    Tracing.Write(TraceLevel.Diagnostic, SourceOperation.EnabledChanged, null, null, "Next button enabled changed to {0} from {1} because of change of property {2} to '{3}'", _nextCondition.State, formerState, e.PropertyName, e.PropertyValue);
                    EnabledChanged?.Invoke(this, new ControlEnabledEventArgs { ControlId = "NEXT_BUTTON_RESERVED", IsEnabled = nextEnabled });
                }
            }

            // A single VisibilityStateChanged event is raised for the whole change, however many
            // controls flipped.
            if (visibilityChanged)
            {
                VisibilityStateChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Raises the event without re-evaluating any condition.
        /// </summary>
        public void CheckVisibility()
        {
            VisibilityStateChanged?.Invoke(this, null);
        }

        private void RemoveErroredControl(IValueControl control)
        {
            if (_erroredControls.Contains(control))
            {
                var updatedErrors = new HashSet<IValueControl>(_erroredControls);
                updatedErrors.Remove(control);
                _erroredControls = updatedErrors;
            }
        }

        private void AddErroredControl(IValueControl control)
        {
            if (!_erroredControls.Contains(control))
            {
                _erroredControls = new HashSet<IValueControl>(_erroredControls) { control };
            }
        }

        private bool CheckControlVisibility(EvaluationContext ctx, IValueControl c)
        {
            // Despite its name, formerVisible holds the previous Invisible flag, so
            // "!formerVisible && visible" means the control has just become hidden.
            bool formerVisible = c.Invisible;
            bool visible = c.Invisible = !ctx.Evaluate(c.VisibilityCondition);

            if (!formerVisible && visible)
            {
                RemoveErroredControl(c);
            }

            // E.g. a shown, editable control whose condition turns false gets its bag property
            // reset to DefaultHiddenValue, or to an empty string, unless KeepHiddenValue is set or
            // a generator owns that property.
            if (!formerVisible && visible && !c.KeepHiddenValue && this.CanEdit(c))
            {
                this._bag.UpdateBag(c.MetadataProperty, c.DefaultHiddenValue ?? string.Empty);
            }

            return (formerVisible != visible);
        }

        /// <summary>
        /// A control is editable here only if it is bound to a property, no generator produces that
        /// property, and the control itself allows editing.
        /// </summary>
        private bool CanEdit(IValueControl c)
        {
            return !string.IsNullOrEmpty(c.MetadataProperty) && !_generators.ContainsKey(c.MetadataProperty) && c.CanEdit();
        }

        #region Process Association

        /// <summary>
        /// Flattens the process's controls, clears all previous state, and then builds the indexes
        /// in locals before assigning them, so the fields never hold half-built data.
        /// </summary>
        public virtual void AssociateProcess(IProcess process)
        {
            List<IValueControl> controls = new List<IValueControl>();

            foreach (var ctr in process.FullControlSet(Orientation.Current))
            {
                AddControls(ctr, controls);
            }

            _bag = process.PropertyBag;

            // This MUST be done before the visibility evaluation below
            _controls = _controlsWithVisibilityFormStateCondition = new List<IValueControl>();
            _controlsWithVisibilityConditionLookup = EmptyControlLookup;
            _controlsWithEnabledConditionLookup = EmptyControlLookup;
            _controlsOfTypeRefreshableLookup = EmptyRefreshableLookup;
            _validators = new Dictionary<string, IValidator>();
            _generators = new Dictionary<string, IValueGenerator>();
            _notifiers = new Dictionary<string, bool>();
            _erroredControls = new HashSet<IValueControl>();
            IsFormErrored = false;
            InFormErrorMode = false;

            _nextCondition = process.CurrentPage.NextEnabledCondition;

            var validators = new Dictionary<string, IValidator>();
            var generators = new Dictionary<string, IValueGenerator>();
            var notifiers = new Dictionary<string, bool>();

            foreach (var control in controls)
            {
                var metadata = control.Metadata;

                // Store information about controls.

                if (metadata != null)
                {
                    if (metadata.NotifyPropertyChanged)
                    {
                        // Notifiers are keyed by Metadata.PropertyName, whereas validators and
                        // generators are keyed by control.MetadataProperty.
                        notifiers[metadata.PropertyName] = true;
                    }

                    // Add validators.
                    if ((metadata?.Validator != null) && (!validators.ContainsKey(control.MetadataProperty)))
                    {
                        validators.Add(control.MetadataProperty, metadata.Validator);
                    }

                    // Add generators.
                    if (metadata?.ValueGenerator != null && !generators.ContainsKey(control.MetadataProperty))
                    {
                        generators.Add(control.MetadataProperty, metadata.ValueGenerator);
                    }
                }
            }

            // Assign variables after complete evaluation
            _controls = controls;
            // Only controls whose visibility depends on form state changes, re-checked by
            // EvaluateFormState.
            _controlsWithVisibilityFormStateCondition = controls.FindAll(c => c.VisibilityCondition?.IsDependantOnFormStateChange == true);
            // A control is listed once under each property its visibility condition depends on.
            _controlsWithVisibilityConditionLookup = controls
                    .Where(c => c.VisibilityCondition != null).SelectMany(c => c.VisibilityCondition.GetDependencyProperties().Select(p => new { c, p }))
                    .ToLookup(a => a.p, a => a.c, StringComparer.CurrentCultureIgnoreCase);
            _controlsWithEnabledConditionLookup = controls
                .Where(c => c.EnabledCondition != null).SelectMany(c => c.EnabledCondition.GetDependencyProperties().Select(p => new { c, p }))
                .ToLookup(a => a.p, a => a.c, StringComparer.CurrentCultureIgnoreCase);
            _controlsOfTypeRefreshableLookup = controls
                .OfType<IRefreshableControl>().SelectMany(c => c.GetDependencyProperties().Select(p => new { c, p }))
                .ToLookup(a => a.p, a => a.c, StringComparer.CurrentCultureIgnoreCase);
            _validators = validators;
            _generators = generators;
            _notifiers = notifiers;
        }

        /// <summary>
        /// Adds controls depth first, with a host before its inner controls, and stamps each inner
        /// control with its host's name so enabled events can be rerouted to the host.
        /// </summary>
        private void AddControls(IValueControl control, List<IValueControl> controls)
        {
            controls.Add(control);

            if (control is IControlHost host)
            {
                foreach (var inner in host.InnerControls)
                {
                    inner.ParentControlName = control.ControlName;
                    AddControls(inner, controls);
                }
            }
        }
        #endregion

        #region Validity

        public virtual bool AreControlsValid()
        {
            return this.GetFailingValidator() == null;
        }

        /// <summary>
        /// Returns the first failing validator in control order among editable controls whose
        /// visibility condition evaluates true now or that have none, with a missing bag value
        /// checked as an empty string. Controls marked IgnoreValidationOnSubmission are skipped,
        /// and null means all pass.
        /// </summary>
        public virtual IValidator GetFailingValidator()
        {
            var ctx = this.Context;

            var visible = _controls.Where(c => c.IsEditable).Where(c => c.VisibilityCondition != null ? ctx.Evaluate(c.VisibilityCondition) : true);

            foreach (var ctr in visible)
            {
                if (!string.IsNullOrEmpty(ctr.MetadataProperty) && _validators.TryGetValue(ctr.MetadataProperty, out var validator))
                {
                    var value = this._bag[ctr.MetadataProperty] ?? string.Empty;

                    if (value != null && !validator.Evaluate(value) && !ctr.Metadata.IgnoreValidationOnSubmission)
                    {
                        return validator;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same filter as GetFailingValidator but, rather than stopping at the first
        /// failure, raises validity for each failing property with forceDisplay set, so errors
        /// appear even on untouched fields.
        /// </summary>
        public void TriggerFailingValidators()
        {
            var ctx = this.Context;

            var visible = this._controls.Where(c => c.IsEditable).Where(c => c.VisibilityCondition != null ? ctx.Evaluate(c.VisibilityCondition) : true);

            foreach (var ctr in visible)
            {
                if (!string.IsNullOrEmpty(ctr.MetadataProperty) && _validators.TryGetValue(ctr.MetadataProperty, out var validator))
                {
                    var value = this._bag[ctr.MetadataProperty] ?? string.Empty;

                    if (!validator.Evaluate(value) && !ctr.Metadata.IgnoreValidationOnSubmission)
                    {
                        EvaluateValidity(ctr.MetadataProperty, value, true);
                    }
                }
            }
        }

        /// <summary>
        /// Turns on error mode, takes the current errored state, and pushes the pseudo-property
        /// through change handling so that controls conditioned on form errors update.
        /// </summary>
        public void EnableFormErrorMode()
        {
            this.InFormErrorMode = true;
            this.IsFormErrored = this._erroredControls.Count > 0;
            this.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_DC_Form_Errored_Property", null));
        }

        /// <summary>
        /// Does nothing for properties without a validator. Events and errored-set bookkeeping run
        /// only while ValidityChanged has a subscriber, once for each control bound to the
        /// property.
        /// </summary>
        public void EvaluateValidity(string propertyName, object value, bool forceDisplay = false)
        {
            if (propertyName != null && _validators.TryGetValue(propertyName, out var validator))
            {
                bool isValid = validator.Evaluate(value);

                if (this.ValidityChanged != null)
                {
                    foreach (var control in _controls.Where(c => c.MetadataProperty != null && c.MetadataProperty == propertyName))
                    {
                        Tracing.Write(TraceLevel.Diagnostic, SourceOperation.Validation, null, null, "Control {0} validity now {1} because value changed to {2}", control.ControlName, isValid, value);

                        ValidityChanged(this, new ControlValidityEventArgs { ControlId = control.ControlName, IsValid = isValid, ForceDisplay = forceDisplay });

                        if (isValid)
                        {
                            this.RemoveErroredControl(control);
                        }
                        else
                        {
                            // A failing control counts as errored only if it is shown and
                            // SuppressInlineErrors is null or false.
                            if (!control.Invisible && ((control.SuppressInlineErrors == null) || (!control.SuppressInlineErrors.Value)))
                            {
                                this.AddErroredControl(control);
                            }
                        }

                        if (this.InFormErrorMode)
                        {
                            // allows for a controls visibility based on whether the form has an error
                            bool formerState = this.IsFormErrored;
                            // In error mode the flag is recomputed for each control, and the
                            // pseudo-property is reprocessed only when it flips, e.g. from false
                            // to true as the first error appears.
                            this.IsFormErrored = this._erroredControls.Count > 0;

                            if (formerState != this.IsFormErrored)
                            {
                                this.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_DC_Form_Errored_Property", null));
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region FormState

        /// <summary>
        /// Re-checks only the controls indexed as depending on form state, and raises one
        /// VisibilityStateChanged event if any of them flipped.
        /// </summary>
        public void EvaluateFormState(FormState currentFormState)
        {
            bool visibilityChanged = false;
            var ctx = this.Context;

            foreach (var c in _controlsWithVisibilityFormStateCondition)
            {
                visibilityChanged |= this.CheckControlVisibility(ctx, c);
            }

            if (visibilityChanged)
            {
                VisibilityStateChanged?.Invoke(this, null);
            }
        }

        #endregion

    }
}
