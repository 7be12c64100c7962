/*
 * Converts between coordinates and addresses, giving one address string for a position, a
 * coordinate pair for an address, or a JSON array of matches.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Smartphone.Core.Device.Gps
{
    public interface IReverseGeocodeService
    {
        Task<string> ReverseGeocodePosition(double latitude, double longitude);
        Task<Tuple<double, double>> GeocodeAddress(string address);
        Task<JArray> ReverseGeocodeAddress(double latitude, double longitude, bool fetchAll = false);
    }
}
