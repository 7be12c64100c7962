namespace Smartphone.Core.Framework
{
    /// <summary>
    /// An element of a printed page (text, new line, whitespace, image, signature, barcode) that the printer and PDF providers draw.
    /// </summary>
    public interface IPrintOperation
    {
    }
}
