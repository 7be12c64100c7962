// Stand-in for card.io (Card.IO): the scan activity the app starts with its option extras, and the credit card it returns under ExtraScanResult (the host runner plays the camera: CardIOActivity.Scan).
using System;
using System.Linq;
using Android.Runtime;

namespace Card.IO
{
    /// <summary>The card scanner screen: the camera looks for a card, and the first one shown ends it with the card under ExtraScanResult; back cancels it.</summary>
    public partial class CardIOActivity : Android.App.Activity
    {
        public const string ExtraRequireExpiry = "io.card.payment.requireExpiry";
        public const string ExtraRequireCvv = "io.card.payment.requireCVV";
        public const string ExtraHideCardioLogo = "io.card.payment.hideLogo";
        public const string ExtraScanResult = "io.card.payment.scanResult";

        private static CardIOActivity _open;

        public CardIOActivity()
        {
        }

        protected CardIOActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Host input: the person holds a card before the camera of the open card scanner; false when none is open.</summary>
        public static bool Scan(CreditCard card)
        {
            var open = _open;
            if (open == null)
            {
                return false;
            }

            _open = null;
            open.SetResult(Android.App.Result.Ok, new Android.Content.Intent().PutExtra(ExtraScanResult, card));
            open.Finish();
            return true;
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _open = this;
            SetContentView(new Android.Views.SurfaceView(this));
        }

        protected override void OnDestroy()
        {
            if (_open == this)
            {
                _open = null;
            }

            base.OnDestroy();
        }
    }

    public partial class CreditCard : Java.Lang.Object, Android.OS.IParcelable
    {
        public int DescribeContents() => 0;

        /// <summary>Bundles and intents keep parcelables by reference here, so nothing is flattened.</summary>
        public void WriteToParcel(Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags)
        {
        }

        /// <summary>Host input: the card the person shows to the camera.</summary>
        public CreditCard(string number, int expiryMonth, int expiryYear, string cvv, string cardholderName)
        {
            CardNumber = number;
            ExpiryMonth = expiryMonth;
            ExpiryYear = expiryYear;
            Cvv = cvv;
            CardholderName = cardholderName;
        }

        protected CreditCard(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string CardNumber { get; }

        public string CardholderName { get; }

        public int ExpiryMonth { get; }

        public int ExpiryYear { get; }

        public string Cvv { get; }

        public CardType CardType => CardType.FromCardNumber(CardNumber);

        /// <summary>The number with all but the last four digits hidden.</summary>
        public string RedactedCardNumber
        {
            get
            {
                var digits = new string((CardNumber ?? string.Empty).Where(char.IsDigit).ToArray());
                return digits.Length <= 4 ? digits : new string('\u2022', digits.Length - 4) + digits.Substring(digits.Length - 4);
            }
        }
    }

    public sealed partial class CardType : Java.Lang.Object
    {
        public static readonly CardType Amex = new CardType("AmEx");
        public static readonly CardType Discover = new CardType("Discover");
        public static readonly CardType Jcb = new CardType("JCB");
        public static readonly CardType Mastercard = new CardType("MasterCard");
        public static readonly CardType Visa = new CardType("Visa");
        public static readonly CardType Unknown = new CardType("Unknown");

        private CardType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The issuer network, from the number's leading digits.</summary>
        public static CardType FromCardNumber(string number)
        {
            var digits = new string((number ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digits.StartsWith("34") || digits.StartsWith("37"))
            {
                return Amex;
            }

            if (digits.StartsWith("4"))
            {
                return Visa;
            }

            if (digits.Length >= 2 && ((digits[0] == '5' && digits[1] >= '1' && digits[1] <= '5') || digits.StartsWith("2")))
            {
                return Mastercard;
            }

            if (digits.StartsWith("6011") || digits.StartsWith("65") || digits.StartsWith("64"))
            {
                return Discover;
            }

            if (digits.StartsWith("35"))
            {
                return Jcb;
            }

            return Unknown;
        }

        public override string ToString() => Name;
    }
}
