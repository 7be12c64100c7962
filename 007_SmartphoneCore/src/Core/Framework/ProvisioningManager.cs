/*
 * Holds the current system name and URL, reads them lazily from the storage provider, and replaces
 * them through Set or Parse, which both persist the new value. A replacement can reset reference
 * data through IReferenceDataManager when that service is registered.
 */
using Smartphone.Core.DAL;
using Smartphone.Core.Settings;
using Newtonsoft.Json;
using System;
using Smartphone.Core.Business.Configuration;
using Newtonsoft.Json.Linq;
using Smartphone.Core.SAL.ReferenceData;

namespace Smartphone.Core.Framework
{
    public class ProvisioningManager
        : IProvisioningManager
    {
        private ProvisioningInfo _info;
        /// <summary>
        /// If storage yields null, _info stays null and every access reads storage again.
        /// </summary>
        private ProvisioningInfo Info => _info ?? (_info = ServiceRegistry.RequireService<IStorageProvider>().Read<ProvisioningInfo>());

        /// <summary>
        /// True whenever any info is loaded; ProvisioningInfo.IsValid is checked only when setting.
        /// </summary>
        public bool IsValid => Info != null;

        public string Url => Info == null ? AppSettings.ProvisioningUrl : Info.Url;

        public string System => Info == null ? string.Empty : Info.System;

        /// <summary>
        /// Null or invalid input is ignored silently. Valid input resets reference data every time,
        /// even when the URL is unchanged.
        /// </summary>
        public void Set(JToken provisioningInfo)
        {
            var info = provisioningInfo?.ToObject(typeof(ProvisioningInfo)) as ProvisioningInfo;
            if (info != null && info.IsValid())
            {
                ResetData();
                _info = info;
                ServiceRegistry.RequireService<IStorageProvider>().Save(info);
            }
        }

        public bool Parse(string provisioningInfo)
        {
            try
            {
                var provInfo = JsonConvertExtensions.DeserializeJsonString<ProvisioningInfo>(provisioningInfo);
                if (provInfo == null || !provInfo.IsValid())
                {
                    return false;
                }

                // Resets only when earlier info exists and its URL differs: stored A followed by
                // parsed B resets, while parsing A again does not.
                if (Info != null && Url != provInfo.Url)
                {
                    ResetData();
                }

                _info = provInfo;
                ServiceRegistry.RequireService<IStorageProvider>().Save(provInfo);
            }
            catch (Exception)
            {
                // Any parse or storage failure reports false.
                return false;
            }

            return true;
        }

        private void ResetData()
        {
            var refMgr = ServiceRegistry.RequestService<IReferenceDataManager>();
            if (refMgr != null)
            {
                refMgr.ResetReferenceData();
            }
        }
    }
}
