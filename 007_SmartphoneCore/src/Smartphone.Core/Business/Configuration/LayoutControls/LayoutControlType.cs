/*
 * Lists the kinds of layout control a configuration can name, numbered from zero in declaration
 * order with no two members sharing a value.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
	public enum LayoutControlType
	{
		Label,
		Switch,
		Checkbox,
		ImageButton,
		Picker,
		Textbox,
		List,		
		DatePicker,
        TimePicker,
        Hyperlink,
        Signature,
		ButtonGrid,
		TextButton,
		BadgeLabel,
        SwipePanel,
        HorizontalList,
        Map,
		Image, 
		ScanView
	}
}
