/*
 * Holds an ordered list of scale items under a key name and picks one as the default. The default
 * is the item flagged as default when added, or the first added item if none was flagged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
	public class SignalScale
	{
		//なるべく、直接触らず、Addメソッドで要素注入をする。
		private List<ScaleItem> scales = new List<ScaleItem>();
		private ScaleItem defaultScaleItem;

		public SignalScale(string keyname)
		{
			Keyname = keyname;
		}

		public void AddScaleItem(ScaleItem item)
		{
			if (item.IsDefault)
			{
				Default = item;
			}
			scales.Add(item);
		}

		public ScaleItem Default
		{
			// With no flagged item and an empty list, First throws InvalidOperationException.
			get { return defaultScaleItem ?? scales.First(); }
			private set
			{
				// A second flagged item throws here, before AddScaleItem appends it, so that item
				// never enters the list.
				if (defaultScaleItem != null)
				{
					throw new Exception("初期値が2重で登録されようとしました:"+Keyname);
				}
				defaultScaleItem = value;
			}
		}

		public SignalScale Clone()
		{
			throw new NotImplementedException();
		}

		public string Keyname { get; private set; }

		public IEnumerable<ScaleItem> EnumerateScaleItem()
		{
			return scales;
		}

		internal bool Same(SignalScale value)
		{
			return value != null && scales.SequenceEqual(value.scales);
		}
	}
}
