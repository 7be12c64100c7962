using System.IO;
using System.Threading.Tasks;

namespace PoisonIvy.Client
{
    public static class StreamExtensions
    {
        private static async Task<byte[]> GetStreamBytesAsync(this Stream source)
        {
            using (source)
            {
                var buffer = new byte[16 * 1024];

                using (var ms = new MemoryStream())
                {
                    int bytesRead;

                    while ((bytesRead = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, bytesRead);
                    }

                    return ms.ToArray();
                }
            }
        }
    }
}
