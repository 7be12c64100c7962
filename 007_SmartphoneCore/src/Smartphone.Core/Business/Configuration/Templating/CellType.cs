/*
 * Kinds of template cell content; Text is zero and so the default.
 */
namespace Smartphone.Core.Business.Configuration.Templating
{
    public enum CellType
    {
        Text,
        Image
    }
}
