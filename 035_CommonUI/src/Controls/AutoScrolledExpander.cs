/*
 * Scrolls an expander into view inside its nearest InertedScrollViewer ancestor, keeping a
 * 40-pixel margin. The viewer is found through UIHelper.FindParent on first use and cached.
 * AutoBringIntoView measures how far the control's bounds, plus the margin below, fall outside the
 * viewport, and scrolls by that amount. It also forwards the viewer's AutoScrollFinished to this
 * control's AutoScrollFinished action.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common.MVVM.Helper;
using Common.UI.Controls.ScrollViewers;

namespace Common.UI.Controls
{
	public class AutoScrolledExpander : Expander
	{
		private const int AutoScrollFadedOffset = 40;
		private InertedScrollViewer _inertedScrollViewer;

		public Action AutoScrollFinished { get; set; }

		public void AutoBringIntoView()
		{
			// A failed lookup leaves the field null, so the search is repeated on the next call.
			if ( _inertedScrollViewer == null )
			{
				_inertedScrollViewer = UIHelper.FindParent<InertedScrollViewer>( this );
			}

			try
			{
				if ( _inertedScrollViewer?.IsAncestorOf( this ) == true )
				{
					// Bounds are measured in the viewer's coordinates with 40 extra pixels below
					// the control, so its bottom edge ends with room beneath it.
					var transform = TransformToAncestor( _inertedScrollViewer );
					var position = transform.TransformBounds( new Rect( new Point( 0, 0 ),
						new Size( RenderSize.Width, RenderSize.Height + AutoScrollFadedOffset ) ) );
					var itemRect = new Rect( new Point( 0, 0 ),
						_inertedScrollViewer.RenderSize );

					if ( !itemRect.Contains( position ) )
					{
						double toOffset;

						// Example: a VerticalOffset of 200 and a Top of -30 give 130, which leaves
						// the control's top 40 pixels below the viewport top.
						if ( position.Top < 0 )
						{
							toOffset = _inertedScrollViewer.VerticalOffset +
									   position.Top - AutoScrollFadedOffset;
						}
						else
						{
							// Scroll by the overflow below, but never so far that the top ends
							// closer than 40 pixels to the viewport top: with a viewport height of
							// 300, Top 100 and Bottom 420, the offset of 120 is reduced to 60.
							double offset = position.Bottom - itemRect.Bottom;
							if ( position.Top - offset < AutoScrollFadedOffset )
							{
								offset = position.Top - AutoScrollFadedOffset;
							} 

							toOffset = _inertedScrollViewer.VerticalOffset + offset;
						}
				
						// The handler is removed before it is added, so it is subscribed
						// only once.
						_inertedScrollViewer.AutoScrollFinished -= OnAutoScrollFinished;
						_inertedScrollViewer.AutoScrollFinished += OnAutoScrollFinished;
						_inertedScrollViewer.ScrollToVerticalOffset( toOffset );
					}
				}
			}
			catch
			{
				//ignored
			}
		}

		/// <summary>
		/// Always scrolls so the control's top sits 40 pixels below the viewport top, without
		/// checking visibility or hooking AutoScrollFinished.
		/// </summary>
		public void AutoBringHeaderIntoView()
		{
			if ( _inertedScrollViewer == null )
			{
				_inertedScrollViewer = UIHelper.FindParent<InertedScrollViewer>( this );
			}

			if ( _inertedScrollViewer != null )
			{
				try
				{
					var transform = TransformToAncestor( _inertedScrollViewer );
					var position = transform.TransformBounds( new Rect( new Point( 0, 0 ),
						new Size( RenderSize.Width, RenderSize.Height + AutoScrollFadedOffset ) ) );
					var scrolledOffset = _inertedScrollViewer.VerticalOffset + position.Top - AutoScrollFadedOffset;
					_inertedScrollViewer.ScrollToVerticalOffset( scrolledOffset );
				}
				catch
				{
					//ignored
				}
			}
		}

		private void OnAutoScrollFinished()
		{
			AutoScrollFinished?.Invoke();
		}
	}
}
