/*
 * A serializable list of Appointment whose copy constructor copies each entry, so the copy shares
 * no Appointment objects with its source.
 */
using System;
using System.Collections.Generic;



namespace ZalvoLix.PhoneAccess.Data {
	[Serializable]
	public class Appointments : List<Appointment> {
		public Appointments() : base() {}

		// copy constructor
		public Appointments(Appointments other) : this() {
			foreach (Appointment appointment in other) {
				this.Add(new Appointment(appointment));
			}
		}
	}
}
