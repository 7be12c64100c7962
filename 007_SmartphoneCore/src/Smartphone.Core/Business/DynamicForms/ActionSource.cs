/*
 * What raised a dynamic form action; System is zero, and User is an alias that equals
 * UserInterface.
 */
namespace Smartphone.Core.Business.DynamicForms
{
	public enum ActionSource
	{
		System, 
		UserInterface,
		Automatic,
		Button,
		Code,
		Control,
		ControlNear,
		Device,
		InternalControl,
		Load,
		Mobile,
		PrimaryView,
		PullToRefresh,
		Textbox,
		Value,
		User = UserInterface
	}
}
