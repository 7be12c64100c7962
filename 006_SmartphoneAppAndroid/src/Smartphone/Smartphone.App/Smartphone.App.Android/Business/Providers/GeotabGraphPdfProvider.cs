/*
 * Renders one log entity, a JSON object, into a single-page PDF and returns the path of the saved
 * file. GenerateGeotabGraphPdf opens the page and calls the drawing methods in a fixed order. The
 * scaled background image comes first, then the header details, the signature, the status table
 * and the duty graph with its totals, so all later drawing lands on top of the background. Each
 * drawing method reads its own fields from the same entity and draws at fixed coordinates on the
 * 1160 by 1500 page canvas. SplitToPaths parses the signature string into strokes, and
 * RenderExistingPoints smooths them into one path.
 */
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.OS;
using AndroidX.Core.App;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application = Android.App.Application;
using Path = Android.Graphics.Path;
using AppResource = Smartphone.App.Android.Resource;

namespace Smartphone.App.Android.Business.Providers
{
    public class GeotabGraphPdfProvider : IPdfProvider
    {
        /// <summary>
        /// Baseline y of the first header row; the other header rows are drawn at fixed offsets
        /// below it.
        /// </summary>
        private const int marginTop = 130;
        /// <summary>
        /// Text size for the header details; the status table uses 16 instead.
        /// </summary>
        private const int fontSize = 24;

        /// <summary>
        /// Returns the full path of the written PDF, or an empty string when the platform is too
        /// old to create one. An existing file of the same name is replaced.
        /// </summary>
        public async Task<string> GenerateGeotabGraphPdf(string fileName, JObject entity)
        {
            // Android's PdfDocument needs API level 19, so older devices get no file.
            if ((int)Build.VERSION.SdkInt < 19)
            {
                return "";
            }

            Log.Logger.Debug("Generating pdf from provider");

            // The file goes into the app's external Documents directory under the given name.
            string outputFile = System.IO.Path.Combine(Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments).AbsolutePath, fileName);
            if (File.Exists(outputFile))
            {
                File.Delete(outputFile);
            }

            using (FileStream fs = new FileStream(outputFile, FileMode.Create))
            {
                using (PdfDocument document = new PdfDocument())
                {
                    // One page, numbered 1, sized to match the background bitmap scaled in
                    // DrawBackground.
                    PdfDocument.PageInfo pageInfo = new PdfDocument.PageInfo.Builder(1160, 1500, 1).Create();
                    PdfDocument.Page page = document.StartPage(pageInfo);
                    DrawBackground(page);
                    DrawDetails(page, entity);
                    DrawSignature(page, entity);
                    DrawStatuses(page, entity);
                    DrawLogGraph(page, entity);

                    // The page must be finished before WriteTo, which writes the whole document
                    // into the stream.
                    document.FinishPage(page);
                    document.WriteTo(fs);
                    document.Close();
                }
                fs.Close();
            }
            return outputFile;
        }

        public void DrawBackground(PdfDocument.Page page)
        {
            // The drawable is stretched to the exact page size, so every coordinate used by the
            // later drawing methods is relative to this stretched image.
            Bitmap outputscaled = Bitmap.CreateScaledBitmap(((global::Android.Graphics.Drawables.BitmapDrawable)(Application.Context.Resources.GetDrawable(AppResource.Drawable.GeotabLogBackground))).Bitmap, 1160, 1500, true);
            page.Canvas.DrawBitmap(outputscaled, 0, 0, new Paint());
        }

