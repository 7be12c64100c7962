using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.Configuration.Validators.CheckDigits;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Tests.Data;
using Xunit;

namespace Smartphone.Core.Tests.Barcodes
{
    [Collection("ServiceRegistry")]
    public class BarcodeMaskTests
    {
        [Fact]
        public async Task ABarcodeIsTakenByTheFirstMaskThatMatchesWithItsCheckDigitRight()
        {
            using (var storage = new AppStorage())
            {
                var db = new Database(() => new SQLiteDatabaseImplementation(Path.Combine(storage.Folder, "app.db3")));
                ServiceRegistry.RegisterService<IDatabase>(db);
                var validator = new DbRegexValidator { TableName = "Masks", RegexFieldName = "Mask", CheckDigitFieldName = "CheckDigit" };
                try
                {
                    // no masks: every barcode passes
                    Assert.True(validator.Evaluate("anything"));

                    await db.SaveJson(new PersistenceInfo { EntityName = "Masks", IdProperty = "Name" }, new JArray(
                        new JObject { ["Name"] = "Royal Mail", ["Mask"] = "^[A-Z]{2}\\d{9}GB$", ["CheckDigit"] = (int)BarcodeMaskCheckDigitType.UpuInternational },
                        new JObject { ["Name"] = "Any GB item", ["Mask"] = "^[A-Z]{2}\\d{9}GB$" }));

                    Assert.True(validator.Evaluate("RR473124829GB"));
                    Assert.Equal("Royal Mail", validator.MatchedRecord.Value<string>("Name"));

                    // a wrong check digit fails the first mask; the second, without a check digit, takes it
                    Assert.True(validator.Evaluate("RR473124828GB"));
                    Assert.Equal("Any GB item", validator.MatchedRecord.Value<string>("Name"));

                    Assert.False(validator.Evaluate("RR473124829FR"));
                }
                finally
                {
                    ServiceRegistry.RemoveService<IDatabase>();
                    db.Close();
                }
            }
        }
    }
}
