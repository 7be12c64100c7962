/*
 * Pairs a parsed GS1 value with its definition. IsValid accepts the value only when its length
 * lies between the definition's minimum and maximum, both included.
 */
namespace Smartphone.Core.Framework.BarcodeParsing
{
    public struct ParsedAI
    {
        public ParsedAI(AIDefinition ai, string value)
        {
            Definition = ai;
            Value = value;
        }

        public AIDefinition Definition { get; set; }
        public string Value { get; set; }

        public bool IsValid()
        {
            return Value.Length >= Definition.MinLength && Value.Length <= Definition.MaxLength;
        }
    }
}
