namespace Smartphone.App.Android
{
    public static class Constants
    {
        /// <summary>
        /// The tag of the app's entries in the Android log.
        /// </summary>
        public const string FluidTag = "Fluid";
    }
}
