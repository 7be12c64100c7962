/*
 * Holds page size and per-platform font and margin settings. The nullable font size and margins
 * let an unset value be told apart from zero.
 */
namespace Smartphone.Core.Framework
{
	public class PageOptions
	{
		public int Width { get; set; }

		public int Height { get; set; }

		public string AndroidFont { get; set; }

		public string iOSFont { get; set; }

		public float? FontSize { get; set; }

		public float? TopMargin { get; set; }

		public float? BottomMargin { get; set; }

		public float? LeftMargin { get; set; }

		public float? RightMargin { get; set; }
	}
}
