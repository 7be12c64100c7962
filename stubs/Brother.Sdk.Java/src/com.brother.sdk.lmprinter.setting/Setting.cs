// Stand-in for the Java classes of com.brother.sdk.lmprinter.setting (Brother Print SDK): print settings and paper sizes.

namespace com.brother.sdk.lmprinter.setting
{
    public interface PrintSettings
    {
        PrinterModel getPrinterModel();
    }

    public sealed class RJPrintSettings : PrintSettings
    {
        readonly PrinterModel printerModel;
        CustomPaperSize customPaperSize;
        string workPath;

        public RJPrintSettings(PrinterModel printerModel)
        {
            this.printerModel = printerModel;
        }

        public PrinterModel getPrinterModel() => printerModel;

        public CustomPaperSize getCustomPaperSize() => customPaperSize;

        public void setCustomPaperSize(CustomPaperSize value) => customPaperSize = value;

        public string getWorkPath() => workPath;

        public void setWorkPath(string value) => workPath = value;
    }

    public sealed class CustomPaperSize
    {
        public enum Unit
        {
            Mm,
        }

        public sealed class Margins
        {
            readonly float top, left, bottom, right;

            public Margins(float top, float left, float bottom, float right)
            {
                this.top = top;
                this.left = left;
                this.bottom = bottom;
                this.right = right;
            }

            public override string ToString() => $"margins {top}/{left}/{bottom}/{right}";
        }

        readonly float tapeWidth;
        readonly Margins margins;
        readonly Unit unit;

        CustomPaperSize(float tapeWidth, Margins margins, Unit unit)
        {
            this.tapeWidth = tapeWidth;
            this.margins = margins;
            this.unit = unit;
        }

        public static CustomPaperSize newRollPaperSize(float tapeWidth, Margins margins, Unit unit) => new CustomPaperSize(tapeWidth, margins, unit);

        public override string ToString() => $"{tapeWidth} {unit} roll, {margins}";
    }
}
