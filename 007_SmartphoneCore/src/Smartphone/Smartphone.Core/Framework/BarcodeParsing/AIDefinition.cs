namespace Smartphone.Core.Framework.BarcodeParsing
{
    /// <summary>
    /// A GS1 application identifier and the length of the data that follows it.
    /// </summary>
    public class AIDefinition
    {
        public AIDefinition(string ai, int minLength, int maxLength, bool isFixedLength)
        {
            AI = ai;
            MinLength = minLength;
            MaxLength = maxLength;
            IsFixedLength = isFixedLength;
        }

        public string AI { get; private set; }
        public int MinLength { get; private set; }
        public int MaxLength { get; private set; }
        public bool IsFixedLength { get; private set; }
    }
}
