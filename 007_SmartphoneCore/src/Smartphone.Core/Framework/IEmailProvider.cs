/*
 * Sends an email with a list of attachments asynchronously and reports the outcome as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface IEmailProvider
    {
        Task<bool> SendEmail(string recipient, string subject, string body, List<string> attachments);
    }
}
