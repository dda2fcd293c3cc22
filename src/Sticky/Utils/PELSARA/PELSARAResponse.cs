/*
 * Generic JSON envelope with the same data, error and collection info fields as
 * PELSARAApiResponse. T sets the payload type.
 */
using UnityEngine;

using static Sticky.Utils.JSON;

namespace Sticky.Utils.PELSARA
{
    public class PELSARAResponse<T>
    {
        [JsonName("data")]
        public T Data = default(T);

        [JsonName("error")]
        public PELSARAError Error = default(PELSARAError);

        [JsonName("collection_info")]
        public PELSARACollectionInfo CollectionInfo = default(PELSARACollectionInfo);
    }
}
