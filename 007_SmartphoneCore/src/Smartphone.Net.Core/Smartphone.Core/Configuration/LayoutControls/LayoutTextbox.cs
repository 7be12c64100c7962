/*
 * Textbox control definition with input limits, submit behaviour and text options, plus property
 * metadata resolved on demand.
 */
using System;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutTextboxDefinition : LayoutControlDefinition
    {
        public override LayoutControlType Type => LayoutControlType.Textbox;
        public bool Secure { get; set; }
        public bool Submit { get; set; }
        public bool SubmitInvalidData { get; set; }
        public bool PlayErrorSoundOnInvalidSubmit { get; set; }
        public int? FontSize { get; set; }
        public int MaxLength { get; set; }
        public bool DefaultToUpperCase { get; set; }
        public string AllowableCharacterRegex { get; set; }
        public bool AllowAllInput { get; set; }

        public bool? SuppressAutoComplete { get; set; }

        public bool AutoResizeText { get; set; }

        PropertyMetadata _metadata;
        [Newtonsoft.Json.JsonIgnore]
        public PropertyMetadata Metadata
        {
            get
            {
                // Looks up metadata for MetadataProperty on first read and caches it; a null
                // result is looked up again on the next read. JsonIgnore keeps this property out
                // of serialized output.
                return _metadata ?? (_metadata = Configuration.FindProperty(MetadataProperty));
            }
        }
    }
}
