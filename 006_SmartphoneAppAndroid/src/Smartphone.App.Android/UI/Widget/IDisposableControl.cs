namespace Smartphone.App.Android.UI.Widget
{
    /// <summary>
    /// A view that says whether it has been disposed, so that late callbacks leave it alone
    /// </summary>
    public interface IDisposableControl
    {
        bool IsDisposed { get; }
    }
}
