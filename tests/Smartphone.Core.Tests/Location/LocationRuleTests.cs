using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.GpsHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Json.Operations;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Geofencing;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using Xunit;

namespace Smartphone.Core.Tests.Location
{
    /// <summary>An implementation of <typeparamref name="T"/> whose members answer what <see cref="Answer"/> gives (a default for value types when it gives null).</summary>
    public class Fake<T> : DispatchProxy
    {
        private Func<string, object[], object> _answer;

        public static T Of(Func<string, object[], object> answer)
        {
            var fake = Create<T, Fake<T>>();
            ((Fake<T>)(object)fake)._answer = answer;
            return fake;
        }

        protected override object Invoke(MethodInfo method, object[] args) =>
            _answer(method.Name, args) ?? (method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null);
    }

    [Collection("ServiceRegistry")]
    public class LocationRuleTests : IDisposable
    {
        private static readonly GpsPosition DowningStreet = new GpsPosition { Latitude = 51.5034, Longitude = -0.1276 };

        private static EvaluationContext NewContext()
        {
            var config = new DynamicProcessConfig
            {
                ProcessConfigId = "Location",
                Processes = new List<DynamicProcess> { new DynamicProcess { ProcessId = "Location", DestinationPageId = "Page" } },
                Pages = new List<DynamicPage> { new DynamicPage { PageId = "Page" } }
            };
            return EvaluationContext.Create(new Process(config, null));
        }

        public void Dispose()
        {
            ServiceRegistry.RemoveService<IGpsPositionService>();
            ServiceRegistry.RemoveService<IReverseGeocodeService>();
            ServiceRegistry.RemoveService<IServerApi>();
            ServiceRegistry.RemoveService<IGlobalTaskHelper>();
        }

