// Stand-in for the indexer library (namespace Sweater.Core): the supported indexers.
using Sweater.Core.Attributes;

namespace Sweater.Core.Constants
{
    /// <summary>
    /// The torrent indexers that can be queried; each member names its implementing class.
    /// </summary>
    public enum Indexer
    {
        [Type(typeof(Sweater.Core.Indexers.Public.ThePirateBay.ThePirateBay))]
        ThePirateBay,

        [Type(typeof(Sweater.Core.Indexers.Public.LeetX.LeetX))]
        LeetX,

        [Type(typeof(Sweater.Core.Indexers.Public.Rarbg.Rarbg))]
        Rarbg,

        [Type(typeof(Sweater.Core.Indexers.Public.Zooqle.Zooqle))]
        Zooqle,

        [Type(typeof(Sweater.Core.Indexers.Public.Nyaa.Nyaa))]
        Nyaa,

        [Type(typeof(Sweater.Core.Indexers.Public.LimeTorrents.LimeTorrents))]
        LimeTorrents
    }
}
