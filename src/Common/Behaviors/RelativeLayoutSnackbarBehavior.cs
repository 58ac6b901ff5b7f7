/*
 * Moves a CoordinatorLayout child out of the way of bottom-edge insets. When the behavior is
 * attached to a view's layout params, it marks that view to dodge the bottom edge, so the
 * coordinator shifts the view up while a sibling that inserts at the bottom, such as a Snackbar,
 * is showing.
 */
using System.Linq.Expressions;
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Views;

namespace ShrimpleSearch.Common.Behaviors
{
    public class RelativeLayoutSnackbarBehavior : CoordinatorLayout.Behavior
    {
        /// <summary>
        /// Lets the runtime wrap an existing Java instance; the context-and-attributes constructor
        /// is the one that lets a layout XML name this behavior.
        /// </summary>
        public RelativeLayoutSnackbarBehavior(System.IntPtr javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public RelativeLayoutSnackbarBehavior()
        {
            Expression.Empty();
        }

        public RelativeLayoutSnackbarBehavior(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Expression.Empty();
        }
        
        public override void OnAttachedToLayoutParams(CoordinatorLayout.LayoutParams @params)
        {
            base.OnAttachedToLayoutParams(@params);
            // Dodge edges are a flag set, so this assignment replaces any edges already set on the
            // params rather than adding Bottom to them.
            @params.DodgeInsetEdges = (int) GravityFlags.Bottom;
        }
    }
}
