/*
 * Adapts a delegate into Android's IParcelableCreator, so a parcelable type can rebuild itself
 * from a Parcel with a lambda.
 */
using System;
using Android.OS;

namespace ShrimpleSearch.Common.Parcelables
{
    public sealed class GenericParcelableCreator<T> : Java.Lang.Object, IParcelableCreator
        where T : Java.Lang.Object, new()
    {
        private readonly Func<Parcel, T> _createFunc;

        public GenericParcelableCreator(Func<Parcel, T> createFromParcelFunc)
        {
            _createFunc = createFromParcelFunc;
        }

        public Java.Lang.Object CreateFromParcel(Parcel parcel)
        {
            return _createFunc(parcel);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            // Returns an array of nulls of the requested size, typed as Java.Lang.Object rather
            // than T.
            return new Java.Lang.Object[size];
        }
    }
}
