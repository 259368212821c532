using System;
using System.Collections.Generic;


namespace ZalvoLix.PhoneAccess.Data
{
	/// <summary>
	/// used for storing and transferring explicit the config for MSN's
	/// </summary>
	[Serializable()]
	public class CallForwardingConfig : List<CallForwardingPerMSN>
	{
		/// <summary>
		/// Constructor initializing all CallForwardings to off
		/// </summary>
		/// <param name="maxMSNs"></param>
		public CallForwardingConfig(int maxMSNs)
		{
			// Each line starts with status OFF and empty targets.
			for (int i = 0; i < maxMSNs; i++)
				Add(new CallForwardingPerMSN());
		}		
		
		/// <summary>
		/// Copy-Constructor
		/// </summary>
		/// <param name="other"></param>
		public CallForwardingConfig(CallForwardingConfig other)
		{
			// Deep copy, so changing the copy leaves the source entries untouched.
			foreach(CallForwardingPerMSN cfd in other)
				this.Add(new CallForwardingPerMSN(cfd));
		}
	}

	/// <summary>
	/// Describes the behaviour of the receiving line in the call forwarding config
	/// The controller distinguishes three general standard reactions to a call.
	/// </summary>
	[Serializable()]
	public class CallForwardingPerMSN
	{
		/// <summary>
		/// Stati of call forwarding
		/// </summary>
		public enum Status
		{
			/// <summary>
			/// Call forwarding out-of-time
			/// </summary>
			ALWAYS = 0,
			/// <summary>
			/// Call forwarding busy
			/// </summary>
			BUSY = 1,
			/// <summary>
			/// Call forwarding no reply
			/// </summary>
			DELAYED = 2,
			/// <summary>
			/// do not forward call
			/// </summary>
			OFF = 3
		}

		/// <summary>
		/// Only one status is active at a time; the target for a status not selected is kept but
		/// not used.
		/// </summary>
		public Status status ;
		public string TargetExtensionForALWAYS;
		public string TargetExtensionForBUSY;
		public string TargetExtensionForDELAYED;

		/// <summary>
		/// Constructor for the MSN config as CLIP-Info. The Complete
		/// Config of the controller is held by an Array of CallForwardingDescriptors.
		/// Each Descriptor contains the config of one MSN
		/// </summary>
		public CallForwardingPerMSN()
			: this(Status.OFF, string.Empty, string.Empty, string.Empty)
		{}

		public CallForwardingPerMSN(Status status, string TargetAlways, string TargetBusy, string TargetDelayed)
		{
			this.status = status;
			TargetExtensionForALWAYS = TargetAlways;
			TargetExtensionForBUSY = TargetBusy;
			TargetExtensionForDELAYED = TargetDelayed;
		}

		public CallForwardingPerMSN(CallForwardingPerMSN other)
			: this(other.status, other.TargetExtensionForALWAYS, other.TargetExtensionForBUSY, other.TargetExtensionForDELAYED)
		{}

		/// <summary>
		/// Overwrites all four fields in place, so holders of this instance see the change.
		/// </summary>
		public void Assign(Status status, string TargetAlways, string TargetBusy, string TargetDelayed)
		{
			this.status = status;
			TargetExtensionForALWAYS = TargetAlways;
			TargetExtensionForBUSY = TargetBusy;
			TargetExtensionForDELAYED = TargetDelayed;
		}
	}	
}
