// Stand-in for Honeywell.AIDC.CrossPlatform (Honeywell AIDC): barcode readers that the host runner connects, opens and scans with; a reader keeps its settings and reports each read while enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Honeywell.AIDC.CrossPlatform
{
    public class BarcodeReaderInfo
    {
        public BarcodeReaderInfo(string scannerName)
        {
            ScannerName = scannerName;
        }

        public string ScannerName { get; }
    }

    public class BarcodeDataArgs : EventArgs
    {
        public BarcodeDataArgs(string data, string symbologyName)
        {
            Data = data;
            SymbologyName = symbologyName;
        }

        public string Data { get; }

        public string SymbologyName { get; }
    }

    public class BarcodeReader
    {
        private static readonly List<string> Connected = new List<string>();
        private static readonly List<BarcodeReader> Opened = new List<BarcodeReader>();

        private readonly Dictionary<string, object> _settings = new Dictionary<string, object>();

        public BarcodeReader(string readerName, Android.Content.Context context)
        {
            ReaderName = readerName;
        }

        public event EventHandler<BarcodeDataArgs> BarcodeDataReady;

        public string ReaderName { get; }

        public bool IsReaderOpened { get; private set; }

        public bool IsEnabled { get; private set; }

        public bool IsTriggered { get; private set; }

        public BarcodeReaderSettingKeys SettingKeys { get; } = new BarcodeReaderSettingKeys();

        public BarcodeReaderSettingValues SettingValues { get; } = new BarcodeReaderSettingValues();

        /// <summary>Host input: a reader becomes available to the app (the phone's built-in scanner, or a paired ring scanner).</summary>
        public static void Connect(string scannerName)
        {
            lock (Connected)
            {
                if (!Connected.Contains(scannerName))
                {
                    Connected.Add(scannerName);
                }
            }
        }

        /// <summary>Host input: the person pulls the trigger of the named reader (or the first open one) over a barcode. False when no open, enabled reader took it.</summary>
        public static bool Scan(string data, string readerName = null)
        {
            BarcodeReader reader;
            lock (Opened)
            {
                reader = Opened.FirstOrDefault(r => (readerName == null || r.ReaderName == readerName) && r.IsEnabled);
            }

            if (reader == null)
            {
                return false;
            }

            reader.BarcodeDataReady?.Invoke(reader, new BarcodeDataArgs(data, null));
            return true;
        }

        public static Task<IList<BarcodeReaderInfo>> GetConnectedBarcodeReaders(Android.Content.Context context)
        {
            lock (Connected)
            {
                return Task.FromResult<IList<BarcodeReaderInfo>>(Connected.Select(n => new BarcodeReaderInfo(n)).ToList());
            }
        }

        public Task<Result> OpenAsync()
        {
            lock (Connected)
            {
                if (!Connected.Contains(ReaderName))
                {
                    return Task.FromResult(new Result(Result.Codes.NO_ACTIVE_CONNECTION, "Reader " + ReaderName + " is not connected"));
                }
            }

            lock (Opened)
            {
                if (IsReaderOpened)
                {
                    return Task.FromResult(new Result(Result.Codes.READER_ALREADY_OPENED, "Reader already opened"));
                }

                IsReaderOpened = true;
                IsEnabled = true;
                Opened.Add(this);
            }

            return Task.FromResult(new Result(Result.Codes.SUCCESS, null));
        }

        public Task<Result> CloseAsync()
        {
            lock (Opened)
            {
                IsReaderOpened = false;
                IsEnabled = false;
                Opened.Remove(this);
            }

            return Task.FromResult(new Result(Result.Codes.SUCCESS, null));
        }

        public Task<Result> EnableAsync(bool enable)
        {
            if (!IsReaderOpened)
            {
                return Task.FromResult(new Result(Result.Codes.NO_ACTIVE_CONNECTION, "Reader not opened"));
            }

            IsEnabled = enable;
            return Task.FromResult(new Result(Result.Codes.SUCCESS, null));
        }

        public Task<Result> SoftwareTriggerAsync(bool on)
        {
            if (!IsReaderOpened)
            {
                return Task.FromResult(new Result(Result.Codes.NO_ACTIVE_CONNECTION, "Reader not opened"));
            }

            IsTriggered = on;
            return Task.FromResult(new Result(Result.Codes.SUCCESS, null));
        }

        public Task<Result> SetAsync(Dictionary<string, object> settings)
        {
            if (!IsReaderOpened)
            {
                return Task.FromResult(new Result(Result.Codes.NO_ACTIVE_CONNECTION, "Reader not opened"));
            }

            foreach (var setting in settings)
            {
                _settings[setting.Key] = setting.Value;
            }

            return Task.FromResult(new Result(Result.Codes.SUCCESS, null));
        }

        public class Result
        {
            public Result(int code, string message)
            {
                Code = code;
                Message = message;
            }

            public int Code { get; }

            public string Message { get; }

            public static class Codes
            {
                public const int SUCCESS = 0;
                public const int EXCEPTION = 1;
                public const int FEATURE_NOT_SUPPORTED = 2;
                public const int INTERNAL_ERROR = 3;
                public const int INVALID_PARAMETER = 4;
                public const int NO_ACTIVE_CONNECTION = 5;
                public const int READER_ALREADY_OPENED = 6;
            }
        }
    }

    /// <summary>The names of the reader settings; each key is its own name.</summary>
    public class BarcodeReaderSettingKeys
    {
        public string AztecEnabled => nameof(AztecEnabled);

        public string AztecMaximumLength => nameof(AztecMaximumLength);

        public string AztecMininumLength => nameof(AztecMininumLength);

        public string CenterDecodeEnabled => nameof(CenterDecodeEnabled);

        public string ChinaPostEnabled => nameof(ChinaPostEnabled);

        public string ChinaPostMaximumLength => nameof(ChinaPostMaximumLength);

        public string ChinaPostMinimumLength => nameof(ChinaPostMinimumLength);

        public string CodabarCheckDigitMode => nameof(CodabarCheckDigitMode);

        public string CodabarConcatEnabled => nameof(CodabarConcatEnabled);

        public string CodabarEnabled => nameof(CodabarEnabled);

        public string CodabarMaximumLength => nameof(CodabarMaximumLength);

        public string CodabarMinimumLength => nameof(CodabarMinimumLength);

        public string CodabarStartStopTransmitEnabled => nameof(CodabarStartStopTransmitEnabled);

        public string CodablockAEnabled => nameof(CodablockAEnabled);

        public string CodablockFEnabled => nameof(CodablockFEnabled);

        public string CodablockFMaximumLength => nameof(CodablockFMaximumLength);

        public string CodablockFMinimumLength => nameof(CodablockFMinimumLength);

        public string Code11CheckDigitMode => nameof(Code11CheckDigitMode);

        public string Code11Enabled => nameof(Code11Enabled);

        public string Code11MaximumLength => nameof(Code11MaximumLength);

        public string Code11MinimumLength => nameof(Code11MinimumLength);

        public string Code128Enabled => nameof(Code128Enabled);

        public string Code128MaximumLength => nameof(Code128MaximumLength);

        public string Code128MinimumLength => nameof(Code128MinimumLength);

        public string Code128ShortMargin => nameof(Code128ShortMargin);

        public string Code39Base32Enabled => nameof(Code39Base32Enabled);

        public string Code39CheckDigitMode => nameof(Code39CheckDigitMode);

        public string Code39Enabled => nameof(Code39Enabled);

        public string Code39FullAsciiEnabled => nameof(Code39FullAsciiEnabled);

        public string Code39MaximumLength => nameof(Code39MaximumLength);

        public string Code39MinimumLength => nameof(Code39MinimumLength);

        public string Code39StartStopTransmitEnabled => nameof(Code39StartStopTransmitEnabled);

        public string Code93Enabled => nameof(Code93Enabled);

        public string Code93MaximumLength => nameof(Code93MaximumLength);

        public string Code93MinimumLength => nameof(Code93MinimumLength);

        public string CombineComposites => nameof(CombineComposites);

        public string CompositeEnabled => nameof(CompositeEnabled);

        public string CompositeMaximumLength => nameof(CompositeMaximumLength);

        public string CompositeMinimumLength => nameof(CompositeMinimumLength);

        public string CompositeWithUpcEnabled => nameof(CompositeWithUpcEnabled);

        public string DatamatrixEnabled => nameof(DatamatrixEnabled);

        public string DatamatrixMaximumLength => nameof(DatamatrixMaximumLength);

        public string DatamatrixMinimumLength => nameof(DatamatrixMinimumLength);

        public string DotCodeEnabled => nameof(DotCodeEnabled);

        public string Ean13AddendaRequiredEnabled => nameof(Ean13AddendaRequiredEnabled);

        public string Ean13AddendaSeparatorEnabled => nameof(Ean13AddendaSeparatorEnabled);

        public string Ean13CheckDigitTransmitEnabled => nameof(Ean13CheckDigitTransmitEnabled);

        public string Ean13Enabled => nameof(Ean13Enabled);

        public string Ean13FiveCharAddendaEnabled => nameof(Ean13FiveCharAddendaEnabled);

        public string Ean13TwoCharAddendaEnabled => nameof(Ean13TwoCharAddendaEnabled);

        public string Ean8AddendaRequiredEnabled => nameof(Ean8AddendaRequiredEnabled);

        public string Ean8AddendaSeparatorEnabled => nameof(Ean8AddendaSeparatorEnabled);

        public string Ean8CheckDigitTransmitEnabled => nameof(Ean8CheckDigitTransmitEnabled);

        public string Ean8Enabled => nameof(Ean8Enabled);

        public string Ean8FiveCharAddendaEnabled => nameof(Ean8FiveCharAddendaEnabled);

        public string Ean8TwoCharAddendaEnabled => nameof(Ean8TwoCharAddendaEnabled);

        public string EanUccEmulationMode => nameof(EanUccEmulationMode);

        public string GridMatrixEnabled => nameof(GridMatrixEnabled);

        public string Gs1128Enabled => nameof(Gs1128Enabled);

        public string Gs1128MaximumLength => nameof(Gs1128MaximumLength);

        public string Gs1128MinimumLength => nameof(Gs1128MinimumLength);

        public string HanXinEnabled => nameof(HanXinEnabled);

        public string HanXinMaximumLength => nameof(HanXinMaximumLength);

        public string HanXinMinimumLength => nameof(HanXinMinimumLength);

        public string Iata25Enabled => nameof(Iata25Enabled);

        public string Iata25MaximumLength => nameof(Iata25MaximumLength);

        public string Iata25MinimumLength => nameof(Iata25MinimumLength);

        public string Interleaved25CheckDigitMode => nameof(Interleaved25CheckDigitMode);

        public string Interleaved25Enabled => nameof(Interleaved25Enabled);

        public string Interleaved25MaximumLength => nameof(Interleaved25MaximumLength);

        public string Interleaved25MinimumLength => nameof(Interleaved25MinimumLength);

        public string Isbt128Enabled => nameof(Isbt128Enabled);

        public string KoreanPostEnabled => nameof(KoreanPostEnabled);

        public string KoreanPostMaximumLength => nameof(KoreanPostMaximumLength);

        public string KoreanPostMinimumLength => nameof(KoreanPostMinimumLength);

        public string LinearDamageImprovements => nameof(LinearDamageImprovements);

        public string Matrix25Enabled => nameof(Matrix25Enabled);

        public string Matrix25MaximumLength => nameof(Matrix25MaximumLength);

        public string Matrix25MinimumLength => nameof(Matrix25MinimumLength);

        public string MaxicodeEnabled => nameof(MaxicodeEnabled);

        public string MaxicodeMaximumLength => nameof(MaxicodeMaximumLength);

        public string MaxicodeMinimumLength => nameof(MaxicodeMinimumLength);

        public string MicroPdf417Enabled => nameof(MicroPdf417Enabled);

        public string MicroPdf417MaximumLength => nameof(MicroPdf417MaximumLength);

        public string MicroPdf417MinimumLength => nameof(MicroPdf417MinimumLength);

        public string MsiCheckDigitMode => nameof(MsiCheckDigitMode);

        public string MsiEnabled => nameof(MsiEnabled);

        public string MsiMaximumLength => nameof(MsiMaximumLength);

        public string MsiMinimumLength => nameof(MsiMinimumLength);

        public string NotificationBadReadEnabled => nameof(NotificationBadReadEnabled);

        public string NotificationGoodReadEnabled => nameof(NotificationGoodReadEnabled);

        public string NotificationVibrateEnabled => nameof(NotificationVibrateEnabled);

        public string Pdf417Enabled => nameof(Pdf417Enabled);

        public string Pdf417MaximumLength => nameof(Pdf417MaximumLength);

        public string Pdf417MinimumLength => nameof(Pdf417MinimumLength);

        public string PlanetCheckDigitTransmitEnabled => nameof(PlanetCheckDigitTransmitEnabled);

        public string Postal2DMode => nameof(Postal2DMode);

        public string PostnetCheckDigitTransmitEnabled => nameof(PostnetCheckDigitTransmitEnabled);

        public string QrCodeEnabled => nameof(QrCodeEnabled);

        public string QrCodeMaximumLength => nameof(QrCodeMaximumLength);

        public string QrCodeMinimumLength => nameof(QrCodeMinimumLength);

        public string RssEnabled => nameof(RssEnabled);

        public string RssExpandedEnabled => nameof(RssExpandedEnabled);

        public string RssExpandedMaximumLength => nameof(RssExpandedMaximumLength);

        public string RssExpandedMinimumLength => nameof(RssExpandedMinimumLength);

        public string RssLimitedEnabled => nameof(RssLimitedEnabled);

        public string Standard25Enabled => nameof(Standard25Enabled);

        public string Standard25MaximumLength => nameof(Standard25MaximumLength);

        public string Standard25MinimumLength => nameof(Standard25MinimumLength);

        public string TelepenEnabled => nameof(TelepenEnabled);

        public string TelepenMaximumLength => nameof(TelepenMaximumLength);

        public string TelepenMinimumLength => nameof(TelepenMinimumLength);

        public string TelepenOldStyleEnabled => nameof(TelepenOldStyleEnabled);

        public string Tlc39Enabled => nameof(Tlc39Enabled);

        public string TriopticEnabled => nameof(TriopticEnabled);

        public string UpcAAddendaRequiredEnabled => nameof(UpcAAddendaRequiredEnabled);

        public string UpcAAddendaSeparatorEnabled => nameof(UpcAAddendaSeparatorEnabled);

        public string UpcACheckDigitTransmitEnabled => nameof(UpcACheckDigitTransmitEnabled);

        public string UpcACombineCouponCodeModeEnabled => nameof(UpcACombineCouponCodeModeEnabled);

        public string UpcACouponCodeModeEnabled => nameof(UpcACouponCodeModeEnabled);

        public string UpcAEnable => nameof(UpcAEnable);

        public string UpcAFiveCharAddendaEnabled => nameof(UpcAFiveCharAddendaEnabled);

        public string UpcANumberSystemTransmitEnabled => nameof(UpcANumberSystemTransmitEnabled);

        public string UpcATranslateEan13 => nameof(UpcATranslateEan13);

        public string UpcATwoCharAddendaEnabled => nameof(UpcATwoCharAddendaEnabled);

        public string UpcE1Enabled => nameof(UpcE1Enabled);

        public string UpcEAddendaRequiredEnabled => nameof(UpcEAddendaRequiredEnabled);

        public string UpcEAddendaSeparatorEnabled => nameof(UpcEAddendaSeparatorEnabled);

        public string UpcECheckDigitTransmitEnabled => nameof(UpcECheckDigitTransmitEnabled);

        public string UpcEEnabled => nameof(UpcEEnabled);

        public string UpcEExpandToUpcA => nameof(UpcEExpandToUpcA);

        public string UpcEFiveCharAddendaEnabled => nameof(UpcEFiveCharAddendaEnabled);

        public string UpcENumberSystemTransmitEnabled => nameof(UpcENumberSystemTransmitEnabled);

        public string UpcETwoCharAddendaEnabled => nameof(UpcETwoCharAddendaEnabled);

        public string VideoReverseEnabled => nameof(VideoReverseEnabled);
    }

    /// <summary>The named values of the reader settings; each value is its own name.</summary>
    public class BarcodeReaderSettingValues
    {
        public string CodabarCheckDigitMode_NoCheck => nameof(CodabarCheckDigitMode_NoCheck);

        public string Code11CheckDigitMode_DoubleDigitCheck => nameof(Code11CheckDigitMode_DoubleDigitCheck);

        public string Code39CheckDigitMode_NoCheck => nameof(Code39CheckDigitMode_NoCheck);

        public string EanUccEmulationMode_Gs1CodeExpansionOff => nameof(EanUccEmulationMode_Gs1CodeExpansionOff);

        public string Interleaved25CheckDigitMode_NoCheck => nameof(Interleaved25CheckDigitMode_NoCheck);

        public string MsiCheckDigitMode_DoubleMod10Check => nameof(MsiCheckDigitMode_DoubleMod10Check);

        public string Postal2DMode_Usps => nameof(Postal2DMode_Usps);
    }
}
