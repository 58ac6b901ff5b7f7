/*
 * Builds and binds a RecyclerView row for one torrent query result, with a download button and a
 * copy button. CreateInstance inflates the row, looks up its views once and wires each button's
 * Click to a delegate field. Configure fills the text and replaces those delegates, so a reused
 * row calls back for the model it currently shows.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ShrimpleSearch.Common.Extensions;
using Sweater.Core.Models;
using Sweater.Core.Extensions;

namespace ShrimpleSearch.Search.Adapters.ViewHolders
{
	public class QueryResultViewHolder : RecyclerView.ViewHolder
	{
		public static QueryResultViewHolder CreateInstance(ViewGroup parent)
		{
			var itemView = LayoutInflater
								.From(parent.Context)
								.Inflate(Resource.Layout.listitem_query_result, parent, false);

			var viewHolder = new QueryResultViewHolder(itemView)
			{
				_textViewTitle = itemView.FindViewById<TextView>(Resource.Id.tv_title),
				_textViewUploadedOn = itemView.FindViewById<TextView>(Resource.Id.tv_uploaded_on),
				_textViewSize = itemView.FindViewById<TextView>(Resource.Id.tv_size),
				_textViewSeeders = itemView.FindViewById<TextView>(Resource.Id.tv_seeders),
				_textViewLeechers = itemView.FindViewById<TextView>(Resource.Id.tv_leechers),
				_buttonDownload = itemView.FindViewById<Button>(Resource.Id.button_download),
				_buttonCopy = itemView.FindViewById<Button>(Resource.Id.button_copy)
			};

			// The handlers are attached once per holder and read the field at click time, so a
			// click before Configure, or with a null action, does nothing.
			viewHolder._buttonCopy.Click += (sender, args) => 
				viewHolder._onCopyButtonClick?.Invoke();
			
			viewHolder._buttonDownload.Click += (sender, args) =>
				viewHolder._onDownloadButtonClick?.Invoke();

			return viewHolder;
		}

		public QueryResultViewHolder(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		QueryResultViewHolder(View itemView) : base(itemView)
		{
		}

		public void Configure(
			TorrentQueryResult model,
			Action onDownloadButtonClick,
			Action onCopyButtonClick)
		{
			// A null model leaves the title, upload time and size blank, while seeders and
			// leechers fall back to 0.
			_textViewUploadedOn.Text = model?.UploadedOn?.ToHumanizedTimespan();
			_textViewTitle.Text = model?.Name?.AddZeroWidthSpaces();
			_textViewSize.Text = model?.Size.ToHumanReadableByteCount(true);
			// The n0 format adds group separators and no decimals, so 12345 shows as "12,345"
			// under a culture that groups with commas.
			_textViewSeeders.Text = $"{model?.Seeders ?? 0:n0}";
			_textViewLeechers.Text = $"{model?.Leechers ?? 0:n0}";

			// Assigning instead of subscribing keeps one callback per button when the holder is
			// rebound.
			_onDownloadButtonClick = onDownloadButtonClick;
			_onCopyButtonClick = onCopyButtonClick;
		}

		#region IViewHolder Members

		TextView _textViewTitle;
		TextView _textViewUploadedOn;
		TextView _textViewSize;
		TextView _textViewSeeders;
		TextView _textViewLeechers;
		Button _buttonDownload;
		Button _buttonCopy;

		Action _onDownloadButtonClick;
		Action _onCopyButtonClick;

		#endregion
	}
}
