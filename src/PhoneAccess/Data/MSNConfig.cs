/*
 * Holds each MSN's number and charge counter, plus global charge settings, in a list whose copy
 * constructor duplicates each item.
 */
using System;
using System.Collections.Generic;

namespace ZalvoLix.PhoneAccess.Data
{
	[Serializable]
	public class MSNConfig : List<MSN>
	{
		public uint globalChargeCount;
		public double chargeIncrement = 0.06;
		public DateTime globalResetDate = DateTime.MinValue;
		
		public MSNConfig(int numberOfMSNs)
		{
			for(int i = 0; i < numberOfMSNs; ++i)
				Add(new MSN());
		}
		
		/// <summary>
		/// Copies the three global fields, then builds a new MSN for each item, so editing the copy
		/// leaves other untouched.
		/// </summary>
		public MSNConfig(MSNConfig other)
		{
			chargeIncrement = other.chargeIncrement;
			globalChargeCount = other.globalChargeCount;
			globalResetDate = other.globalResetDate;
			
			foreach(MSN item in other)
				Add(new MSN(item));
		}
	}
	
	[Serializable]
	public class MSN
	{
		public string number;
		public uint chargeCount;
		public DateTime lastReset;
		
		/// <summary>
		/// A new MSN has an empty number and zero charges; lastReset is the local time when the MSN
		/// was constructed.
		/// </summary>
		public MSN() : this("", 0, DateTime.Now)
		{
		}
		
		public MSN(string number, uint chargeCount, DateTime lastReset)
		{
			this.number   = number;
			this.chargeCount = chargeCount;
			this.lastReset = lastReset;
		}
		
		public MSN(MSN other) : this(other.number, other.chargeCount, other.lastReset)
		{
		}
		
		public void Assign(string number, uint chargeCount, DateTime lastReset)
		{
			this.number = number;
			this.chargeCount = chargeCount;
			this.lastReset = lastReset;
		}
	}
}
