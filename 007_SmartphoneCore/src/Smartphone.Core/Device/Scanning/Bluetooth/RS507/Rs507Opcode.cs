namespace Smartphone.Core.Device.Scanning.Bluetooth.RS507
{
    public enum Rs507Opcode
    {
        // Reserved for future
        Unknown = 0,

        // An event from the peripheral
        Event = 246,

        Ack = 208,
        Nack = 209,

        // Decoded data from the peripheral
        DecodeData = 243,

        // Commands
        SessionStart = 228, // Initialize the communication with the peripheral  
        SessionEnd = 229, // Terminate communication with the peripheral
        EnableScan = 233,
        DisableScan = 234,

        // Decoded barcode data: the first data byte is the barcode type, the rest the barcode
        BarcodeData = DecodeData,

        // A scanner event: the first data byte is the Rs507Event (trigger down starts a session, trigger up ends it)
        ScannerReady = Event
    }
}
