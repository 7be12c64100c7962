namespace Smartphone.Core.Business.DynamicForms
{
	public enum ActionSource
	{
		System, 
		UserInterface
	}
}
