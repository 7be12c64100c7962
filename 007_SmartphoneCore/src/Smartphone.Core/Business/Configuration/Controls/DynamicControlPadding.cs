/*
 * Holds per-side padding for a control as four integers; no unit or range is enforced.
 */
namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicControlPadding
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}
