/*
 * Generic JSON envelope for a PELSARA reply, with a typed data payload, an error object and
 * collection info. LeaderboardService reads Data from it.
 */
using static Sticky.Utils.JSON;

namespace Sticky.Utils.PELSARA
{
    // Used in the PELSARA REST API
    public class PELSARAApiResponse<T>
    {
        [JsonName("data")]
        public T Data = default(T);

        [JsonName("error")]
        public PELSARAError Error = default(PELSARAError);

        [JsonName("collection_info")]
        public PELSARACollectionInfo CollectionInfo = default(PELSARACollectionInfo);
    }
}
