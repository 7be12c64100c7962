namespace Smartphone.Core.Business.Configuration.Controls
{
    public enum VectorFontStyle 
    {
        FontAwesome,
        Material,
        Pelsaro,
        Materialv2,
        Custom
    }
}
