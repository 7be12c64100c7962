/*
 * Extension helpers choose a dynamic control's column index and width for the current screen
 * orientation, and log button presses through the registered logging service.
 */
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Controls
{
    public static class AndroidControlHelpers
    {
        /// <summary>
        /// Landscape uses the landscape column values, and every other orientation mode falls back
        /// to the portrait ones. DisplayWidth follows the same rule.
        /// </summary>
        public static int DisplayIndex(this DynamicControl c)
        {
            if (Orientation.Current == OrientationMode.Landscape)
            {
                return c.LandscapeColumnIndex;
            }

            return c.ColumnIndex;
        }

        public static int DisplayWidth(this DynamicControl c)
        {
            if (Orientation.Current == OrientationMode.Landscape)
            {
                return c.LandscapeColumnWidth;
            }

            return c.ColumnWidth;
        }

        public static void LogButtonPress(string buttonName)
        {
            var logger = ServiceRegistry.RequestService<ILoggingHandler>();
            // If no logging service is registered, the press is dropped silently.
            if (logger == null)
            {
                return;
            }

            // The press is logged when framework-event logging or the user-interface log area is
            // enabled, and the button name fills the template placeholder.
            if (logger.LogFrameworkEvents || Smartphone.Core.Business.Configuration.LogAreaHelper.ShouldLog(LogAreas.UserInterface))
            {
                logger.LogMessage(
                    LoggingLevel.Information,
                    "Button {buttonName} pressed",
                    new object[] { buttonName });
            }
        }
    }
}
