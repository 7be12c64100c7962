namespace PoisonIvy.Client
{
    public static class WebExceptionStatusEx
    {
        public const int ProtocolError = 7;
        public const int ConnectionClosed = 8;
        public const int Timeout = 14;
    }
}
