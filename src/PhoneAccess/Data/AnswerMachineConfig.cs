/*
 * Answer-machine settings: the list holds one AnswerMachinePerMSN per MSN, and the list class adds
 * remote-access flags and three code strings that apply to all MSNs. Both classes have copy
 * constructors, so a config can be duplicated without the copy sharing any per-MSN objects.
 */
using System;
using System.Collections.Generic;

namespace ZalvoLix.PhoneAccess.Data
{
	[Serializable]
	public class AnswerMachinePerMSN
	{
		public bool active;
		public bool monitor;
		public int announcement;
		public int recordingLengthMinutes;
		public int signalDelaySeconds;
		
		/// <summary>
		/// Default entry is inactive with monitoring off, announcement 1, 2-minute recordings and a
		/// 6-second signal delay.
		/// </summary>
		public AnswerMachinePerMSN() : this(false, false, 1, 2, 6)
		{
		}
		
		public AnswerMachinePerMSN(bool active, bool monitor, int announcement, int recordingLengthMinutes, int signalDelaySeconds)
		{
			this.active                = active;
			this.monitor               = monitor;
			this.announcement          = announcement;
			this.recordingLengthMinutes = recordingLengthMinutes;
			this.signalDelaySeconds    = signalDelaySeconds;
		}
		
		public AnswerMachinePerMSN(AnswerMachinePerMSN other) : this(other.active, other.monitor, other.announcement, other.recordingLengthMinutes, other.signalDelaySeconds)
		{
		}
			
		public void Assign(bool active, bool monitor, int announcement, int recordingLengthMinutes, int signalDelaySeconds)
		{
			this.active                = active;
			this.monitor               = monitor;
			this.announcement          = announcement;
			this.recordingLengthMinutes = recordingLengthMinutes;
			this.signalDelaySeconds    = signalDelaySeconds;
		}		
	}
	
	[Serializable]
	public class AnswerMachineConfig : List<AnswerMachinePerMSN>
	{
		public bool remoteAccess;
		public bool remoteErase;
		public bool remotePreQuery;
		public string remoteCode = string.Empty;
		public string messageCode = string.Empty;
		public string vipCode = string.Empty;
		
		/// <summary>
		/// Creates numberOfMSNs default entries, and a count of zero or less gives an empty list;
		/// the three codes start empty rather than null.
		/// </summary>
		public AnswerMachineConfig(int numberOfMSNs)
		{
			for(int i = 0; i < numberOfMSNs; ++i)
				Add(new AnswerMachinePerMSN());
		}
		
		/// <summary>
		/// Copies the flags and codes, then adds a new AnswerMachinePerMSN for each item, so edits
		/// to the copy never reach other; a null other throws.
		/// </summary>
		public AnswerMachineConfig(AnswerMachineConfig other)
		{
			remoteCode   = other.remoteCode;
			messageCode  = other.messageCode;
			vipCode      = other.vipCode;
			remoteAccess = other.remoteAccess;
			remoteErase  = other.remoteErase;
			remotePreQuery = other.remotePreQuery;
			foreach(AnswerMachinePerMSN item in other)
				Add(new AnswerMachinePerMSN(item));
		}
	}
}
