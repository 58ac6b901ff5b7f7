/*
 * User settings that travel two ways: as JSON through the properties marked JsonProperty, and
 * between Android components as a Parcelable. The parcel constructor reads values in the same
 * order WriteToParcel writes them, and the CREATOR field gives Android the means to rebuild an
 * instance. Equality and the hash cover all four settings, with enabled indexers compared in
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Java.Interop;
using Newtonsoft.Json;
using ShrimpleSearch.Common.Parcelables;
using Sweater.Core.Constants;
using static System.Linq.Expressions.Expression;
using Object = Java.Lang.Object;

namespace ShrimpleSearch.Models
{
    public sealed class UserSettings : Object, IParcelable
    {
        /// <summary>
        /// Android looks up a static CREATOR field on Parcelable classes; ExportField exposes this
        /// method's result under that name.
        /// </summary>
        [ExportField("CREATOR")]
        public static GenericParcelableCreator<UserSettings> GetCreator()
        {
            return Creator;
        }
        private static readonly GenericParcelableCreator<UserSettings> Creator = new GenericParcelableCreator<UserSettings>(parcel => new UserSettings(parcel));

        [JsonProperty]
        public int ThemeId { get; set; }

        [JsonProperty]
        public int CacheTimespanMinutes { get; set; }

        [JsonProperty]
        public bool HideNoSeederResults { get; set; }

        [JsonProperty]
        public List<Indexer> EnabledIndexers { get; set; } = new List<Indexer>();

        public UserSettings()
        {
            Empty();
        }

        /// <summary>
        /// Must read in exactly the write order: theme, cache minutes, the flag as 1/0, the indexer
        /// count, then the indexers.
        /// </summary>
        private UserSettings(Parcel parcel)
        {
            ThemeId = parcel.ReadInt();
            CacheTimespanMinutes = parcel.ReadInt();
            HideNoSeederResults = parcel.ReadInt() == 1;
            // The count comes first because ReadIntArray fills an existing array, which must
            // already have the length that was written.
            var intArray = new int[parcel.ReadInt()];
            parcel.ReadIntArray(intArray);
            // Each int becomes an Indexer without a range check, so values outside the enum pass
            // through.
            EnabledIndexers = intArray.Cast<Indexer>().ToList();
        }
        
        /// <summary>
        /// 0 means the parcel holds no file descriptors.
        /// </summary>
        public int DescribeContents()
        {
            return 0;
        }

        public void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            dest.WriteInt(ThemeId);
            dest.WriteInt(CacheTimespanMinutes);
            dest.WriteInt(HideNoSeederResults ? 1 : 0);
            dest.WriteInt(EnabledIndexers.Count);
            // Writes each indexer as its int value; the count written just before is what lets the
            // reader size its array.
            dest.WriteIntArray(EnabledIndexers.Cast<int>().ToArray());
        }

        private bool Equals(UserSettings other)
        {
            // Lists are compared by contents, in order.
            return ThemeId == other.ThemeId && CacheTimespanMinutes == other.CacheTimespanMinutes && HideNoSeederResults == other.HideNoSeederResults && (Equals(EnabledIndexers, other.EnabledIndexers) || EnabledIndexers != null && other.EnabledIndexers != null && EnabledIndexers.SequenceEqual(other.EnabledIndexers));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            UserSettings userSettings;
            
            if ((userSettings = obj as UserSettings) != null)
            {
                return Equals(userSettings);
            }

            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Built from the values alone, so equal instances hash alike.
                var hashCode = 0;
                // Multiplying by the prime 397 before each XOR mixes the fields, so the same
                // values in different fields give different hashes.
                hashCode = (hashCode * 397) ^ ThemeId;
                hashCode = (hashCode * 397) ^ CacheTimespanMinutes;
                hashCode = (hashCode * 397) ^ HideNoSeederResults.GetHashCode();
                // Indexers are folded in list order, matching the ordered comparison in Equals; a
                // null list contributes 0.
                hashCode = (hashCode * 397) ^ (EnabledIndexers != null ? EnabledIndexers.Aggregate(0, (hash, indexer) => (hash * 397) ^ (int) indexer) : 0);
                return hashCode;
            }
        }
    }
}
