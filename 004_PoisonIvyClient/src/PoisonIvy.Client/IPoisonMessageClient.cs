using System;
using System.Net.Http;

namespace PoisonIvy.Client
{
    public interface IPoisonMessageClient : IDisposable
    {
        PoisonMessageService PoisonMessages { get; set; }
        Uri BaseAddress { get; }
    }
}
