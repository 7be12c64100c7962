/*
 * Kinds of fake property value: name, company, number or phone.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public enum FakePropertyType
    {
        Name,
        Company,
        Number,
        Phone
    }
}
