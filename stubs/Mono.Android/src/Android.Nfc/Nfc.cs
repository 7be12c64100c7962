// Stand-in for Android.Nfc and Android.Nfc.Tech (Mono.Android): the NFC adapter with foreground dispatch, tags the host runner holds to the phone, and NDEF reading and writing on them.
using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Nfc
{
    public sealed partial class NfcAdapter : Java.Lang.Object
    {
        public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
        public const string ActionTechDiscovered = "android.nfc.action.TECH_DISCOVERED";
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ExtraTag = "android.nfc.extra.TAG";
        public const string ExtraNdefMessages = "android.nfc.extra.NDEF_MESSAGES";

        private static readonly NfcAdapter Adapter = new NfcAdapter();

        private NfcAdapter()
        {
        }

        /// <summary>Host input: NFC switched on or off in the device settings.</summary>
        public static bool Enabled { get; set; } = true;

        /// <summary>Host output: the activity that has foreground dispatch on, and the pending intent to send a discovered tag to (ExtraTag, ExtraNdefMessages).</summary>
        public static Activity DispatchActivity { get; private set; }

        public static PendingIntent DispatchIntent { get; private set; }

        public bool IsEnabled => Enabled;

        public static NfcAdapter GetDefaultAdapter(Context context) => Adapter;

        public void EnableForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists)
        {
            DispatchActivity = activity;
            DispatchIntent = intent;
        }

        public void DisableForegroundDispatch(Activity activity)
        {
            if (DispatchActivity == activity)
            {
                DispatchActivity = null;
                DispatchIntent = null;
            }
        }
    }

    public sealed partial class Tag : Java.Lang.Object, Android.OS.IParcelable
    {
        public int DescribeContents() => 0;

        /// <summary>Bundles and intents keep parcelables by reference here, so nothing is flattened.</summary>
        public void WriteToParcel(Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags)
        {
        }

        private readonly byte[] _id;
        private string[] _techList;

        /// <summary>Host input: a tag with its id, its NDEF content (may be null) and its technologies (e.g. "android.nfc.tech.Ndef").</summary>
        public Tag(byte[] id, NdefMessage message, params string[] techList)
        {
            _id = id;
            Message = message;
            _techList = techList;
        }

        /// <summary>The NDEF message on the tag; the runner reads what the app wrote.</summary>
        public NdefMessage Message { get; internal set; }

        public byte[] GetId() => _id;

        public string[] GetTechList() => _techList;

        internal bool Has(Type tech) => _techList.Any(t => string.Equals(t, tech.FullName, StringComparison.OrdinalIgnoreCase));

        internal void AddTech(Type tech)
        {
            if (!Has(tech))
            {
                _techList = _techList.Concat(new[] { "android.nfc.tech." + tech.Name }).ToArray();
            }
        }
    }

    public sealed partial class NdefMessage : Java.Lang.Object, Android.OS.IParcelable
    {
        public int DescribeContents() => 0;

        /// <summary>Bundles and intents keep parcelables by reference here, so nothing is flattened.</summary>
        public void WriteToParcel(Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags)
        {
        }

        private readonly NdefRecord[] _records;

        public NdefMessage(NdefRecord[] records)
        {
            _records = records;
        }

        public NdefRecord[] GetRecords() => _records;
    }

    public sealed partial class NdefRecord : Java.Lang.Object
    {
        public const short TnfWellKnown = 1;

        private readonly byte[] _payload;

        public NdefRecord(short tnf, byte[] type, byte[] id, byte[] payload)
        {
            Tnf = tnf;
            _payload = payload;
        }

        public short Tnf { get; }

        public byte[] GetPayload() => _payload;
    }
}

namespace Android.Nfc.Tech
{
    public enum MifareClassicType
    {
        Classic = 0,
        Plus = 1,
        Pro = 2,
    }

    public enum MifareUltralightType
    {
        Ultralight = 1,
        UltralightC = 2,
    }

    public abstract class TagTechnology : Java.Lang.Object
    {
        protected TagTechnology(Tag tag)
        {
            Tag = tag;
        }

        public Tag Tag { get; }

        public bool IsConnected { get; private set; }

        public void Connect() => IsConnected = true;

        public void Close() => IsConnected = false;

        protected void EnsureConnected()
        {
            if (!IsConnected)
            {
                throw new Java.IO.IOException("Tag is not connected");
            }
        }
    }

    public sealed partial class Ndef : TagTechnology
    {
        private Ndef(Tag tag) : base(tag)
        {
        }

        public static Ndef Get(Tag tag) => tag.Has(typeof(Ndef)) ? new Ndef(tag) : null;

        public bool IsWritable => true;

        public void WriteNdefMessage(NdefMessage msg)
        {
            EnsureConnected();
            Tag.Message = msg;
        }
    }

    public sealed partial class NdefFormatable : TagTechnology
    {
        private NdefFormatable(Tag tag) : base(tag)
        {
        }

        public static NdefFormatable Get(Tag tag) => tag.Has(typeof(NdefFormatable)) ? new NdefFormatable(tag) : null;

        public void Format(NdefMessage firstMessage)
        {
            EnsureConnected();
            Tag.Message = firstMessage;
            Tag.AddTech(typeof(Ndef));
        }
    }

    public sealed partial class MifareClassic : TagTechnology
    {
        public const int Size1k = 1024;

        private MifareClassic(Tag tag) : base(tag)
        {
        }

        public static MifareClassic Get(Tag tag) => tag.Has(typeof(MifareClassic)) ? new MifareClassic(tag) : null;

        public MifareClassicType Type => MifareClassicType.Classic;

        public int Size => Size1k;

        public int SectorCount => 16;

        public int BlockCount => SectorCount * 4;
    }

    public sealed partial class MifareUltralight : TagTechnology
    {
        private MifareUltralight(Tag tag) : base(tag)
        {
        }

        public static MifareUltralight Get(Tag tag) => tag.Has(typeof(MifareUltralight)) ? new MifareUltralight(tag) : null;

        public MifareUltralightType Type => MifareUltralightType.Ultralight;
    }
}
