// Stand-in for Android.Print (Mono.Android): printing a document adapter's output to a PDF file in the app's output folder.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.OS;

namespace Android.Print
{
    public partial class PrintAttributes : Java.Lang.Object
    {
    }

    public sealed partial class PageRange : Java.Lang.Object
    {
        public PageRange(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; }

        public int End { get; }

        public static PageRange AllPages { get; } = new PageRange(0, int.MaxValue);
    }

    public enum PrintContentType
    {
        Unknown = -1,
        Document = 0,
    }

    public sealed partial class PrintDocumentInfo : Java.Lang.Object
    {
        private PrintDocumentInfo(string name, PrintContentType contentType, int pageCount)
        {
            Name = name;
            ContentType = contentType;
            PageCount = pageCount;
        }

        public string Name { get; }

        public PrintContentType ContentType { get; }

        public int PageCount { get; }

        public sealed partial class Builder : Java.Lang.Object
        {
            private readonly string _name;

            private PrintContentType _contentType = PrintContentType.Unknown;

            private int _pageCount = -1;

            public Builder(string name)
            {
                _name = name;
            }

            public Builder SetContentType(PrintContentType type)
            {
                _contentType = type;
                return this;
            }

            public Builder SetPageCount(int pageCount)
            {
                _pageCount = pageCount;
                return this;
            }

            public PrintDocumentInfo Build() => new PrintDocumentInfo(_name, _contentType, _pageCount);
        }
    }

    /// <summary>Lays out and writes a document for printing.</summary>
    public abstract partial class PrintDocumentAdapter : Java.Lang.Object
    {
        public virtual void OnStart()
        {
        }

        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras);

        public abstract void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback);

        public virtual void OnFinish()
        {
        }

        public partial class LayoutResultCallback : Java.Lang.Object
        {
            internal LayoutResultCallback()
            {
            }

            public PrintDocumentInfo Info { get; private set; }

            public bool Failed { get; private set; }

            public virtual void OnLayoutFinished(PrintDocumentInfo info, bool changed) => Info = info;
        }

        public partial class WriteResultCallback : Java.Lang.Object
        {
            internal WriteResultCallback()
            {
            }

            public PageRange[] WrittenPages { get; private set; }

            public bool Failed { get; private set; }

            public virtual void OnWriteFinished(PageRange[] pages) => WrittenPages = pages;

            public virtual void OnWriteFailed(string error) => Failed = true;
        }
    }

    /// <summary>One printed document: the file it was written to.</summary>
    public sealed partial class PrintJob : Java.Lang.Object
    {
        internal PrintJob(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; }

        /// <summary>The printed output (a PDF) in the app's "printed" folder.</summary>
        public string Path { get; }

        public bool IsCompleted { get; internal set; }

        public bool IsFailed { get; internal set; }
    }

    /// <summary>Prints to files: each job's document is written into DataDirectory/printed/&lt;job name&gt;.</summary>
    public partial class PrintManager : Java.Lang.Object
    {
        internal PrintManager()
        {
        }

        public List<PrintJob> PrintJobs { get; } = new List<PrintJob>();

        public PrintJob Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            var folder = System.IO.Path.Combine(ActivityHost.DataDirectory, "printed");
            Directory.CreateDirectory(folder);
            var name = System.IO.Path.GetFileName(printJobName);
            var job = new PrintJob(printJobName, System.IO.Path.Combine(folder, name.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? name : name + ".pdf"));
            lock (PrintJobs)
            {
                PrintJobs.Add(job);
            }
            ActivityHost.Current.Post(() => Run(job, documentAdapter, attributes ?? new PrintAttributes()), 0);
            return job;
        }

        private static void Run(PrintJob job, PrintDocumentAdapter adapter, PrintAttributes attributes)
        {
            var signal = new CancellationSignal();
            adapter.OnStart();
            var layout = new PrintDocumentAdapter.LayoutResultCallback();
            adapter.OnLayout(null, attributes, signal, layout, new Bundle());
            if (!layout.Failed)
            {
                var write = new PrintDocumentAdapter.WriteResultCallback();
                var destination = ParcelFileDescriptor.Open(new Java.IO.File(job.Path), ParcelFileMode.WriteOnly | ParcelFileMode.Create | ParcelFileMode.Truncate);
                adapter.OnWrite(new[] { PageRange.AllPages }, destination, signal, write);
                job.IsFailed = write.Failed || write.WrittenPages == null;
            }
            else
            {
                job.IsFailed = true;
            }
            job.IsCompleted = !job.IsFailed;
            Console.WriteLine(job.IsFailed ? $"print dialog: {job.Name} failed" : $"print dialog: printed {job.Name} to {job.Path}");
            adapter.OnFinish();
        }
    }
}
