using System;
using System.Collections.Generic;


namespace ZalvoLix.PhoneAccess.Data
{
	/// <summary>
	/// An Announcements is a collections of AnnouncementsPerMSN instances. 
	/// It holds the state of the announcements for all MSNs (dependent
	/// of the number of MSNs for the connected controller).
	/// </summary>
	[Serializable()]
	public class Announcements : List<AnnouncementsPerMSN>
	{
		/// <summary>
		/// Creates a new list of announcements considering the restrictions
		/// of the connected phone controller.
		/// </summary>
		/// <param name="maxAnnouncements">maximum number of announcements</param>		
		public Announcements(int maxAnnouncements)
		{
			// One entry per line, both statuses NONE, meaning nothing is recorded.
			for (int i = 0; i < maxAnnouncements; i++)
				Add(new AnnouncementsPerMSN(AnnouncementsPerMSN.Status.NONE, AnnouncementsPerMSN.Status.NONE));
		}

		
	}
}
