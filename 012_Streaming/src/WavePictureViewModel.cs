/*
 * Decides when the picture view should repaint. Communication-timed updates always request a
 * repaint; real-time updates do so only while real-time updating is allowed. Requests go out
 * through UpdatedRequested, invoked asynchronously with the delegate's BeginInvoke.
 */
using System;


namespace Streaming
{
	/// <summary>
	/// 波形ビューモデル
	/// </summary>
	public class WavePictureViewModel
	{
		private bool isRealTimeUpdatingForbidden;
		private AsyncCallback updateCallBack;
		private bool nowUpdating;

		/// <summary>
		/// 描画依頼イベント
		/// </summary>
		public event Action UpdatedRequested;
		public event Action UpdateAuthorizationChanged;
		public WavePictureViewModel()
		{
			updateCallBack = new AsyncCallback(UpdateCallBack);
		}


		public System.Drawing.Font Font { get; internal set; }
		public int MouseX { get; private set; }

		public int MouseY { get; private set; }

		public bool IsRealTimeUpdatingForbidden
		{
			get
			{
				return isRealTimeUpdatingForbidden;
			}

			set
			{
				if (isRealTimeUpdatingForbidden != value)
				{
					// The change event fires only on an actual change, so setting the same value
					// twice notifies once.
					isRealTimeUpdatingForbidden = value;
					if (UpdateAuthorizationChanged != null)
					{
						UpdateAuthorizationChanged();
					}
				}
			}
		}

		public void UpdateAllowRealTimeUpdate(bool isAllowed)
		{
			// The flag is stored inverted: allowing real-time updates clears the forbidden flag.
			IsRealTimeUpdatingForbidden = !isAllowed;
		}

		public void UpdateOnArbitatyTiming()
		{
			if (!IsRealTimeUpdatingForbidden)
			{
				RaiseUpdated();
			}

		}

		public void UpdateOnCommunicationTiming()
		{
			RaiseUpdated();
		}
		private void RaiseUpdated()
		{
			//更新依頼前に存在確認が必要。
			if (!nowUpdating)
			{
				nowUpdating = true;
				if (UpdatedRequested != null)
				{
					// Delegate BeginInvoke requires exactly one subscriber; with several
					// subscribers it throws ArgumentException.
					UpdatedRequested.BeginInvoke(updateCallBack, null);
				}
				nowUpdating = false;
			}
		}

		private void UpdateCallBack(IAsyncResult ar)
		{
		
			nowUpdating = false;
		}

	}
}
