/*
 * JSON model of a PELSARA error block: a type string, a numeric code and a message.
 */
using UnityEngine;
using static Sticky.Utils.JSON;

namespace Sticky.Utils.PELSARA
{
    public class PELSARAError
    {
        [JsonName("type")]
        public string Type = default(string);

        [JsonName("code")]
        public int Code = default(int);

        [JsonName("message")]
        public string Message = default(string);
    }
}
