/*
 * Phone book model: each entry holds a name, number, charge-counting flag, charge amount and call
 * filter. Outside code reads these only through getters and changes them only through Assign.
 * PhoneBook is a list of entries whose copy constructor duplicates each entry, and it offers
 * first-match lookups from name to number and back.
 */
using System;
using System.Collections.Generic;

namespace ZalvoLix.PhoneAccess.Data
{
	[Serializable]
	public class PhoneBookEntry
	{
	    public enum CallFilter
	    {
	        OFF,
	        CALL,
	        VIP,
	        DEFLECT
	    }
		private string name;
		private string number;
		private bool chargeCountActive;
		private ushort chargeAmount;
		private CallFilter filter;
		
		/// <summary>
		/// A default entry has an empty name and number, charging off and filter OFF.
		/// </summary>
		public PhoneBookEntry()
		    : this (string.Empty, string.Empty, false, 0, CallFilter.OFF)
		{
		}
		
		public PhoneBookEntry(string name, string number, bool chargeCountActive, ushort chargeAmount, CallFilter filter)
		{
			this.name = name;
			this.number = number;
			this.chargeCountActive = chargeCountActive;
			this.chargeAmount = chargeAmount;
			this.filter = filter;
		}
		
		public PhoneBookEntry(PhoneBookEntry other)
		    : this(other.name, other.number, other.chargeCountActive, other.chargeAmount, other.filter)
		    {}

		public void Assign(string name, string number, bool chargeCountActive, ushort chargeAmount, CallFilter filter)
		{
			this.name = name;
			this.number = number;
			this.chargeCountActive = chargeCountActive;
			this.chargeAmount = chargeAmount;
			this.filter = filter;
		}
		
		/// <summary>
		/// Copies every field from other, so other must not be null.
		/// </summary>
		public void Assign(PhoneBookEntry other)
		{
		    Assign(other.name, other.number, other.chargeCountActive, other.chargeAmount, other.filter);
		}
		
		public string Name
		{
			get {return name;}
		}
		
		public string Number
		{
			get {return number;}
		}
		
		public bool ChargeCountActive
		{
			get {return chargeCountActive;}
		}
		
		public ushort ChargeAmount
		{
			get {return chargeAmount;}
		}

		public CallFilter Filter
		{
			get {return filter;}
		}
		
		
	}

	[Serializable]
	public class PhoneBook : List<PhoneBookEntry>
	{
		public PhoneBook()
		{
		}
		
		/// <summary>
		/// Each entry is rebuilt through the entry copy constructor, so the two books share no
		/// entry objects.
		/// </summary>
		public PhoneBook(PhoneBook other)
		{
			foreach(PhoneBookEntry entry in other)
				Add(new PhoneBookEntry(entry));
		}
		
		/// <summary>
		/// Returns the number of the first entry whose Name matches exactly (case-sensitive), or an
		/// empty string when none does; for example, two entries named "Ann" yield the earlier
		/// one's number.
		/// </summary>
		public string GetNumberForName(string name)
		{
            PhoneBookEntry entry = Find(ent => ent.Name == name);
            if (entry == null)
                return string.Empty;
            else
                return entry.Number;
		}
		
		/// <summary>
		/// Reverse lookup with the same first-match rule; an empty result cannot be told apart from
		/// a matching entry whose name is empty.
		/// </summary>
		public string GetNameFromNumber(string number)
		{
            PhoneBookEntry entry = Find(ent => ent.Number == number);
            if (entry == null)
                return string.Empty;
            else
                return entry.Name;
		}
	}
}
