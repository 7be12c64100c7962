/*
 * Extension helpers that copy the stored last-modified time for an entity name into a request's
 * IfModifiedSince, and after a response store its content Last-Modified header back under the same
 * name. Both do nothing when the name is null or empty or no ILastModifiedTracker is registered.
 */
namespace Smartphone.Core.Framework
{
    public static class LastModifiedHelpers
    {
        public static void SetLastModified(this RestClient.RestRequest request, string lastModifiedEntity = null)
        {
            if (!string.IsNullOrEmpty(lastModifiedEntity))
            {
                ILastModifiedTracker lastModifiedTracker = ServiceRegistry.RequestService<ILastModifiedTracker>();
                if (lastModifiedTracker != null)
                {
                    request.IfModifiedSince = lastModifiedTracker.GetLastModified(lastModifiedEntity);
                }
            }
        }

        public static void CommitLastModified<T>(RestClient.IRestResponse<T> response, string lastModifiedEntity = null)
        {
            if (!string.IsNullOrEmpty(lastModifiedEntity))
            {
                ILastModifiedTracker lastModifiedTracker = ServiceRegistry.RequestService<ILastModifiedTracker>();
                if (lastModifiedTracker != null)
                {
                    // A response without the header stores null, clearing the previous value for
                    // that name.
                    lastModifiedTracker.SaveLastModified(lastModifiedEntity, response.ResponseMessage.Content.Headers.LastModified);
                }
            }
        }
    }
}
