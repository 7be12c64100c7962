/*
 * Lists screen orientation modes; the upper-case names and Default are aliases for existing
 * values.
 */
namespace Smartphone.Core.Business.Configuration.Controls
{
    public enum OrientationMode
    {
        AgnosticOld,
        Portrait,
        Landscape,
        Agnostic,
        Both,
        /// <summary>
        /// Default is 0, the same value as AgnosticOld, not Agnostic (3).
        /// </summary>
        Default = AgnosticOld,
        PORTRAIT = Portrait,
        LANDSCAPE = Landscape
    }
}
