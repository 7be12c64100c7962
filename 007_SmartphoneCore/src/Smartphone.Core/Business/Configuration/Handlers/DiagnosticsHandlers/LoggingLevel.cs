namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public enum LoggingLevel
    {
        Information,
        Debug,
        Error
    }
}
