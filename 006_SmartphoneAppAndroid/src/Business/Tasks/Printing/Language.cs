/*
 * Printer language settings that tell multilingual text apart from multibyte text.
 */
namespace Smartphone.App.Android.Business.Tasks.Printing
{
    public enum Language
    {
        Multilingual = 2,
        Multibyte = 255
    }
}
