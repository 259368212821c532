/*
 * Holds one appointment: a date and time, a repeat mode and a text. A copy constructor and Assign
 * set all three values at once.
 */
using System;

namespace ZalvoLix.PhoneAccess.Data {
	[Serializable]
	public class Appointment {

		// constructors
		public Appointment() {}
		public Appointment(DateTime dateTime, Repeat repeat, string information)  {
            this.Assign(dateTime, repeat, information);
        }
		// copy constructor
		public Appointment(Appointment other) : this(other.dateTime, other.repeat, other.information) {}

        // enum ===========================================================
		public enum Repeat {
			/// <summary>
			/// The enum values are fixed explicitly, so reordering or adding members leaves these
			/// numbers unchanged.
			/// </summary>
			ONCE = 6,
			DAILY = 2
		}


        // functions ======================================================
        public void Assign(DateTime dateTime, Repeat repeat, string information)
        {
            this.dateTime = dateTime;
            this.repeat = repeat;
            this.information = information;
        }


		// data ===========================================================
		public DateTime dateTime = DateTime.Now;
		public Repeat repeat = Repeat.ONCE;
		public string information = string.Empty;
	}
}
