using System;


namespace ZalvoLix.PhoneAccess.Data
{
	/// <summary>
	/// An AnnouncementDescriptor contains information about the state of
	/// the announcements of one MSN on a NORRODEX controller.
	/// 
	/// Each MSN has a announcement and an end message.
	/// </summary>
	[Serializable()]
	public class AnnouncementsPerMSN
	{
		/// <summary>
		/// Status of announcements for an MSN
		/// </summary>
		public enum Status
		{
			/// <summary>
			/// not initialised
			/// </summary>
			INVALID,
			/// <summary>
			/// no announcements present
			/// </summary>
			NONE,
			/// <summary>
			/// announcements have been recorded via phone
			/// </summary>
			PHONE,
			/// <summary>
			/// announcements has been recorded by file
			/// </summary>
			FILE,
			/// <summary>
			/// announcement has been marked for deletion
			/// </summary>
			DELETE,
		}

		/// <summary>
		/// Fixed at construction with no setter, so the state the device reported can be compared
		/// with the editable status.
		/// </summary>
		private Status originalAnnouncementStatus;
		private Status originalEndMessageStatus;

		/// <summary>
		/// Gets/Sets status of announcement for this MSN
		/// </summary>
		public Status AnnouncementStatus
		{
			get;
			set;
		}

		/// <summary>
		/// Original status of announcement for this MSN
		/// </summary>
		public Status OriginalAnnouncementStatus
		{
			get
			{
				return this.originalAnnouncementStatus;
			}
		}

		/// <summary>
		/// Gets/Sets status of end message for this MSN
		/// </summary>
		public Status EndMessageStatus
		{
			get;
			set;
		}

		/// <summary>
		/// Original status of end message for this MSN
		/// </summary>
		public Status OriginalEndMessageStatus
		{
			get
			{
				return this.originalEndMessageStatus;
			}
		}

		/// <summary>
		/// Gets/Sets filepath for the announcement wave file if it is an announcement recorded by file
		/// </summary>
		public string AnnouncementFilePath
		{
			get;
			set;
		}

		/// <summary>
		/// Gets/Sets filepath for the end message wave file if it is an end message recorded by file
		/// </summary>
		public string EndMessageFilePath
		{
			get;
			set;
		}

		/// <summary>
		/// Constructor setting status to values given in the parameters
		/// As statuses are made "recordable" only the original statuses
		/// are the key for further operations.
		/// </summary>
		/// <param name="announcementStatus">Status of announcment for this MSN</param>
		/// <param name="endMessageStatus">Status of end message for this MSN</param>
		public AnnouncementsPerMSN(Status announcementStatus, Status endMessageStatus)
		{
			// Current and original status start equal; only the current ones change later.
			AnnouncementStatus = announcementStatus;
			originalAnnouncementStatus = announcementStatus;
			EndMessageStatus = endMessageStatus;
			originalEndMessageStatus = endMessageStatus;
		}
	}
}
