namespace PoisonIvy.Client
{
    public class HttpPoisonMessageDetectionStrategy : HttpDetectionStrategy, IHttpPoisonMessageDetectionStrategy
    {
        public static readonly int[] DefaultPoisonStatusCodes = {400, 404, 405, 406, 409, 500, 501};
        private readonly int[] _poisonStatusCodes;

        public HttpPoisonMessageDetectionStrategy() : this(DefaultPoisonStatusCodes)
        {

        }

        public HttpPoisonMessageDetectionStrategy(int[] poisonStatusCodes) : base(poisonStatusCodes)
        {
            _poisonStatusCodes = poisonStatusCodes;
        }

        public int[] PoisonStatusCodes => _poisonStatusCodes;
    }
}
