/*
 * Map display contract for a single destination, a list of windows or a route of points, each with
 * optional MapOptions.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Framework
{
    public interface IMappingProvider
    {
        void ShowDestination(MapPointInfo mapPointInfo, MapOptions options = null);
        void ShowWindows(List<MapWindowInfo> windows, MapOptions options = null);
        void ShowRoute(IEnumerable<MapPointInfo> routeInfo, MapOptions options = null);
    }
}
