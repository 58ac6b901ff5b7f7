/*
 * Carries the search screen's query, theme-change flag and sort choice across an Android Parcel.
 * WriteToParcel writes four values in a fixed order, and the private constructor reads them back
 * in that same order, so both must change together. The exported CREATOR field lets Android
 * rebuild the object through that constructor.
 */
using Android.Support.V7.Widget;
using Android.OS;
using Android.Runtime;
using Android.Views;
using ShrimpleSearch.Common.Parcelables;
using System;
using System.Linq.Expressions;
using Sweater.Core.Constants;

namespace ShrimpleSearch.Search.Parcelables
{
    public class SearchActivityStateParcelable : Java.Lang.Object, IParcelable
    {

        private static readonly GenericParcelableCreator<SearchActivityStateParcelable> Creator = new GenericParcelableCreator<SearchActivityStateParcelable>(
            (parcel) => new SearchActivityStateParcelable(parcel)
        );

        /// <summary>
        /// Android locates a Parcelable's creator through a static field named CREATOR; this export
        /// exposes Creator under that name.
        /// </summary>
        [Java.Interop.ExportField("CREATOR")]
        public static GenericParcelableCreator<SearchActivityStateParcelable> GetCreator()
        {
            return Creator;
        }

        public string Query { get; set; }
        public bool ThemeWasChanged { get; set; }
        public SortField SortField { get; set; }
        public SortOrder SortOrder { get; set; }

        public SearchActivityStateParcelable()
        {
            Expression.Empty();
        }

        SearchActivityStateParcelable(Parcel parcel)
        {
            Query           = parcel.ReadString();
            // Only the value 1 restores true, matching the 1 or 0 that WriteToParcel writes.
            ThemeWasChanged = parcel.ReadInt() == 1;
            // Both enums are written as ints and come back through a byte cast before converting
            // to the enum type.
            SortField       = (SortField)(byte)parcel.ReadInt();
            SortOrder       = (SortOrder)(byte)parcel.ReadInt();
        }

        public int DescribeContents()
        {
            return 0;
        }

        public void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            dest.WriteString(Query);
            dest.WriteInt(ThemeWasChanged ? 1 : 0);
            dest.WriteInt((int) SortField);
            dest.WriteInt((int) SortOrder);
        }
    }
}
