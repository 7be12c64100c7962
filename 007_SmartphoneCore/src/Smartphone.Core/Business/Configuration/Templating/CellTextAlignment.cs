/*
 * Cell text alignment; Start and End are aliases that equal Left and Right.
 */
namespace Smartphone.Core.Business.Configuration.Templating
{
    public enum CellTextAlignment
    {
        Left,
        Center,
        Right,
        Start = Left,
        End = Right
    }
}
