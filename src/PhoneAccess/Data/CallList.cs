using System;
using System.Collections.Generic;

namespace ZalvoLix.PhoneAccess.Data
{
    /// <summary>
    /// Marked serializable so a call list and its calls can be written with binary serialization.
    /// </summary>
    [Serializable]
    public class CallList : List<Call>
    {
        /// <summary>
        /// Creates an empty call list from scratch.
        /// </summary>
        public CallList()
        {
        }

        /// <summary>
        /// Creates a copy of another call list.
        /// </summary>
        /// <param name="other"></param>
        public CallList(CallList other)
        {
            // Each Call is copied, so the two lists share no items.
            foreach (Call call in other)
            {
                this.Add(new Call(call));
            }
        }
    }

    [Serializable]
    public class Call
    {
        public readonly DateTime dateTime;
        public readonly string callerID;

        public Call(DateTime dateTime, string callerID)
        {
            this.dateTime = dateTime;
            this.callerID = callerID;
        }

        public Call(Call other)
            : this(other.dateTime, other.callerID)
        {
        }
    }
}
