/*
 * One entry of a PELSARA leaderboard's scores: the player and their best score.
 */
using static Sticky.Utils.JSON;

namespace Sticky.Utils.PELSARA
{
    public class PELSARAScore
    {
        [JsonName("score")]
        public int Score = default(int);

        [JsonName("player")]
        public PELSARAUser Player = default(PELSARAUser);
    }
}