        [Fact]
        public async Task GeofencesAreOrderedByTheirGreatCircleDistanceFromThePosition()
        {
            var here = new HaversinePosition(DowningStreet);
            var guildhall = new HaversinePosition { Latitude = 51.5155, Longitude = -0.0922 };
            Assert.Equal(2.795, Haversine.Distance(here, guildhall, DistanceType.Kilometers), 3);
            Assert.Equal(2795.0, Haversine.Distance(here, guildhall, DistanceType.Meters), 0);
            Assert.Equal(1.737, Haversine.Distance(here, guildhall, DistanceType.Miles), 3);

            ServiceRegistry.RegisterService<IGpsPositionService>(Fake<IGpsPositionService>.Of((name, args) => name == "get_Position" ? DowningStreet : null));
            var context = NewContext();
            context.UpdateBag(null, "Sites", JArray.Parse(@"[
                { Name: 'Depot', Lat: 51.5155, Lon: -0.0922, Radius: 300 },
                { Name: 'Warehouse', Lat: 51.47, Lon: -0.4543, Radius: 500 },
                { Name: 'Unfenced', Lat: 51.5034, Lon: -0.1276, Radius: 0 },
                { Name: 'Head office', Lat: 51.5035, Lon: -0.1276, Radius: 200 }]"));
            var load = new GeofenceLoadInfo
            {
                LatitudeLoader = new JsonSelectPropertyOperation { Path = "Lat" },
                LongitudeLoader = new JsonSelectPropertyOperation { Path = "Lon" },
                RadiusLoader = new JsonSelectPropertyOperation { Path = "Radius" }
            };

            // nearest first, each with its distance in whole metres; one without a radius is no geofence, one past MinDistance is left out
            await new OrderGeofencesHandler { ListPropertyName = "Sites", LoadInfo = load, MinDistance = 10000, ResultProperty = "Ordered", DistanceProperty = "Metres" }.Handle(null, context);
            var ordered = (JArray)context.GetProperty("Ordered");
            Assert.Equal(new[] { "Head office", "Depot" }, ordered.Select(s => (string)s["Name"]));
            Assert.Equal(new[] { 11, 2795 }, ordered.Select(s => (int)s["Metres"]));

            await new FindClosestGeofenceHandler { ListPropertyName = "Sites", LoadInfo = load, ResultProperty = "Closest" }.Handle(null, context);
            Assert.Equal("Head office", ((JObject)context.GetProperty("Closest"))["Name"]);

            // none within MinDistance: the result is left as it was
            await new FindClosestGeofenceHandler { ListPropertyName = "Sites", LoadInfo = load, MinDistance = 5, ResultProperty = "Near" }.Handle(null, context);
            Assert.Null(context.GetProperty("Near"));
        }

        [Fact]
        public async Task GeocodingResultsLandInTheirPropertiesOrOnTheCurrentItem()
        {
            var addresses = JArray.Parse("[{ Line1: '1 Guildhall Yard', City: 'London' }, { Line1: '2 Guildhall Yard', City: 'London' }]");
            ServiceRegistry.RegisterService<IReverseGeocodeService>(Fake<IReverseGeocodeService>.Of((name, args) => name switch
            {
                "GeocodeAddress" => Task.FromResult((string)args[0] == "Guildhall Yard" ? Tuple.Create(51.5155, -0.0922) : null),
                "ReverseGeocodeAddress" => Task.FromResult((double)args[0] == 51.5155 ? addresses : null),
                _ => Task.FromResult("London EC2V 7HH")
            }));
            var context = NewContext();
            context.UpdateBag(null, "Query", "Guildhall Yard");

            await new GeocodeAddressHandler { AddressGenerator = new BaggedPropertyGenerator { PropertyName = "Query" }, LatitudeProperty = "Lat", LongitudeProperty = "Lon" }.Handle(null, context);
            Assert.Equal(51.5155, context.GetProperty("Lat"));
            Assert.Equal(-0.0922, context.GetProperty("Lon"));

            // one address, or all of them; and the area of the position
            await new ReverseGeocodeToAddressHandler { LatitudeProperty = "Lat", LongitudeProperty = "Lon", ResultProperty = "Address" }.Handle(null, context);
            await new ReverseGeocodeToAddressHandler { LatitudeProperty = "Lat", LongitudeProperty = "Lon", ResultProperty = "All", FetchAllResults = true }.Handle(null, context);
            await new ReverseGeocodePositionHandler { LatitudeProperty = "Lat", LongitudeProperty = "Lon", ResultProperty = "Area" }.Handle(null, context);
            Assert.Equal("1 Guildhall Yard", ((JObject)context.GetProperty("Address"))["Line1"]);
            Assert.Equal(2, ((JArray)context.GetProperty("All")).Count);
            Assert.Equal("London EC2V 7HH", context.GetProperty("Area"));

            // an address the geocoder does not know changes nothing; the current item takes the result when told to
            context.UpdateBag(null, "Query", "Nowhere");
            await new GeocodeAddressHandler { AddressGenerator = new BaggedPropertyGenerator { PropertyName = "Query" }, LatitudeProperty = "Lat", LongitudeProperty = "Lon" }.Handle(null, context);
            Assert.Equal(51.5155, context.GetProperty("Lat"));
            var stop = new JObject { ["Street"] = "Guildhall Yard" };
            using (context.WithCurrentItem(stop))
            {
                await new GeocodeAddressHandler { AddressGenerator = new BaggedPropertyGenerator { PropertyName = "Street", RetrievePropertyFromCurrentItem = true }, RetrieveAddressFromCurrentItem = true, LatitudeProperty = "Lat", LongitudeProperty = "Lon", SetOnCurrentItem = true }.Handle(null, context);
            }
            Assert.Equal(-0.0922, (double)stop["Lon"]);
        }

        [Fact]
        public void TheTrackerKeepsPositionsUntilTheBatchIsFullAndAUserIsLoggedOnThenSendsThemAll()
        {
            var user = string.Empty;
            var sent = new List<(JToken Body, string Url)>();
            ServiceRegistry.RegisterService<IServerApi>(Fake<IServerApi>.Of((name, args) =>
            {
                if (name == nameof(IServerApi.SendMessage))
                {
                    sent.Add(((JToken)args[0], (string)args[1]));
                    return true;
                }
                return name == "get_UserName" ? user : null;
            }));
            ServiceRegistry.RegisterService<IGlobalTaskHelper>(new GlobalTaskHelper());
            var tracker = new EventDrivenGpsTrackingManager();
            tracker.Configure(new TrackerSettings { BatchSize = 2, Url = "api/gpspositions", GpsMessagePropertyName = "Positions" });
            GpsPosition At(int n) => new GpsPosition { Latitude = n, Longitude = n };

            tracker.UpdatePosition(At(1));
            Assert.Empty(sent);
            // the batch is full, but with nobody logged on it is kept
            tracker.UpdatePosition(At(2));
            Assert.Empty(sent);

            user = "lena";
            tracker.UpdatePosition(At(3));
            var (body, url) = Assert.Single(sent);
            Assert.Equal("api/gpspositions", url);
            Assert.Equal(new[] { 1d, 2d, 3d }, body["Positions"].Select(p => (double)p["Latitude"]));

            // a new batch begins; stopping sends what it holds
            tracker.UpdatePosition(At(4));
            Assert.Single(sent);
            tracker.Stop();
            Assert.Equal(new[] { 4d }, sent[1].Body["Positions"].Select(p => (double)p["Latitude"]));
        }
    }
}
