/*
 * Log severity levels; Info, INFO and Standard alias Information, Warn aliases Warning, and
 * Critical aliases Fatal.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public enum LoggingLevel
    {
        Information,
        Debug,
        Error,
        Verbose,
        Warning,
        Fatal,
        Info = Information,
        INFO = Information,
        Standard = Information,
        Warn = Warning,
        Critical = Fatal
    }
}
