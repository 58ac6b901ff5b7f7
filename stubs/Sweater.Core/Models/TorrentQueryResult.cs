// Stand-in for the indexer library (namespace Sweater.Core): one torrent found by an indexer.
using System;
using Sweater.Core.Constants;

namespace Sweater.Core.Models
{
    /// <summary>
    /// One torrent returned by an indexer. Two results are equal when their magnet links are
    /// ordinally equal, so the same torrent seen twice collapses to one entry in a hash set.
    /// </summary>
    public class TorrentQueryResult : IEquatable<TorrentQueryResult>
    {
        public string Name { get; set; }

        /// <summary>
        /// The identity of the result; changing it while the result sits in a hash set strands it
        /// under its old hash.
        /// </summary>
        public string MagnetUri { get; set; }

        public long Size { get; set; }

        public int Seeders { get; set; }

        public int Leechers { get; set; }

        public DateTime? UploadedOn { get; set; }

        public Indexer Indexer { get; set; }

        public bool Equals(TorrentQueryResult other)
        {
            if (other is null)
            {
                return false;
            }

            return ReferenceEquals(this, other) || string.Equals(MagnetUri, other.MagnetUri, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TorrentQueryResult);
        }

        public override int GetHashCode()
        {
            return MagnetUri == null ? 0 : StringComparer.Ordinal.GetHashCode(MagnetUri);
        }
    }
}
