/*
 * Contract for anything that reports the locale id it uses, as a string.
 */
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public interface ILocaleRetriever
    {
        string LocaleId { get; }
    }
}
