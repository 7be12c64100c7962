/*
 * Label alignment choices; only center and right are defined.
 */
namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public enum LabelAlign
    {
        Center,
        Right
    }
}