        /// <summary>
        /// Draws the header: the log date, the driver name, mileage, licence plate, company name
        /// and company address.
        /// </summary>
        public void DrawDetails(PdfDocument.Page page, JObject entity)
        {
            int marginDetailsRowY = marginTop;
            var textPaint = new Paint { TextSize = fontSize, Color = Color.Black };
            var id = entity.Value<string>("Id");
            // The Id holds the log date. It is tried in the current culture first, then in the
            // invariant culture. If both fail, logDate stays DateTime.MinValue and month 1, day 1,
            // year 1 are drawn.
            if (!DateTime.TryParse(id, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out var logDate))
            {
                DateTime.TryParse(id, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out logDate);
            }

            var firstName = entity.SelectToken("$.DriverInfo.firstName").Value<string>();
            var lastName = entity.SelectToken("$.DriverInfo.lastName").Value<string>();
            var mileage = string.Empty;
            // Mileage is the only field checked for absence here: when the token is missing, an
            // empty string is drawn.
            var mileageValue = entity.SelectToken("$.Mileage");
            if (mileageValue != null)
            {
                mileage = mileageValue.Value<string>();
            }
            var companyName = entity.SelectToken("$.DriverInfo.companyName").Value<string>();
            var companyAddress = entity.SelectToken("$.DriverInfo.companyAddress").Value<string>();
            var licensePlate = entity.SelectToken("$.DeviceInfo.licensePlate").Value<string>();
            // Month, day and year are drawn as unpadded numbers in three cells at x 400, 460 and
            // 540.
            page.Canvas.DrawText(logDate.Month.ToString(), 400, marginDetailsRowY, textPaint);
            page.Canvas.DrawText(logDate.Day.ToString(), 460, marginDetailsRowY, textPaint);
            page.Canvas.DrawText(logDate.Year.ToString(), 540, marginDetailsRowY, textPaint);

            // The second row sits 80 units lower; name, mileage and plate share it at increasing
            // x.
            page.Canvas.DrawText(firstName + " " + lastName, 80, marginDetailsRowY + 80, textPaint);
            page.Canvas.DrawText(mileage, 350, marginDetailsRowY + 80, textPaint);

            page.Canvas.DrawText(licensePlate, 600, marginDetailsRowY + 80, textPaint);
            page.Canvas.DrawText(companyName, 80, marginDetailsRowY + 156, textPaint);
            page.Canvas.DrawText(companyAddress, 80, marginDetailsRowY + 220, textPaint);
        }

        /// <summary>
        /// Lists the statuses of one local day as table rows, 30 units apart from y 950. Each row
        /// shows the status, start time, end time, trimmed address and annotation.
        /// </summary>
        public void DrawStatuses(PdfDocument.Page page, JObject entity)
        {
            var statusesArray = new JArray(entity.SelectTokens("$.Statuses[*]"));
            // An empty Statuses array throws here, since First needs at least one element.
            var first = statusesArray.First().Value<DateTime>("dateTime");
            first = first.ToLocalTime();
            // The day shown is the local date of the first status in the array; statuses from
            // other local days are dropped.
            var statusDate = first.Date;
            var statuses = statusesArray.Where(s =>
            {
                var dt = s.Value<DateTime>("dateTime");
                dt = dt.ToLocalTime();
                return dt.Date == statusDate;
            }).ToList();
            // The filtered list is reversed, so rows appear in the opposite order to the array.
            statuses.Reverse();
            var textPaint = new Paint { Color = Color.Black };
            textPaint.TextSize = 16;
            var topY = 950;
            foreach (var status in statuses)
            {
                var addressDetail = status.Value<string>("addressDetail") ?? string.Empty;
                if (!string.IsNullOrEmpty(addressDetail))
                {
                    // Only the text before the last comma is kept, e.g. "A, B, C" becomes "A, B".
                    // With no comma, or a comma only at index 0, the whole text is kept.
                    var lastCommaIndex = addressDetail.LastIndexOf(',');
                    if (lastCommaIndex > 0)
                    {
                        addressDetail = addressDetail.Substring(0, lastCommaIndex);
                    }
                }
                page.Canvas.DrawText(status.Value<string>("status"), 80, topY, textPaint);
                var dt = status.Value<DateTime>("dateTime");
                dt = dt.ToLocalTime();
                page.Canvas.DrawText(dt.ToString("HH:mm"), 280, topY, textPaint);
                // endTime is cut to its first five characters and must be at least that long, or
                // Substring throws.
                page.Canvas.DrawText(status.Value<string>("endTime").Substring(0, 5), 480, topY, textPaint);
                page.Canvas.DrawText(addressDetail, 600, topY, textPaint);
                page.Canvas.DrawText(status.Value<string>("annotationText") ?? string.Empty, 800, topY, textPaint);
                // No row limit is applied; each extra status moves the next row 30 units down.
                topY += 30;
            }
        }

