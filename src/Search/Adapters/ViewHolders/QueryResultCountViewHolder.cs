/*
 * Builds a RecyclerView row that shows a count followed by a label string. CreateInstance inflates
 * the row and stores the label in a static field shared by every instance, so Configure relies on
 * CreateInstance having run at least once.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace ShrimpleSearch.Search.Adapters.ViewHolders
{
	public class QueryResultCountViewHolder : RecyclerView.ViewHolder
	{
		public static QueryResultCountViewHolder CreateInstance(ViewGroup parent)
		{
			var itemView = LayoutInflater
								.From(parent.Context)
								.Inflate(Resource.Layout.listitem_query_result_count, parent, false);

			// Overwritten on each creation, so all holders use the most recently read value.
			_stringSearchResults = parent.Context.Resources.GetString(Resource.String.search_results);

			var viewHolder = new QueryResultCountViewHolder(itemView)
			{
				_textViewCount = itemView.FindViewById<TextView>(Resource.Id.tv_result_count)
			};

			return viewHolder;
		}

		public QueryResultCountViewHolder(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		QueryResultCountViewHolder(View itemView) : base(itemView)
		{
		}

		public void Configure(int count)
		{
			// A count of 12 gives "12 " followed by the label.
			_textViewCount.Text = $"{count} {_stringSearchResults}";
		}

		#region IViewHolder Members

		TextView _textViewCount;

		#endregion

		#region Static Members

		static string _stringSearchResults;

		#endregion
	}
}
