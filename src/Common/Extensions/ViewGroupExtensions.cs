/*
 * Sets one visibility on each direct child of a ViewGroup, leaving nested descendants as they are.
 */
using Android.Views;

namespace ShrimpleSearch.Common.Extensions
{
    public static class ViewGroupExtensions
    {
        public static void SetVisibilityOfAllChildren(this ViewGroup viewGroup, ViewStates viewState)
        {
            for (var i = 0; i < viewGroup.ChildCount; i++)
            {
                viewGroup.GetChildAt(i).Visibility = viewState;
            }
        }
    }
}
