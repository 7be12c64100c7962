// Stand-in for Microsoft.AppCenter.Crashes: reports handled errors to the registered listeners once the service is started.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static event EventHandler<SendingErrorReportEventArgs> SendingErrorReport;

        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Crashes)))
                return;

            var report = new ErrorReport(exception);
            GetErrorAttachments?.Invoke(report)?.ToList();
            SendingErrorReport?.Invoke(null, new SendingErrorReportEventArgs(report));
        }
    }

    public class ErrorReport
    {
        public ErrorReport(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public class ErrorAttachmentLog
    {
        ErrorAttachmentLog(string text, string fileName)
        {
            Text = text;
            FileName = fileName;
        }

        public string Text { get; }

        public string FileName { get; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
        {
            return new ErrorAttachmentLog(text, fileName);
        }
    }

    public class SendingErrorReportEventArgs : EventArgs
    {
        public SendingErrorReportEventArgs(ErrorReport report)
        {
            Report = report;
        }

        public ErrorReport Report { get; }
    }
}
