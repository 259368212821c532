/*
 * Defines serializable types for audio recordings: a list of descriptors, and a descriptor holding
 * a slot position, a timestamp and an optional WAV file name. The list's copy constructor fills
 * the new list with a fresh descriptor for each element of the source.
 */
using System;
using System.Collections.Generic;

namespace ZalvoLix.PhoneAccess.Data
{
	/////////////////////////////////////////////////////////////////////////////

	[Serializable]
	public class AudioRecordings : List<AudioRecordingDescriptor>
	{
		public AudioRecordings(int maxRecordings)
		{
		}

		/////////////////////////////////////////////////////////////////////////////

		public AudioRecordings(AudioRecordings other)
		{
			foreach (AudioRecordingDescriptor rec in other)
			{
				// Each element goes through the descriptor copy constructor, so changing a copied
				// descriptor's fields leaves the source list unchanged.
				this.Add(new AudioRecordingDescriptor(rec));
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////////

	[Serializable]
	public class AudioRecordingDescriptor
	{
		public UInt16 positionNumber;
		public DateTime dateTime;
		public string wavFileName;

		/// <summary>
		/// Each call returns a new DateTime for 1 January 2000 at midnight.
		/// </summary>
		public static DateTime DummyDate
		{
			get
			{
				return new DateTime(2000, 1, 1, 0, 0, 0);
			}
		}

		/////////////////////////////////////////////////////////////////////////////

		public AudioRecordingDescriptor(UInt16 positionNumber, DateTime dateTime)
			: this(positionNumber, dateTime, null)
		{
		}

		/////////////////////////////////////////////////////////////////////////////

		public AudioRecordingDescriptor(UInt16 positionNumber, DateTime dateTime,
			string wavFileName)
		{
			// wavFileName may be null; the two-argument constructor passes null here.
			this.positionNumber = positionNumber;
			this.dateTime = dateTime;
			this.wavFileName = wavFileName;
		}

		/////////////////////////////////////////////////////////////////////////////

		public AudioRecordingDescriptor(AudioRecordingDescriptor other)
			: this(other.positionNumber, other.dateTime, other.wavFileName)
		{
		}
	}
}
