/*
 * Per-MSN ring settings (melody, volume, increasing flag), kept as one CallSignalling per MSN in a
 * list whose copy constructor duplicates each item.
 */
using System;
using System.Collections.Generic;

namespace ZalvoLix.PhoneAccess.Data
{
	[Serializable]
	public class CallSignalling
	{
		public int melody;
		public int volume;
		public bool increasing;
		
		/// <summary>
		/// Defaults are melody 66, volume 4, not increasing.
		/// </summary>
		public CallSignalling() : this(66, 4, false)
		{
		}
		
		public CallSignalling(int melody, int volume, bool increasing)
		{
			this.melody = melody;
			this.volume = volume;
			this.increasing = increasing;
		}
		
		public CallSignalling(CallSignalling other) : this(other.melody, other.volume, other.increasing)
		{
		}
		
		public void Assign(int melody, int volume, bool increasing)
		{
			this.melody = melody;
			this.volume = volume;
			this.increasing = increasing;
		}		
	}
	
	[Serializable]
	public class CallSignallingConfig : List<CallSignalling>
	{
		/// <summary>
		/// A count of zero or less yields an empty list.
		/// </summary>
		public CallSignallingConfig(int numberOfMSNs)
		{
			for(int i = 0; i < numberOfMSNs; ++i)
				Add(new CallSignalling());
		}

		/// <summary>
		/// Each item is rebuilt, so changing the copy leaves other untouched.
		/// </summary>
		public CallSignallingConfig(CallSignallingConfig other)
		{
			foreach(CallSignalling item in other)
				Add(new CallSignalling(item));
		}
		
	}
}
