/*
 * Icon font style for vector icons; the last four names are aliases, so MaterialIcons equals
 * Material, MaterialV2 equals Materialv2, RawMaterial equals Custom, and Solid equals FontAwesome
 * (0).
 */
namespace Smartphone.Core.Business.Configuration.Controls
{
    public enum VectorFontStyle 
    {
        FontAwesome,
        Material,
        Pelsaro,
        Materialv2,
        Custom,
        Bold,
        BrireRo,
        Colour,
        Image,
        Light,
        Outline,
        Regular,
        RoundedOutlines,
        Uni,
        MaterialIcons = Material,
        MaterialV2 = Materialv2,
        RawMaterial = Custom,
        Solid = FontAwesome
    }
}
