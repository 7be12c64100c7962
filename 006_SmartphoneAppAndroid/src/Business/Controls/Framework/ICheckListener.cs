/*
 * Callback contract for code that must react when a check occurs.
 */
namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface ICheckListener
    {
        void OnCheck();
    }
}
