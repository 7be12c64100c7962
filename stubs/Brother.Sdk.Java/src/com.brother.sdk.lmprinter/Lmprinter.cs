// Stand-in for the Java classes of com.brother.sdk.lmprinter (Brother Print SDK): channel, driver and errors, as the binding calls them.
using System;
using System.IO;
using Brother.Sdk.Java;
using com.brother.sdk.lmprinter.setting;

namespace com.brother.sdk.lmprinter
{
    public enum PrinterModel
    {
        RJ_4250WB,
    }

    public sealed class Channel
    {
        readonly string address;

        Channel(string address)
        {
            this.address = address;
        }

        public static Channel newBluetoothChannel(string macAddress, Android.Bluetooth.BluetoothAdapter bluetoothAdapter) => new Channel(macAddress);

        public string getChannelInfo() => address;
    }

    public sealed class OpenChannelError
    {
        public enum ErrorCode
        {
            NoError,
            OpenStreamFailure,
        }

        readonly ErrorCode code;

        internal OpenChannelError(ErrorCode code)
        {
            this.code = code;
        }

        public ErrorCode getCode() => code;
    }

    public sealed class PrintError
    {
        public enum ErrorCode
        {
            NoError,
            ChannelErrorStreamStatusError,
        }

        readonly ErrorCode code;

        internal PrintError(ErrorCode code)
        {
            this.code = code;
        }

        public ErrorCode getCode() => code;
    }

    public sealed class PrinterDriverGenerateResult
    {
        readonly PrinterDriver driver;
        readonly OpenChannelError error;

        internal PrinterDriverGenerateResult(PrinterDriver driver, OpenChannelError error)
        {
            this.driver = driver;
            this.error = error;
        }

        public PrinterDriver getDriver() => driver;

        public OpenChannelError getError() => error;
    }

    public static class PrinterDriverGenerator
    {
        /// <summary>Opens the channel to the printer at the channel's address; a printer out of reach gives OpenStreamFailure.</summary>
        public static PrinterDriverGenerateResult openChannel(Channel channel)
        {
            var printer = BrotherPrinters.Find(channel.getChannelInfo());
            return printer == null
                ? new PrinterDriverGenerateResult(null, new OpenChannelError(OpenChannelError.ErrorCode.OpenStreamFailure))
                : new PrinterDriverGenerateResult(new PrinterDriver(printer), new OpenChannelError(OpenChannelError.ErrorCode.NoError));
        }
    }

    public class PrinterDriver
    {
        readonly BrotherPrinter printer;
        bool open = true;

        internal PrinterDriver(BrotherPrinter printer)
        {
            this.printer = printer;
        }

        /// <summary>Prints the bitmap as one page: the page goes to a PNG file in the output folder, and the printer says where.</summary>
        public PrintError printImage(Android.Graphics.Bitmap bitmap, PrintSettings printSettings)
        {
            if (!open)
                return new PrintError(PrintError.ErrorCode.ChannelErrorStreamStatusError);
            var path = printer.AddPage();
            using (var file = File.Create(path))
                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, file);
            var paper = (printSettings as RJPrintSettings)?.getCustomPaperSize();
            Console.WriteLine($"Brother {printSettings.getPrinterModel()} {printer.MacAddress}: printed a {bitmap.Width}x{bitmap.Height} page ({paper}) to {path}");
            return new PrintError(PrintError.ErrorCode.NoError);
        }

        public void closeChannel() => open = false;
    }
}
