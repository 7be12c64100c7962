/*
 * Text justification options for printing, numbered from zero.
 */
namespace Smartphone.App.Android.Business.Tasks.Printing
{
    public enum Justification
    {
        Left = 0,
        Centre = 1,
        Right = 2
    }
}
