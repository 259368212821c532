/*
 * Holds one MSN's forwarding entry: whether it is active, the target extension and a group call
 * number. Copying and Assign set all three fields at once.
 */
using System;

namespace ZalvoLix.PhoneAccess.Data
{
    [Serializable]
    public class MessageForwardingPerMSN
    {
        public bool active;
        public string targetExtension;
        public int groupCall;


        /// <summary>
        /// A default entry is inactive with an empty target and group call 1.
        /// </summary>
        public MessageForwardingPerMSN() : this(false, string.Empty, 1) {}


        public MessageForwardingPerMSN(MessageForwardingPerMSN other) : this(other.active, other.targetExtension, other.groupCall) {}


        public MessageForwardingPerMSN(bool active, string targetExtension, int groupCall)
        {
            this.active = active;
            this.targetExtension = targetExtension;
            this.groupCall = groupCall;
        }


        public void Assign(bool active, string targetExtension, int groupCall)
        {
            this.active = active;
            this.targetExtension = targetExtension;
            this.groupCall = groupCall;
        }
    }
}