        /// <summary>
        /// Draws the duty graph as one blue step line through the Phases, then the total time per
        /// status down the right side.
        /// </summary>
        public void DrawLogGraph(PdfDocument.Page page, JObject entity)
        {
            // An empty Phases array makes phases.First() throw below.
            var phases = new JArray(entity.SelectTokens("$.Phases[*]").ToList()).Select(t =>
            {
                return new PhaseInfo
                {
                    State = t.Value<string>("State"),
                    Length = t.Value<TimeSpan>("Length"),
                    Id = t.Value<string>("Id")
                };
            }).ToList();
            var minuteWidth = 35;
            var statusRowHeight = 35;
            // Sets the row order of both the graph and the totals column; a state's index picks
            // its row.
            var statuses = new List<string> { "OFF", "SB", "D", "ON" };

            // Draw the first line
            var statusRow = statuses.IndexOf(phases.First().State);
            // The row centre is 670, plus 35 per row, plus 17 (the integer half of 35). For
            // example, D at index 2 gives 757. A state missing from the list has index -1 and
            // lands at 652.
            float y = 670 + (statusRow * statusRowHeight) + (statusRowHeight / 2);
            var x = (float)172;
            var path = new Path();
            path.MoveTo(x, y);
            // The horizontal scale is 35 units per hour, starting at x 172. For example, a
            // 90-minute phase spans 1.5 * 35 = 52.5 units.
            var hoursWidth = phases[0].Length.TotalMinutes / 60;

            var remainder = (int)((hoursWidth % 60) / 15);
            float width = (float)((float)hoursWidth * minuteWidth);
            x = x + width;
            path.LineTo(x, y);
            foreach (var phaseInfo in phases.Skip(1))
            {
                statusRow = statuses.IndexOf(phaseInfo.State);
                y = 670 + (statusRow * statusRowHeight) + (statusRowHeight / 2);
                // This vertical segment at the current x joins the previous row to the new one
                // before the horizontal run, which gives the line its step shape.
                path.LineTo(x, y);
                var minutes = phaseInfo.Length.TotalMinutes;
                // Start and End record the x range of each phase after the first; the first phase
                // keeps its default values.
                phaseInfo.Start = x;

                hoursWidth = minutes / 60;
                remainder = (int)((hoursWidth % 60) / 15);
                width = (float)((float)hoursWidth * minuteWidth);
                x = x + width;

                path.LineTo(x, y);
                phaseInfo.End = x;
            }

            var paint = new Paint { StrokeWidth = 2, Color = Color.Blue };
            paint.SetStyle(Paint.Style.Stroke);
            page.Canvas.DrawPath(path, paint);

            var statusesArray = new JArray(entity.SelectTokens("$.Statuses[*]"));
            var first = statusesArray.First().Value<DateTime>("dateTime");
            first = first.ToLocalTime();
            var statusDate = first.Date;
            var statuses2 = statusesArray.Where(s =>
            {
                var dt = s.Value<DateTime>("dateTime");
                dt = dt.ToLocalTime();
                return dt.Date == statusDate;
            }).ToList();

            // Totals are built from all statuses in the array, not only those of the first local
            // day. The statuses are ordered by local change time, then passed through GetPhases
            // and GetTotals.
            var totals = statusesArray.Select(s => new StateChange()
            {
                Id = s["id"].ToString(),
                State = s["status"].ToString(),
                ChangeTime = s.Value<DateTime>("dateTime").ToLocalTime()
            }).ToList()
            .OrderBy(s => s.ChangeTime)
            .ToList()
            .GetPhases()
            .GetTotals();

            // Write totals on the right
            var totalsList = statuses.Join(totals, s => s, t => t.State, (s, t) => t).ToList();
            // The Join walks the statuses list, so totals come out in OFF, SB, D, ON order, and a
            // state without a total gets no line. Each line is drawn 36 units below the previous
            // one, starting at y 696.
            float statusTopY = 696f;
            paint.StrokeWidth = 1;
            paint.Color = Color.Black;
            statuses2.Reverse();
            foreach (var total in totalsList)
            {
                // Hours come from whole TotalHours, so durations over a day do not wrap, e.g. 26 h
                // 5 min prints 26:05.
                var text = $"{(int)total.Total.TotalHours:00}:{total.Total.Minutes:00}";
                page.Canvas.DrawText(text, 1020, statusTopY, paint);
                statusTopY += 36;
            }
        }

