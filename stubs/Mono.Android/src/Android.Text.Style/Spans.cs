// Stand-in for Android.Text.Style (Mono.Android): the spans the app sets on text.
namespace Android.Text.Style
{
    public abstract partial class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    /// <summary>A span that changes the font (so the text's measure too).</summary>
    public abstract partial class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateMeasureState(TextPaint p);
    }

    public partial class UnderlineSpan : CharacterStyle
    {
        public UnderlineSpan()
        {
        }

        public override void UpdateDrawState(TextPaint tp) => tp.UnderlineText = true;
    }
}
