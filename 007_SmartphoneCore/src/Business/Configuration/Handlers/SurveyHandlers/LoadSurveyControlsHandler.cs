/*
 * Builds survey question controls on a dynamic form page from survey JSON, together with their
 * bound properties and their validation and prompt handlers, and runs as a shared action handler.
 * The question list comes from one of two places: the current process's own object, or, for a
 * hybrid page, the first entry of a question set held in a parent process's property bag. Saved
 * answers for resuming are read from that same parent's bag. Each pass first strips the
 * per-question controls and handlers an earlier pass generated, then walks the questions in order,
 * creating controls per question type, registering or reusing property metadata and seeding the
 * property bag. A non-hybrid page then gets a bottom button strip whose SurveyNext button is the
 * action most generated handlers listen to, and the result reports whether any control is visible
 * under the current bag values.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.DataSources;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers;
using Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers;
using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.Configuration.ValueTransforms;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.SurveyHandlers
{
    /// <summary>
    /// Configured as a handler object whose public properties are set before it runs. The method
    /// below also writes defaults back into ValidationAction and FailPromptMessage, so those values
    /// persist on the instance for later runs.
    /// </summary>
    public class LoadSurveyControlsHandler : SharedActionHandler
    {
        /// <summary>
        /// When false, the whole page is rebuilt from the process's own JSON. When true, questions
        /// are merged into an existing page read from the parent property bag, keeping its other
        /// handlers and properties.
        /// </summary>
        public bool HybridPage { get; set; }
        /// <summary>
        /// Name of an existing control on a hybrid page; generated controls are placed relative to
        /// it. It is ignored on a non-hybrid page, where questions start at index 0.
        /// </summary>
        public string InsertAfter { get; set; }
        /// <summary>
        /// Property bag key, looked up on the source process, holding a JObject of saved answers
        /// keyed by the generated "surveyId,questionId" names.
        /// </summary>
        public string ParentResponseProperty { get; set; }
        /// <summary>
        /// Page to fill; when no page of that name is found, the process's current page is used
        /// instead.
        /// </summary>
        public string PageName { get; set; }
        /// <summary>
        /// Property bag key, on the source process, of a JArray whose first element supplies the
        /// Controls and FirstPage of a hybrid page.
        /// </summary>
        public string QuestionSetProperty { get; set; }
        /// <summary>
        /// Optional property bag key that receives the generated property names of the questions
        /// that produced a control.
        /// </summary>
        public string SurveyQuestionPropertyNames { get; set; }
        /// <summary>
        /// Makes the question set and saved answers come from the running process even when the
        /// context has a parent process.
        /// </summary>
        public bool UseChildProcess { get; set; }
        /// <summary>
        /// Enables the confirmation prompts added for answers marked as fail responses on picker,
        /// radio and switch questions.
        /// </summary>
        public bool ShowFailPrompt { get; set; }
        /// <summary>
        /// Prompt text for fail responses. When null it is loaded from the
        /// SurveyFailedQuestionDataMessage app messages on first need, and each prompt handler gets
        /// its own copies of these messages.
        /// </summary>
        public List<DynamicControlMessage> FailPromptMessage { get; set; }
        /// <summary>
        /// Action that the validation message handlers and the trim handler attach to; it is
        /// defaulted to a SurveyNext button press when null. The fail prompts and the
        /// SkipFailPrompts reset always use the SurveyNext press regardless of this value.
        /// </summary>
        public DynamicFormAction ValidationAction { get; set; }

        /// <summary>
        /// Returns false only when the current process is not an IProcess, and true when there are
        /// no questions. Otherwise it returns whether any non-label control is visible. Control
        /// positions and handler list positions are computed as the method goes, so the order of
        /// the steps below matters.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // check the passed in process is an IProcess and not something else
            if (!(context.CurrentProcess is IProcess process))
            {
                return Task.FromResult(false);
            }

            // Sets the inherited flag on this instance before any page changes; nothing here
            // resets it.
            HaltOnFail = true;

            // Insert index for generated controls. It stays 0 unless a hybrid page names an
            // InsertAfter control, and it grows by one for each control inserted.
            int newControlPosition = 0;

            // Used for property metadata, app messages and labels, and to create annotated image
            // process configs.
            IConfigurationManager configManager = ServiceRegistry.RequireService<IConfigurationManager>();

            DynamicPage currentPage = process.FindPage(PageName);

            if (currentPage == null)
            {
                currentPage = process.CurrentPage;
            }

            // Source of the question set and saved answers: the parent when one exists and
            // UseChildProcess is false, otherwise the running process. Generated controls, option
            // lists and seeded values still go to the running process and its page.
            IProcess parentProcess = context.ParentProcess != null && !UseChildProcess ? context.ParentProcess : process;

            // Drives the back-navigation handling at the end; it is set only from the JSON and
            // stays false otherwise.
            bool firstSurveyPage = false;
            // Stays null when the JSON holds no Controls array or the hybrid question set is
            // missing, which ends the call early.
            JArray questions = null;

            if (!HybridPage)
            {
                // Non-hybrid input: the process object itself carries the Controls array and a
                // FirstPage flag.
                questions = process.Object.SelectToken("$.Controls") as JArray;
                firstSurveyPage = process.Object.Value<bool>("FirstPage");
            }
            else
            {
                // get the question set
                JArray questionSet = parentProcess.PropertyBag[QuestionSetProperty] as JArray;
                
                // A missing or non-array question set leaves questions null.
                if (questionSet != null)
                {
                    // get the first page (that will be the only page)
                    questions = questionSet.SelectToken("$.[0].Controls") as JArray;

                    // check for first survey page
                    JToken firstPageToken = questionSet.SelectToken("$.[0].FirstPage");

                    if (firstPageToken != null)
                    {
                        // Parses the token's text, so a JSON true or the string "True" both give
                        // true; any other text leaves firstSurveyPage false.
                        bool.TryParse(firstPageToken.ToString(), out firstSurveyPage);
                    }
                }
            }

            if (questions == null)
            {
                // Returns success with the page unchanged, before any generated controls or
                // handlers are removed.
                return Task.FromResult(true);
            }

            // remove any previously generated survey controls (their names contain a comma)
            List<DynamicControl> filteredControls = currentPage.Controls
                .Where(c => !c.ControlName.Contains(","))
                .ToList();

            currentPage.HideNext = true;
            // Every generated per-question control name contains the comma from
            // "surveyId,questionId", including the LBL labels and signature button strips. This
            // step therefore drops them all while keeping hand-configured controls in their order
            // in the same Controls list. The SurveyButtonStrip name has no comma, so that strip is
            // removed separately below, as are ValidationMessageHandlers, which are rebuilt per
            // question.
            currentPage.Controls.Clear();
            currentPage.Controls.AddRange(filteredControls);

            // remove the survey button strip
            currentPage.Controls.RemoveAll(c => c.ControlName == "SurveyButtonStrip");

            // remove any validation messaging handlers
            currentPage.Handlers.RemoveAll(h => h is ValidationMessageHandler);

            // if this is not a hybrid page, clear handlers from the page
            // and properties from the property bag
            if (!HybridPage)
            {
                // A non-hybrid page is fully regenerated: every handler and bag property goes, so
                // all handlers and values below are rebuilt from the JSON and the saved answers.
                currentPage.Handlers.Clear();
                process.PropertyBag.ClearProperties();
            }
            else if (!string.IsNullOrEmpty(InsertAfter))
            {
                // Hybrid page: generated controls are placed relative to the named control. For
                // example, InsertAfter found at index 3 gives position 4. Found at index 0, it
                // leaves position 0, which puts the questions before that control; not found also
                // leaves 0.
                DynamicControl existingControl = currentPage.Controls.FirstOrDefault(c => c.ControlName == InsertAfter);

                if (existingControl != null)
                {
                    newControlPosition = currentPage.Controls.IndexOf(existingControl);

                    if (newControlPosition == -1)
                    {
                        newControlPosition = 0;
                    }
                    else if (newControlPosition > 0)
                    {
                        newControlPosition++;
                    }
                }
            }

            // JObject will (should) always be returned for the survey responses
            JObject currJObject = parentProcess.PropertyBag[ParentResponseProperty] as JObject;

            // Set once any question gets a barcode-mask regex validator; it decides whether scan
            // support is added after the loop.
            bool containsRegexDataDeclaration = false;
            // Zero-based count of questions read so far, shown one-based in messages; for example,
            // the third question is "question 3".
            int questionNumber = 0;

            // Generated property names, in question order, of the questions that produced a
            // control; they are stored under SurveyQuestionPropertyNames at the end.
            List<string> questionProperties = new List<string>();

            if (ValidationAction == null)
            {
                // The default is kept on this instance, so later runs reuse it.
                ValidationAction = new DynamicFormAction(ActionType.ButtonPress) { Identifier = "SurveyNext" };
            }

            // reset the 'SkipFailPrompts' property when the next button is pressed
            var clearFailsHandler = new SetHardcodedPropertyHandler()
            {
                ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = "SurveyNext" },
                PropertyName = "SkipFailPrompts",
                Value = false
            };

            // Added before any fail prompt handlers this run creates. Those prompts fire only
            // while SkipFailPrompts equals "false", and this handler resets the property on each
            // SurveyNext press.
            currentPage.Handlers.Add(clearFailsHandler);

            // iterate the questions
            foreach (JToken questionToken in questions)
            {
                string surveyId = (string)questionToken.Value<string>("SurveyId");
                string questionId = (string)questionToken.Value<string>("QuestionId");
                // Key that ties a question's control, metadata property, bag value and saved
                // answer together. For example, SurveyId 12 and QuestionId 40 give "12,40", a
                // label named "12,40LBL" and options stored as "12,40Options".
                string propName = $"{surveyId},{questionId}";

                // Selects the control built below. A type with no case leaves both controls null,
                // so nothing is shown, but the property is still registered and its bag value
                // still seeded.
                byte questionTypeId = (byte)questionToken.Value<byte>("QuestionTypeId");

                // Input control bound to propName; a question whose control stays null adds no
                // controls and is left out of questionProperties.
                DynamicControl actual = null;
                // Caption placed above the input; switch questions leave it null and carry the
                // text inside the switch instead.
                DynamicControl label = null;

                switch (questionTypeId)
                {
                    // Types 1 and 2 both give a text input. They differ later: type 1 gets a
                    // Restricted metadata subtype, and both may get a barcode-mask validator.
                    case 1:
                    case 2:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        actual = new DynamicTextControl();

                        break;

                    case 3:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        actual = new DynamicSliderControl
                        {
                            Maximum = 5
                        };

                        break;

                    case 4:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        // The options are stored in the bag under propName + "Options" because the
                        // picker's JArrayDataSource names its list by property. It uses
                        // QuestionOptionId as the value and QuestionOptionText as the description.
                        JArray options = questionToken.Value<JArray>("Options");
                        process.PropertyBag.UpdateBag(propName + "Options", options);

                        actual = new DynamicPickerControl
                        {
                            DefaultToBlank = true,
                            DataSource = new JArrayDataSource
                            {
                                ListProperty = propName + "Options",
                                ValueProperty = "QuestionOptionId",
                                DescriptionProperty = "QuestionOptionText"
                            }
                        };

                        break;

                    case 5:

                        // A switch gets no label; its question text is added to the switch's own
                        // labels further down, and its bag value defaults to "false".
                        actual = new DynamicSwitchControl
                        {
                            DefaultHiddenValue = false
                        };

                        break;

                    case 6:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        actual = new DynamicDateControl();

                        break;

                    case 7:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        // The button is named propName, so its press identifier matches the
                        // TakePhotoActionHandler below, which is configured with the same property
                        // name.
                        actual = new DynamicButtonControl
                        {
                            ControlName = propName,
                            Labels = AppMessages.TakePhotoLabel
                        };

                        // check if we have the handler
                        if (!currentPage.Handlers.Any(h => h.ActionInfo.ActionType == ActionType.ButtonPress && h.ActionInfo.Identifier == propName))
                        {
                            // Guarded so that a hybrid page, whose other handlers survive between
                            // runs, does not collect a second handler for the same button.
                            currentPage.Handlers.Add(new TakePhotoActionHandler
                            {
                                ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = propName },
                                PropertyName = propName
                            });
                        }

                        break;

                    case 8:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        // A plain control of the Signature type; its validator, a clear-button
                        // strip and the clear handler are added further down.
                        actual = new DynamicControl(DynamicControlType.Signature);

                        break;

                    case 9:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        // Five radio-mode buttons named "1" to "5", shown as sentiment icons
                        // ordered from very dissatisfied to very satisfied. The strip's
                        // MetadataProperty is propName, and it is set again later as for other
                        // bound controls.
                        actual = new DynamicButtonStripControl()
                        {
                            RadioButtonMode = true,
                            MetadataProperty = propName,
                            RemoveTopPadding = true,
                            InnerControls = new List<IValueControl>
                            {
                                new DynamicButtonControl
                                {
                                    ControlName = "1",
                                    VectorGraphics = true,
                                    VectorText = "sentiment_very_dissatisfied",
                                    VectorStyle = VectorFontStyle.Materialv2
                                },
                                new DynamicButtonControl
                                {
                                    ControlName = "2",
                                    VectorGraphics = true,
                                    VectorText = "sentiment_dissatisfied",
                                    VectorStyle = VectorFontStyle.Materialv2
                                },
                                new DynamicButtonControl
                                {
                                    ControlName = "3",
                                    VectorGraphics = true,
                                    VectorText = "sentiment_neutral",
                                    VectorStyle = VectorFontStyle.Materialv2
                                },
                                new DynamicButtonControl
                                {
                                    ControlName = "4",
                                    VectorGraphics = true,
                                    VectorText = "sentiment_satisfied",
                                    VectorStyle = VectorFontStyle.Materialv2
                                },
                                new DynamicButtonControl
                                {
                                    ControlName = "5",
                                    VectorGraphics = true,
                                    VectorText = "sentiment_very_satisfied",
                                    VectorStyle = VectorFontStyle.Materialv2
                                }
                            }
                        };

                        break;

                    case 10:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        actual = new DynamicButtonControl
                        {
                            ControlName = propName,
                            Labels = AppMessages.AnnotateImageLabel
                        };

                        // check if we have the handler
                        if (!currentPage.Handlers.Any(h => h.ActionInfo.ActionType == ActionType.ButtonPress && h.ActionInfo.Identifier == propName))
                        {
                            // Get our image key and generate a page name
                            string imageKey = questionToken.Value<string>("ImageKey");
                            // For example, ImageKey "abc" gives the process id
                            // "DynamicGenerated_abcProcess". The config is created under that id
                            // before the push handler refers to it.
                            string annotatedImagePageKey = $"DynamicGenerated_{imageKey}Process";

                            // We need to create at page with our configured annotations
                            configManager.CreateAnnotatedImageConfig(propName, imageKey, annotatedImagePageKey);

                            // Pressing the button pushes that process, with one property generator
                            // entry keyed by propName that is configured with the same property
                            // name.
                            currentPage.Handlers.Add(new PushProcessActionHandler
                            {
                                ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = propName },
                                ProcessId = annotatedImagePageKey,
                                PropertyGenerators = new List<System.Tuple<string, IPropertyGenerator>>
                                {
                                    new System.Tuple<string, IPropertyGenerator>(propName, new BaggedPropertyGenerator
                                    {
                                        PropertyName = propName
                                    })
                                }
                            });
                        }

                        break;

                    case 11:

                        label = new DynamicLabelControl
                        {
                            ControlName = propName + "LBL",
                            Labels = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = (string)questionToken.Value<string>("QuestionText")
                                }
                            }
                        };

                        // Same option storage as the picker, but the radio buttons take the list
                        // property name directly.
                        JArray options2 = questionToken.Value<JArray>("Options");
                        process.PropertyBag.UpdateBag(propName + "Options", options2);

                        actual = new DynamicRadioButtonsControl
                        {
                            DataSourceProperty = propName + "Options",
                            ValueProperty = "QuestionOptionId",
                            DescriptionProperty = "QuestionOptionText"
                        };

                        break;
                }

                // see if we have a property with this name - otherwise add one
                PropertyMetadata property = configManager.GetProperty(propName);
                // True when no metadata property existed and a new one is built here. The new one
                // is registered only after its validator has been chosen.
                bool hasProperty = false;

                if (property == null)
                {
                    hasProperty = true;

                    // New properties are strings; type 1 gets the Restricted subtype and every
                    // other type General.
                    property = new PropertyMetadata
                    {
                        PropertyName = propName,
                        PropertyType = MetadataType.String,
                        SubType = (questionTypeId == (byte)1) ? MetadataSubType.Restricted : MetadataSubType.General
                    };

                    if (questionTypeId == 5)
                    {
                        // Switch properties start as false.
                        property.InitialValue = false;
                    }
                }
                else
                {
                    // Reused properties lose any validator from an earlier run, so the checks
                    // below start from none.
                    property.Validator = null;
                }

                // check for regex
                if (questionTypeId == 1 || questionTypeId == 2)
                {
                    // The category id takes precedence over the type id; when both are zero the
                    // question gets no regex validator.
                    byte barcodeMaskCategoryId = (byte)questionToken.Value<byte>("BarcodeMaskCategoryId");
                    byte barcodeMaskTypeId = (byte)questionToken.Value<byte>("BarcodeMaskTypeId");

                    if (barcodeMaskCategoryId > 0)
                    {
                        containsRegexDataDeclaration = true;

                        // Configured with the BarcodeMask table, its Mask field and an equality
                        // condition on CategoryId. For example, category 7 compares with "7", and
                        // FriendlyName is "question 3" when questionNumber is 2.
                        property.Validator = new DbRegexValidator
                        {
                            TableName = "BarcodeMask",
                            FriendlyName = $"question {(questionNumber + 1)}",
                            RegexFieldName = "Mask",
                            Condition = new EqualityCondition
                            {
                                PropertyName = "CategoryId",
                                ComparisonValue = barcodeMaskCategoryId.ToString()
                            }
                        };
                    }
                    else if (barcodeMaskTypeId > 0)
                    {
                        containsRegexDataDeclaration = true;

                        // Same validator, filtered on TypeId instead.
                        property.Validator = new DbRegexValidator
                        {
                            TableName = "BarcodeMask",
                            FriendlyName = $"question {(questionNumber + 1)}",
                            RegexFieldName = "Mask",
                            Condition = new EqualityCondition
                            {
                                PropertyName = "TypeId",
                                ComparisonValue = barcodeMaskTypeId.ToString()
                            }
                        };
                    }

                    // Only masked text questions reach this point with a validator, since it was
                    // cleared or never set above.
                    if (property.Validator != null && property.Validator is DbRegexValidator)
                    {
                        string customDescription = questionToken.Value<string>("QuestionText");

                        // Attaches to ValidationAction, which is non-null by now, through a
                        // DbRegexCondition sharing the property's validator instance; the text
                        // comes from SurveyInvalidFormatMessage.
                        var handler = new ValidationMessageHandler
                        {
                            ActionInfo = ValidationAction ?? new DynamicFormAction(ActionType.ButtonPress) { Identifier = "SurveyNext"},
                            Condition = new DbRegexCondition
                            {
                                PropertyName = propName,
                                Validator = property.Validator as DbRegexValidator
                            },
                            Messages = configManager.GetAppMessages("SurveyInvalidFormatMessage")
                        };

                        // replace place holder with proper description
                        foreach (DynamicControlMessage message in handler.Messages)
                        {
                            try
                            {
                                // Fills {0} with the one-based question number and {1} with the
                                // question text; a message whose format string does not fit is
                                // left as it was.
                                message.Message = string.Format(message.Message, questionNumber + 1, customDescription);
                            }
                            catch
                            {
                                // swallow
                            }
                        }

                        // check if the one we want to add is already present, in that case we append the next, otherwise we add it
                        IDynamicFormActionHandler actualHandler = currentPage.Handlers.LastOrDefault(h => h is ValidationMessageHandler &&
                            (h.ActionInfo.ActionType == ValidationAction.ActionType && !string.IsNullOrEmpty(h.ActionInfo.Identifier) &&
                            h.ActionInfo.Identifier == ValidationAction.Identifier));

                        // Keeps validation handlers for the same action grouped in question order.
                        // A new one goes right after the last existing one, so [A, V1, B] becomes
                        // [A, V1, V2, B]; when there is none yet, it is appended.
                        if (actualHandler == null)
                        {
                            // add the baby
                            currentPage.Handlers.Add(handler);
                        }
                        else
                        {
                            int pos = currentPage.Handlers.IndexOf(actualHandler);

                            currentPage.Handlers.Insert(pos == -1 ? 0 : pos + 1, handler);
                        }
                    }
                }

                // if we have a regex validator, we do not need an `AnyDataValidator` 
                if (property.Validator == null)
                {
                    // before we add the property - check for fail options for export
                    if (questionTypeId == 4 || questionTypeId == 11)
                    {
                        // Reached only by questions without a regex validator. Picker and radio
                        // questions collect the options whose IsFailResponse is true, skipping
                        // options where the flag is missing or null.
                        JArray options = questionToken.Value<JArray>("Options");
                        JArray options2 = new JArray();

                        foreach (JToken opt in options)
                        {
                            if (opt["IsFailResponse"] != null && opt["IsFailResponse"].Type != JTokenType.Null && opt.Value<bool>("IsFailResponse"))
                            {
                                options2.Add(opt);
                            }
                        }

                        // When there is at least one fail option, the list is stored as
                        // "{propName}FailOptionList" even if ShowFailPrompt is false.
                        if (options2 != null && options2.Count() > 0)
                        {
                            // add property bag settings so we can use these elsewhere
                            process.PropertyBag.UpdateBag($"{propName}FailOptionList", options2);

                            if (ShowFailPrompt)
                            {
                                // setup a default prompt if we don't have one
                                if (FailPromptMessage == null)
                                {
                                    // Loaded once and kept on the instance for later questions and
                                    // runs.
                                    FailPromptMessage = configManager.GetAppMessages("SurveyFailedQuestionDataMessage");
                                }

                                // add a basic condition - prompt if we have a selected value with a fail value
                                var handler = new BasicConditionHandler
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = "SurveyNext" },
                                    Condition = new ConditionGroup
                                    {
                                        AppendType = ConditionAppendType.And,
                                        Conditions = new List<ICondition>
                                        {
                                            new EqualityCondition
                                            {
                                                // All three conditions must hold: prompts not yet
                                                // skipped, the question answered, and some fail
                                                // option's QuestionOptionId equal to the answer held
                                                // in propName.
                                                PropertyName = "SkipFailPrompts",
                                                ComparisonValue = "false"
                                            },
                                            new FieldHasDataCondition
                                            {
                                                PropertyName = propName
                                            },
                                            new AnyInCollectionCondition
                                            {
                                                PropertyName = $"{propName}FailOptionList",
                                                Conditions = new List<ICondition>
                                                {
                                                    new EqualityCondition
                                                    {
                                                        PropertyName = "QuestionOptionId",
                                                        PropertyBagComparisonValue = propName
                                                    }
                                                }
                                            }
                                        }
                                    },
                                    Handler = new PromptConditionHandler
                                    {
                                        Messages =  FailPromptMessage.Select(dm => new DynamicControlMessage
                                        {
                                            LCID = dm.LCID,
                                            Caption = dm.Caption,
                                            Message = dm.Message
                                        }).ToList(),
                                        OkHandlers = new List<IDynamicFormActionHandler>
                                        {
                                            new SetHardcodedPropertyHandler
                                            {
                                                // Choosing OK sets SkipFailPrompts to "true", which
                                                // stops the other fail prompts from matching until
                                                // the reset on the next SurveyNext press. Cancelling
                                                // returns a Halt result.
                                                PropertyName = "SkipFailPrompts",
                                                Value = "true"
                                            }
                                        },
                                        CancelHandlers = new List<IDynamicFormActionHandler>
                                        {
                                            new SpecifiedResultHandler 
                                            {
                                                Result = HandlerResults.Halt
                                            }
                                        }
                                    }
                                };

                                // Appended after the SkipFailPrompts reset handler added before
                                // the loop.
                                currentPage.Handlers.Add(handler);                            
                            }
                        }
                    }

                    // same for switch control (boolean) except at this time we support a single response (not true/false)
                    if (questionTypeId == 5 && ShowFailPrompt)
                    {
                        // A switch has a single fail answer, given as text and compared with the
                        // bag value, for example "true"; a question without FailResponseText gets
                        // no prompt.
                        string failResponse = questionToken.Value<string>("FailResponseText");

                        if (failResponse != null)
                        {
                            // setup a default prompt if we don't have one
                            if (FailPromptMessage == null)
                            {
                                FailPromptMessage = configManager.GetAppMessages("SurveyFailedQuestionDataMessage");
                            }

                            // add a basic condition - prompt if we have a selected value with a fail value
                            var handler = new BasicConditionHandler
                            {
                                ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = "SurveyNext" },
                                Condition = new ConditionGroup
                                {
                                    AppendType = ConditionAppendType.And,
                                    Conditions = new List<ICondition>
                                    {
                                        new FieldHasDataCondition
                                        {
                                            PropertyName = propName
                                        },
                                        new EqualityCondition
                                        {
                                            PropertyName = propName,
                                            ComparisonValue = failResponse
                                        },
                                        new EqualityCondition
                                        {
                                            PropertyName = "SkipFailPrompts",
                                            ComparisonValue = "false"
                                        },
                                    }
                                },
                                Handler = new PromptConditionHandler
                                {
                                    Messages = FailPromptMessage.Select(dm => new DynamicControlMessage
                                    {
                                        LCID = dm.LCID,
                                        Caption = dm.Caption,
                                        Message = dm.Message
                                    }).ToList(),
                                    OkHandlers = new List<IDynamicFormActionHandler>
                                    {
                                        new SetHardcodedPropertyHandler
                                        {
                                            PropertyName = "SkipFailPrompts",
                                            Value = "true"
                                        }
                                    },
                                    CancelHandlers = new List<IDynamicFormActionHandler>
                                    {
                                        new SpecifiedResultHandler
                                        {
                                            Result = HandlerResults.Halt
                                        }
                                    }
                                }
                            };

                            currentPage.Handlers.Add(handler);
                        }
                    }

                    // check for compulsory and for non-zero (i.e. not optional) question types
                    bool isCompulsory = questionToken.Value<bool>("IsCompulsory");

                    // check for signature first (as the 'required' might just be the default)   
                    if (questionTypeId == 8)
                    {
                        // Checked before the compulsory test because every signature question
                        // reaches here without a validator and gets this one, compulsory or not.
                        // IsCompulsory is passed into it, and 25 is the minimum point count.
                        property.Validator = new SurveySignatureValidator
                        {
                            MinPoints = 25,
                            IsCompulsory = isCompulsory,
                            FriendlyNames = new List<DynamicControlLabel>
                            {
                                new DynamicControlLabel
                                {
                                    LCID = "*",
                                    LabelText = "signature"
                                }
                            }
                        };

                        DynamicFormAction act = ValidationAction ?? new DynamicFormAction(ActionType.ButtonPress)
                        {
                            Identifier = "SurveyNext"
                        };

                        // Uses a ValidDataCondition on propName, so the outcome rests on the
                        // signature validator above; the message text is fixed English.
                        var handler = new ValidationMessageHandler
                        {
                            ActionInfo = act,
                            Condition = new ValidDataCondition
                            {
                                PropertyName = propName
                            },
                            Messages = new List<DynamicControlMessage>
                            {
                                new DynamicControlMessage
                                {
                                    LCID ="*",
                                    Caption = "Invalid signature",
                                    Message = "No valid signature detected. More content required"
                                }
                            }
                        };

                        // check if the one we want to add is already present, in that case we append the next, otherwise we add it
                        IDynamicFormActionHandler actualHandler = currentPage.Handlers.LastOrDefault(h => h is ValidationMessageHandler &&
                            (h.ActionInfo != null && h.ActionInfo.ActionType == act.ActionType && h.ActionInfo.Identifier == act.Identifier));

                        // Placed after the last validation handler for the same action, as with
                        // the regex handlers.
                        if (actualHandler != null)
                        {
                            int pos = currentPage.Handlers.IndexOf(actualHandler);

                            currentPage.Handlers.Insert(pos + 1, handler);
                        }
                        else
                        {
                            currentPage.Handlers.Add(handler);
                        }
                    }
                    else if (isCompulsory && questionTypeId != 5)
                    {
                        // Compulsory questions of any other type without a regex validator, photo
                        // and annotation buttons included, get an AnyDataValidator. Switches are
                        // excluded, and their value is seeded as "false" below.
                        property.Validator = new AnyDataValidator();

                        const string ValidationMessageId = "SurveyMissingDataMessage";

                        string customDescription = questionToken.Value<string>("QuestionText");

                        DynamicFormAction act = ValidationAction ?? new DynamicFormAction(ActionType.ButtonPress)
                        {
                            Identifier = "SurveyNext"
                        };

                        // check if the one we want to add is already present, in that case we append the next, otherwise we add it
                        IDynamicFormActionHandler actualHandler = currentPage.Handlers.LastOrDefault(h => h is ValidationMessageHandler &&
                            (h.ActionInfo != null && h.ActionInfo.ActionType == act.ActionType && h.ActionInfo.Identifier == act.Identifier));

                        // get our list so we can do the description fix up
                        List<DynamicControlMessage> validationMessages = configManager.GetAppMessages(ValidationMessageId);
                        // create our handler
                        var handler = new ValidationMessageHandler
                        {
                            ActionInfo = act,
                            Condition = new FieldHasDataCondition
                            {
                                PropertyName = propName
                            },
                            Messages = validationMessages.Select(dm => new DynamicControlMessage
                            {
                                LCID = dm.LCID,
                                Caption = dm.Caption,
                                Message = dm.Message
                            }).ToList()
                        };

                        // replace place holder with proper description
                        foreach (DynamicControlMessage message in handler.Messages)
                        {
                            // The messages are copies of the SurveyMissingDataMessage entries, so
                            // the question-specific text goes only into this handler's list;
                            // format errors leave the text unchanged.
                            try
                            {
                                message.Message = string.Format(message.Message, questionNumber + 1, customDescription);
                            }
                            catch
                            {
                                // swallow
                            }
                        }

                        // create the settings handler
                        var spHandler = new SetGeneratedPropertyHandler
                        {
                            ActionInfo = act,
                            PropertyName = propName,
                            PropertyOperation = new TransformedStringPropertyGenerator
                            {
                                PropertyName = propName,
                                Transforms = new List<IValueTransform>()
                                {
                                    new TrimRightTransform
                                    {
                                        // Rewrites propName with trailing spaces trimmed, so "abc
                                        // " becomes "abc" and "   " becomes empty.
                                        Value = ' '
                                    }
                                }
                            }
                        };

                        // check if we found the one we're looking for
                        if (actualHandler != null)
                        {
                            // Both inserts use pos + 1, so the trim handler ends up first: [V1]
                            // becomes [V1, trim, V2], the same order that the append branch
                            // produces.
                            int pos = currentPage.Handlers.IndexOf(actualHandler);

                            // add it in the appropriate position i.e. after the existing one
                            currentPage.Handlers.Insert(pos + 1, handler);
                            currentPage.Handlers.Insert(pos + 1, spHandler);
                        }
                        else
                        {
                            // if we are _not_ considering regex as part of the mix - this could be the first for validations
                            currentPage.Handlers.Add(spHandler);
                            currentPage.Handlers.Add(handler);
                        }
                    }
                }

                // Registers only metadata built in this pass, after its validator was attached;
                // reused metadata was edited directly.
                if (hasProperty)
                {
                    configManager.AddProperty(property);
                }

                if (property != null && !containsRegexDataDeclaration)
                {
                    // Once true, the flag stays true for the remaining questions.
                    containsRegexDataDeclaration = property.Validator != null && property.Validator is DbRegexValidator;
                }

                if (actual != null)
                {
                    // check if we have condition
                    SurveyQuestionCondition condition = null;
                    questionProperties.Add(propName);

                    // A nonzero parent id makes the question conditional. It gets a
                    // SurveyQuestionCondition comparing the parent's property with this question's
                    // Answer; for example, parent 39 in survey 12 gives "12,39".
                    int parentQuestionId = questionToken.Value<int>("ParentQuestionId");

                    if (parentQuestionId != 0)
                    {
                        condition = new SurveyQuestionCondition
                        {
                            ComparisonValue = questionToken.Value<string>("Answer"),
                            PropertyName = $"{surveyId},{parentQuestionId}"
                        };

                        // The label, and for signatures the clear-button strip, share this same
                        // condition instance.
                        actual.VisibilityCondition = condition;

                        // set the label
                        if (label != null)
                        {
                            label.VisibilityCondition = condition;
                        }
                    }

                    // The name set below is propName for every type; photo and annotation buttons
                    // already had it. It is also the name the visibility pass at the end blanks
                    // when the control is hidden.
                    string questionText = questionToken.Value<string>("QuestionText");

                    // setup control to bind
                    actual.ControlName = propName;

                    // photo / annotation contain image data - no point `storing` this just set the customer description and the control name
                    switch (questionTypeId)
                    {
                        // Photo and annotation buttons get no MetadataProperty; every other type
                        // is bound to propName.
                        case 7:
                        case 10:
                            break;

                        default:
                            actual.MetadataProperty = propName;
                            break;
                    }

                    // The question text, or "unknown question" when it is empty.
                    actual.CustomDescription = string.IsNullOrEmpty(questionText) ? "unknown question" : questionText;

                    // switch controls handles the text within the control itself
                    if (questionTypeId == 5)
                    {
                        // The switch carries its question text in its own labels, since it has no
                        // separate label control.
                        actual.Labels.Add(
                            new DynamicControlLabel
                            {
                                LCID = "*",
                                LabelText = questionText
                            }
                        );
                    }

                    // insert the label first (if applicable)
                    if (label != null)
                    {
                        // Label, control, then any signature strip go in at consecutive positions.
                        // For example, starting at 4 they take 4, 5 and 6, and the next question
                        // starts at 7.
                        currentPage.Controls.Insert(newControlPosition++, label);
                    }

                    // insert the control next
                    currentPage.Controls.Insert(newControlPosition++, actual);

                    // insert a clear button afterwards
                    if (questionTypeId == 8)
                    {
                        // Nine buttons, the first eight empty and the clear button last. The
                        // strip's name contains the comma, so the next run removes it as well.
                        DynamicButtonStripControl clearSignatureButton = new DynamicButtonStripControl
                        {
                            ControlName = propName + "SignatureButtonStrip",
                            InnerControls = new List<IValueControl>
                            {
                                new DynamicButtonControl
                                {

                                },
                                new DynamicButtonControl
                                {

                                },
                                new DynamicButtonControl
                                {

                                },
                                new DynamicButtonControl
                                {

                                },
                                new DynamicButtonControl
                                {

                                },
                                new DynamicButtonControl
                                {

                                },
                                new DynamicButtonControl
                                {

                                },
                                new DynamicButtonControl
                                {

                                },
                                new DynamicButtonControl
                                {
                                    ControlName = propName + "ClearSignatureButton",
                                    VectorGraphics = true,
                                    VectorStyle = VectorFontStyle.Materialv2,
                                    VectorText = "delete"
                                }
                            },
                            VisibilityCondition = condition
                        };

                        // check if we have a handle for the clear button
                        if (!currentPage.Handlers.Any(h => h.ActionInfo.ActionType == ActionType.ButtonPress && h.ActionInfo.Identifier == (propName + "ClearSignatureButton")))
                        {
                            // Pressing the clear button clears the signature's property; guarded
                            // against duplicates for pages whose handlers persist.
                            currentPage.Handlers.Add(new ClearPropertiesHandler
                            {
                                ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = propName + "ClearSignatureButton" },
                                Properties = new List<string> { propName }
                            });
                        }

                        // insert it into the controls
                        currentPage.Controls.Insert(newControlPosition++, clearSignatureButton);
                    }
                }

                // for resume surveys - set the value (this must be done after the `MetadataProperty` method)
                if (!process.PropertyBag.Contains(propName))
                {
                    // check if we have a resume token
                    if (currJObject != null)
                    {
                        // Only questions with no bag value yet get one: the saved answer if
                        // present, otherwise "false" for a switch and an empty string for the
                        // rest. On a non-hybrid page the bag was cleared above, so every question
                        // is seeded here.
                        string propertyValue = currJObject.Value<string>(propName);

                        // set the value to an empty string - so that we don't try to use the generic ADD version (which will throw an exception)
                        process.PropertyBag.UpdateBag(propName, propertyValue ?? ((questionTypeId == 5) ? "false" : string.Empty), PropertyBag.PropertyBagUpdateType.Suppress);
                    }
                    else
                    {
                        // set the value to an empty string - so that we don't try to use the generic ADD version (which will throw an exception)
                        process.PropertyBag.UpdateBag(propName, (questionTypeId == 5) ? "false" : string.Empty, PropertyBag.PropertyBagUpdateType.Suppress);
                    }
                }

                // Incremented for every question token, whatever its type.
                questionNumber++;
            }

            if (!string.IsNullOrEmpty(SurveyQuestionPropertyNames))
            {
                // Stores the names collected during the loop, in question order.
                process.PropertyBag.UpdateBag(SurveyQuestionPropertyNames, questionProperties, PropertyBag.PropertyBagUpdateType.Default);
            }

            // for resume surveys - set the resume values that do not have a corresponding question (e.g. if scanned survey necessitated modification)
            if (currJObject != null)
            {
                // Copies saved answers whose keys are still absent, for example a key "12,99" with
                // no matching question now, so they stay in the bag alongside the generated ones.
                foreach (KeyValuePair<string, JToken> jobj in currJObject)
                {
                    if (!process.PropertyBag.Contains(jobj.Key))
                    {
                        process.PropertyBag.UpdateBag(jobj.Key, jobj.Value);
                    }
                }
            }

            // see if we have visible controls
            bool containsVisibleQuestions = false;

            // Checks every non-label control except the survey strip, including controls kept from
            // the page's own configuration, against the bag as it now stands.
            foreach (DynamicControl control in currentPage.Controls.Where(c => c.ControlName != "SurveyButtonStrip" && c.ControlType != DynamicControlType.Label))
            {
                if (control.VisibilityCondition == null)
                {
                    // A control without a condition counts as visible.
                    containsVisibleQuestions = true;
                }
                else
                {
                    if (!context.Evaluate(control.VisibilityCondition, null, EvaluationContextSource.PropertyBag))
                    {
                        // A hidden control's bag value is blanked, so a child question whose
                        // parent answer no longer matches loses its old answer.
                        process.PropertyBag.UpdateBag(control.ControlName, string.Empty);
                    }
                    else
                    {
                        containsVisibleQuestions = true;
                    }
                }
            }

            // next button - and scan button if regex available
            if (!HybridPage)
            {
                // Only non-hybrid pages get this strip of five slots, with SurveyNext in the last
                // slot. A hybrid page gets no strip; when a mask was declared, it only receives a
                // barcode-scan handler inserted at the front of its handler list.
                DynamicButtonStripControl buttonStrip = new DynamicButtonStripControl
                {
                    ControlName = "SurveyButtonStrip",
                    PanelLocation = PanelLocation.Bottom,
                    AlwaysShowText = true,
                    InnerControls = new List<IValueControl>
                    {
                        new DynamicButtonControl(),
                        new DynamicButtonControl(),
                        new DynamicButtonControl(),
                        new DynamicButtonControl(),
                        new DynamicButtonControl
                        {
                            ControlName = "SurveyNext",
                            VectorGraphics = true,
                            VectorText = "arrow_forward",
                            VectorStyle = VectorFontStyle.Materialv2,
                            Labels = configManager.GetAppLabels("NextLabel")
                        }
                    }
                };

                if (containsRegexDataDeclaration)
                {
                    // Slot 2 becomes the scan button when any question has a mask.
                    buttonStrip.InnerControls[2] = new DynamicButtonControl
                    {
                        ControlName = "SurveyScan",
                        VectorGraphics = true,
                        VectorStyle = VectorFontStyle.Custom,
                        VectorText = "\ue900",
                        Labels = configManager.GetAppLabels("ScanLabel")
                    };

                    // check we have a handler for this
                    if (currentPage.Handlers.FirstOrDefault(a => a.ActionInfo.ActionType == ActionType.ButtonPress && a.ActionInfo.Identifier == "SurveyScan") == null)
                    {
                        // Each scan-related handler is added only when no handler for that action
                        // exists yet.
                        currentPage.Handlers.Add(new InitateCameraScanActionHandler
                        {
                            ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = "SurveyScan" }
                        });
                    }

                    // check we have a handler for a scan action
                    if (currentPage.Handlers.FirstOrDefault(a => a.ActionInfo.ActionType == ActionType.BarcodeScanned) == null)
                    {
                        // Handles barcode-scanned actions, with the InvalidSurveyBarcodeMessage
                        // app messages as its NoMatchMessages.
                        currentPage.Handlers.Add(new ScanActionPopulateRegexPropertyHandler
                        {
                            ActionInfo = new DynamicFormAction(ActionType.BarcodeScanned),
                            NoMatchMessages = configManager.GetAppMessages("InvalidSurveyBarcodeMessage")
                        });
                    }
                }

                // add the actual control
                currentPage.Controls.Add(buttonStrip);

                // The strip is appended after all inserted questions. Only the first survey page
                // confirms backing out with CancelSurveyMessage; later pages drop an existing back
                // handler.
                IDynamicFormActionHandler existingNavHandler = currentPage.Handlers.FirstOrDefault(a => a.ActionInfo.ActionType == ActionType.NavigateBack);

                // check if the form allows for a confirmation message prompt on cancel, if so add one
                if (firstSurveyPage && existingNavHandler == null)
                {
                    currentPage.Handlers.Add(new DynamicFormMessageOptionHandler
                    {
                        ActionInfo = new DynamicFormAction(ActionType.NavigateBack),
                        Messages = configManager.GetAppMessages("CancelSurveyMessage")
                    });
                }
                else if (!firstSurveyPage && existingNavHandler != null)
                {
                    currentPage.Handlers.Remove(existingNavHandler);
                }

                // add 'normal' process complete handler
                IDynamicFormActionHandler existingNextHandler = currentPage.Handlers.FirstOrDefault(a => a.ActionInfo.ActionType == ActionType.ButtonPress &&
                    !string.IsNullOrEmpty(a.ActionInfo.Identifier) && a.ActionInfo.Identifier == "SurveyNext" && a is ProcessCompleteActionHandler);

                // remove it
                if (existingNextHandler != null)
                {
                    // Only the first matching completion handler is removed. A fresh one is then
                    // appended, so it sits after the validation and prompt handlers added earlier
                    // in the list.
                    currentPage.Handlers.Remove(existingNextHandler);
                }

                // add survey handler
                currentPage.Handlers.Add(new ProcessCompleteActionHandler
                {
                    ActionInfo = new DynamicFormAction(ActionType.ButtonPress) { Identifier = "SurveyNext" }
                });
            }
            else if (containsRegexDataDeclaration)
            {

                // check we have a handler for a scan action
                currentPage.Handlers.Insert(0, new ScanActionPopulateRegexPropertyHandler
                {
                    ActionInfo = new DynamicFormAction(ActionType.BarcodeScanned)
                });
            }

            // True when at least one question, or another non-label control, is visible.
            return Task.FromResult(containsVisibleQuestions);
        }
    }
}
