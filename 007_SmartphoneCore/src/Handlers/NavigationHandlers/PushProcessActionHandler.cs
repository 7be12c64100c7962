using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Sound;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using System.Diagnostics;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    /// <summary>
    /// Launches process ProcessId on top of the current one. Each guard below halts and keeps its
    /// reason for Diagnostics.
    /// </summary>
    public class PushProcessActionHandler : DynamicFormActionHandler
    {
        private string _result;
        private bool _launched = false;

        public PushProcessActionHandler()
        {
            // By default a failed launch continues the action list, unless a failure page is set
            // or this value is changed.
            HandlerResultsOnFailure = HandlerResults.Continue;
        }

        public string ProcessId { get; set; }
        public string DestinationPageOnFailure { get; set; }

        public List<Tuple<string, IPropertyGenerator>> PropertyGenerators { get; set; }
        public string SourceObjectProperty { get; set; }
        public string ActionDataObjectProperty { get; set; }

        /// <summary>
        /// Pushes the current object to the Process, rather than the DataObject.  A SourceObjectProperty,
        /// if set, still takes precedence.
        /// </summary>
        public bool PushCurrentObject { get; set; }

        public SoundType? NotificationSound { get; set; }
        public HandlerResults HandlerResultsOnFailure { get; set; }

        public bool PlayOnRemoteDevice { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (!(context.CurrentProcess is IProcess process))
            {
                _result = "Invalid sandbox process selected";
                return new HandlerResult(HandlerResults.Halt);
            }

            var dynamicFormHelper = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (dynamicFormHelper != null)
            {
                if (dynamicFormHelper.IsInOtherForm)
                {
                    _result = "Another form is currently being displayed";
                    return new HandlerResult(HandlerResults.Halt);
                }
                else if(dynamicFormHelper.IsInPhotoProcess)
                {
                    _result = "User is currently using camera.";
                    return new HandlerResult(HandlerResults.Halt);
                }
            }

            //if we've selected 'novigation' this will block the user, so stop this from happening now
            if (process.CurrentPage?.LockOtherProcesses == true)
            {
                _result = "Current page does not allow other processes to be launched";
                return new HandlerResult(HandlerResults.Halt);
            }

            // A JObject found at ActionDataObjectProperty replaces action.Data, so it feeds both
            // the generators and the pushed object. Any other value leaves Data unchanged.
            if (!string.IsNullOrEmpty(ActionDataObjectProperty))
            {
                var actionDataObject = context.GetProperty(ActionDataObjectProperty) as JObject;
                if (actionDataObject != null)
                {
                    action.Data = actionDataObject;
                }
            }

            List<Tuple<string, object>> propertyArguments = new List<Tuple<string, object>>();
            if (PropertyGenerators != null)
            {
                JObject dataobject = action.Data as JObject;
                // Generators evaluate with action.Data as the current item only when it is a
                // JObject. A null using target is allowed and disposes nothing.
                using (dataobject != null ? context.WithCurrentItem(dataobject) : null)
                {
                    propertyArguments.AddRange(PropertyGenerators.Select((pg) => new Tuple<string, object>(pg.Item1, context.GetValue(pg.Item2))));
                }
            }

            // Pushing the process that is already current is refused. This check runs after the
            // generators have been evaluated.
            if (process.Config != null && process.Config.ProcessConfigId == ProcessId)
            {
                _result = "Duplicate process requested";
                return new HandlerResult(HandlerResults.Halt);
            }

            // SourceObjectProperty wins over PushCurrentObject, which wins over action.Data. A
            // source property holding a non-JObject gives null.
            JObject obj = PushCurrentObject ? process.Object : (action.Data as JObject);

            if (!string.IsNullOrEmpty(SourceObjectProperty))
            {
                obj = process.PropertyBag[SourceObjectProperty] as JObject;
            }

            // A null result from PushProcess means the launch failed.
            if (await process.PushProcess(ProcessId, obj, propertyArguments) == null)
            {
                //return to the destination page on failure
                if (!string.IsNullOrEmpty(DestinationPageOnFailure))
                {
                    await process.SwitchPage(DestinationPageOnFailure, false);
                    _result = $"Failed to launch process - branching to failure page {DestinationPageOnFailure}";
                    return new HandlerResult(HandlerResults.Branch);
                }

                return new HandlerResult(HandlerResultsOnFailure);
            }

            //add notification sound
            if (NotificationSound != null)
            {
                var soundManager = ServiceRegistry.RequestService<ISoundManager>();
                soundManager?.PlaySound(NotificationSound.Value, PlayOnRemoteDevice);
            }

            _launched = true;

            return new HandlerResult(HandlerResults.Branch);
        }

        /// <summary>
        /// Reports success once a launch has succeeded; otherwise it reports the stored failure
        /// reason.
        /// </summary>
        public override string Diagnostics
        {
            get
            {
                if (_launched) return $"Process {ProcessId} successfully launched";
                return $"Process {ProcessId} failed to launch: {_result}";
            }
        }
    }
}