        /// <summary>
        /// Draws the stored signature as a 1-unit black stroke; RenderExistingPoints decides where
        /// it is placed.
        /// </summary>
        public void DrawSignature(PdfDocument.Page page, JObject entity)
        {
            var signature = entity.Value<string>("Signature");
            Path signaturePath = RenderExistingPoints(signature);
            var paint = new Paint { Color = Color.Black, StrokeWidth = 1 };
            paint.SetStyle(Paint.Style.Stroke);
            page.Canvas.DrawPath(signaturePath, paint);
        }

        /// <summary>
        /// Builds one Path from all strokes, halving each coordinate and shifting it by (75, 440).
        /// For example, (100, 40) maps to (125, 460).
        /// </summary>
        private Path RenderExistingPoints(string points)
        {
            var topY = 440;
            var leftX = 75;
            double signatureRatioWidth = 0.5;
            double signatureRatioHeight = 0.5;
            Path tempPath = new Path();
            foreach (var path in SplitToPaths(points))
            {
                for (int i = 0; i < path.Length; i++)
                {
                    var pt = path[i];
                    PointF transformedPoint = new PointF(
                        (float)(pt.X * signatureRatioWidth + leftX),
                        (float)(pt.Y * signatureRatioHeight + topY)
                    );

                    // Each stroke starts with MoveTo, so separate strokes are not joined; a
                    // single-point stroke only moves the pen.
                    if (i == 0)
                    {
                        tempPath.MoveTo(transformedPoint.X, transformedPoint.Y);
                    }
                    else if (i == path.Length - 1)
                    {
                        tempPath.LineTo(transformedPoint.X, transformedPoint.Y);
                    }
                    else
                    {
                        // Middle points are smoothed: the previous point is the curve's control
                        // point, and the curve ends halfway between the previous and current
                        // points. The last point gets a straight LineTo.
                        var pt1 = path[i - 1];
                        var beforeX = pt1.X * signatureRatioWidth + leftX;
                        var beforeY = pt1.Y * signatureRatioHeight + topY;

                        tempPath.QuadTo(
                            (float)beforeX,
                            (float)beforeY,
                            (transformedPoint.X + (float)beforeX) / 2,
                            (transformedPoint.Y + (float)beforeY) / 2
                        );
                    }
                }
            }

            return tempPath;
        }

        /// <summary>
        /// Parses "x,y;x,y;..." text into strokes, where a (-1, -1) point ends a stroke.
        /// </summary>
        private IEnumerable<Point[]> SplitToPaths(string pathOfPoints)
        {
            // Entries that are not exactly two integers are dropped rather than failing the parse.
            var points = pathOfPoints.Split(';')
                .Select(s =>
                {
                    int x = 0, y = 0;
                    var arr = s.Split(',').ToArray();
                    if (arr.Length == 2 &&
                        int.TryParse(arr[0], out x) &&
                        int.TryParse(arr[1], out y))
                    {
                        return new Point(x, y);
                    }
                    else
                    {
                        return (Point)null;
                    }
                })
                .Where(p => p != null)
                .ToArray();

            int lastPosition = 0;
            for (int i = 0; i < points.Length; i++)
            {
                var p = points[i];
                // A marker ends a stroke only if points precede it since the last split; points
                // after the final marker are never yielded.
                if (p.X == -1 && p.Y == -1 && i > lastPosition)
                {
                    var path = new Point[i - lastPosition];
                    Array.Copy(points, lastPosition, path, 0, i - lastPosition);
                    lastPosition = i + 1;
                    yield return path;
                }
            }
        }
    }
}
