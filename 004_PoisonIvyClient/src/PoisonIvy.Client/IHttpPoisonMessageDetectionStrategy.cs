namespace PoisonIvy.Client
{
    public interface IHttpPoisonMessageDetectionStrategy
    {
        int[] PoisonStatusCodes { get; }
    }
}
