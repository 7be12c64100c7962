/*
 * Prints a PDF named in the intent. PrintActivity takes the first entry of the "FileName" string
 * list, shows a loading text and hands a MyPrintAdapter to the PrintManager. The print system then
 * calls the adapter's methods: OnLayout reports a one-page document, and OnWrite streams the file
 * from the app's external Documents folder into the print destination. When the job ends, OnFinish
 * raises PrintingFinished, which the activity uses to close itself.
 */
namespace Smartphone.App.Android.UI.Activities;

using System;
using System.IO;
using System.Linq;

using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Print;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

using Business.Util;

using Core.Business.Configuration;
using Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Core.Framework;
using Core.Framework.Logging;

using Environment = global::Android.OS.Environment;

[Activity]
public class PrintActivity : Activity {
  /// <summary>
  /// Holds the first file name from the intent; it is used both as the print job name and as the
  /// file to read.
  /// </summary>
  private string _fileName;

  protected override void OnCreate(Bundle savedInstanceState) {
    base.OnCreate(savedInstanceState);
    OrientationHelper.SetOrientation(this);

    Log.Info("PrintProvider", "Creating print activity pdf");

    Title = DynamicControlHelpers.CurrentLabel(AppMessages.MapActivityTitleLabel);
    var fileName = Intent.GetStringArrayListExtra("FileName");
    if (fileName == null) {
      ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Error, "Creating pdf file, but the file names are null.");
      Finish();
      return;
    }

    // An empty list yields null here, and that null is passed on to the adapter and the job name.
    _fileName = fileName.FirstOrDefault();

    var layout = new LinearLayout(this);
    layout.AddView(new TextView(ApplicationContext) {Text = DynamicControlHelpers.CurrentLabel(AppMessages.LoadingPrinterLabel)});
    layout.SetGravity(GravityFlags.Center);

    SetContentView(layout);
    var printManager = (PrintManager) GetSystemService(PrintService);
    MyPrintAdapter printAdapter = new MyPrintAdapter(this, _fileName);
    // Keeps the activity open during printing and closes it only once the print system finishes
    // the job.
    printAdapter.PrintingFinished +=
      () => Finish();

    printManager.Print(_fileName, printAdapter, null);
  }
}

public class MyPrintAdapter : PrintDocumentAdapter {
  /// <summary>
  /// Set by PrintActivity and invoked once from OnFinish, if it is assigned.
  /// </summary>
  public Action PrintingFinished;

  private readonly Context _context;
  private          string  _fileName;

  public MyPrintAdapter(Context context, string fileName) {
    Log.Info("PrintProvider", $"Setting filename {fileName}");

    _context = context;
    _fileName = fileName;
  }

  public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal,
    LayoutResultCallback callback, Bundle extras) {
    Log.Info("PrintProvider", "On Layout called");

    // The page count is always 1, whatever the file holds. Passing true tells the print system the
    // layout changed, so it goes on to call OnWrite.
    var pdInfo = new PrintDocumentInfo.Builder(_fileName)
                .SetContentType(PrintContentType.Document)
                .SetPageCount(1)
                .Build();

    callback.OnLayoutFinished(pdInfo, true);
  }

  // Called when our printing has finished and the system destroys print job..
  public override void OnFinish() {
    Log.Info("PrintProvider", "On Finish called");

    if (PrintingFinished != null) {
      PrintingFinished();
    }

    base.OnFinish();
  }

  public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal,
    WriteResultCallback callback) {
    Log.Info("PrintProvider", "On Write called");
    Java.IO.InputStream  input  = null;
    Java.IO.OutputStream output = null;

    try {
      string folderName = Environment.DirectoryDocuments;

      // For "report.pdf" this reads "<external files dir>/Documents/report.pdf", the same
      // app-specific folder in which the file is expected.
      string filePath = System.IO.Path.Combine(Application.Context.GetExternalFilesDir(folderName).AbsolutePath, _fileName);

      Log.Info("PrintProvider", $"Printing pdf {filePath}");

      input = new Java.IO.FileInputStream(new Java.IO.File(filePath));
      output = new Java.IO.FileOutputStream(destination.FileDescriptor);

      byte[] buf = new byte[1024];
      int    bytesRead;

      while ((bytesRead = input.Read(buf)) > 0) {
        output.Write(buf, 0, bytesRead);
      }

      // Reports all pages as written, whatever range was requested.
      callback.OnWriteFinished(new[]{ PageRange.AllPages });
      Log.Info("PrintProvider", "On Write finished");
    }
    catch (Exception ex) {
      ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Critical, $"Exception printing pdf: {ex.Message}, {ex.StackTrace}");
      // Any exception ends the write as failed, and its message is given to the print system.
      callback.OnWriteFailed(ex.Message);
    }
    finally {
      // Errors while closing are only printed, so they never override the write result.
      try {
        input?.Close();
        output?.Close();
      }
      catch (Java.IO.IOException e) {
        e.PrintStackTrace();
      }
    }
  }

  /// <summary>
  /// Replaces the name used by later OnLayout and OnWrite calls.
  /// </summary>
  public void SetFileName(string fileName) => _fileName = fileName;
}
