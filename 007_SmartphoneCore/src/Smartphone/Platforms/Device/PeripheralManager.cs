/*
 * Records which peripheral types have been registered. A type counts as supported only after
 * RegisterPeripheralType, and registering the same type again just sets its flag to true again.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Device
{
    public class PeripheralManager
    {
        private Dictionary<PeripheralType, bool> _supportedTypes = new Dictionary<PeripheralType, bool>();

        public bool IsPeripheralSupported(PeripheralType pt)
        {
            return _supportedTypes.ContainsKey(pt) && _supportedTypes[pt];
        }
        
        public void RegisterPeripheralType(PeripheralType pt)
        {
            if (!_supportedTypes.ContainsKey(pt))
            {
                _supportedTypes.Add(pt, true);
            }
            else
            {
                _supportedTypes[pt] = true; 
            }
        }
    }
}
