// Stand-in for Android.Graphics.Pdf.PdfDocument (Mono.Android): a real PDF, drawn page by page through SkiaSharp's SKDocument.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace Android.Graphics.Pdf
{
    /// <summary>
    /// Pages are recorded as they are drawn (StartPage gives a Canvas, FinishPage ends it); WriteTo writes them as one PDF
    /// document (SKDocument.CreatePdf), 1 page unit = 1 PDF point, as on Android.
    /// </summary>
    public partial class PdfDocument : Java.Lang.Object
    {
        private readonly List<KeyValuePair<PageInfo, SKPicture>> _pages = new List<KeyValuePair<PageInfo, SKPicture>>();

        private Page _current;

        public PdfDocument()
        {
        }

        public Page StartPage(PageInfo pageInfo)
        {
            if (_current != null)
            {
                throw new InvalidOperationException("current page not finished!");
            }
            _current = new Page(pageInfo);
            return _current;
        }

        public void FinishPage(Page page)
        {
            if (page != _current)
            {
                throw new InvalidOperationException("invalid page");
            }
            _pages.Add(new KeyValuePair<PageInfo, SKPicture>(page.Info, page.Finish()));
            _current = null;
        }

        public void WriteTo(Stream @out)
        {
            using (var managed = new SKManagedWStream(@out))
            using (var document = SKDocument.CreatePdf(managed))
            {
                foreach (var page in _pages)
                {
                    var canvas = document.BeginPage(page.Key.PageWidth, page.Key.PageHeight);
                    canvas.DrawPicture(page.Value);
                    document.EndPage();
                }
                document.Close();
            }
        }

        public void Close()
        {
            foreach (var page in _pages)
            {
                page.Value.Dispose();
            }
            _pages.Clear();
        }

        public sealed partial class Page : Java.Lang.Object
        {
            private readonly SKPictureRecorder _recorder = new SKPictureRecorder();

            internal Page(PageInfo info)
            {
                Info = info;
                Canvas = new Canvas(_recorder.BeginRecording(new SKRect(0, 0, info.PageWidth, info.PageHeight)), info.PageWidth, info.PageHeight);
            }

            public Canvas Canvas { get; }

            public PageInfo Info { get; }

            internal SKPicture Finish()
            {
                var picture = _recorder.EndRecording();
                _recorder.Dispose();
                return picture;
            }
        }

        public sealed partial class PageInfo : Java.Lang.Object
        {
            private PageInfo(int pageWidth, int pageHeight, int pageNumber)
            {
                PageWidth = pageWidth;
                PageHeight = pageHeight;
                PageNumber = pageNumber;
            }

            public int PageWidth { get; }

            public int PageHeight { get; }

            public int PageNumber { get; }

            public sealed partial class Builder : Java.Lang.Object
            {
                private readonly int _width;

                private readonly int _height;

                private readonly int _number;

                public Builder(int pageWidth, int pageHeight, int pageNumber)
                {
                    _width = pageWidth;
                    _height = pageHeight;
                    _number = pageNumber;
                }

                public PageInfo Create() => new PageInfo(_width, _height, _number);
            }
        }
    }
}
