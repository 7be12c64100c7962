// Stand-in for LinkOS.Plugin.Abstractions (Zebra Link-OS plugin): the connection, printer, status and format interfaces.
using System.Collections.Generic;

namespace LinkOS.Plugin.Abstractions
{
    public enum PrinterLanguage
    {
        ZPL = 0,
        Zpl = ZPL,
        LINE_PRINT = 2,
        Line_Print = LINE_PRINT,
    }

    public interface IConnection
    {
        bool IsConnected { get; }

        int MaxTimeoutForRead { get; set; }

        int TimeToWaitForMoreData { get; set; }

        void Open();

        void Close();

        void Write(byte[] data);

        byte[] SendAndWaitForResponse(byte[] dataToSend, int initialResponseTimeout, int responseCompletionTimeout, string terminator);
    }

    public interface IConnectionBuilder
    {
        IConnection Build(string connectionString);
    }

    public interface IPrinterStatus
    {
        bool IsReadyToPrint { get; }

        bool IsHeadCold { get; }

        bool IsHeadOpen { get; }

        bool IsHeadTooHot { get; }

        bool IsPaperOut { get; }

        bool IsPartialFormatInProgress { get; }

        bool IsPaused { get; }

        bool IsReceiveBufferFull { get; }

        bool IsRibbonOut { get; }
    }

    public interface IZebraPrinter
    {
        IPrinterStatus CurrentStatus { get; }

        /// <summary>Prints an Android Bitmap at (x, y) in the given size.</summary>
        void PrintImage(object image, int x, int y, int width, int height, bool insideFormat);

        string[] RetrieveFileNames(string[] extensions);
    }

    public interface IFormatUtil
    {
        void PrintStoredFormat(string formatPathOnPrinter, IDictionary<int, string> vars);
    }

    public interface IZebraPrinterFactory
    {
        IZebraPrinter GetInstance(IConnection connection);

        IZebraPrinter GetInstance(PrinterLanguage language, IConnection connection);
    }
}
