/*
 * JSON model for the "total" count in a PELSARA collection_info block.
 */
using static Sticky.Utils.JSON;

namespace Sticky.Utils.PELSARA
{
    public class PELSARACollectionInfo
    {
        [JsonName("total")]
        public int Total;
    }
}
