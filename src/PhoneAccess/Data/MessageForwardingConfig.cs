using System;
using System.Collections.Generic;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.PhoneAccess.Data
{
    [Serializable]
    public class MessageForwardingConfig : List<MessageForwardingPerMSN>
    {
        /// <summary>
        /// Each entry starts with the default values: forwarding off, empty target and group call
        /// 1.
        /// </summary>
        public MessageForwardingConfig(int numberOfMSNs)
        {
            for (int i = 0; i < numberOfMSNs; ++i)
            {
                Add(new MessageForwardingPerMSN());
            }
        }

        /// <summary>
        /// Copies only references, so both lists share the same entry objects.
        /// </summary>
        public MessageForwardingConfig(MessageForwardingConfig other)
        {
            foreach (MessageForwardingPerMSN perMSN in other)
            {
                Add(perMSN);
            }
        }


    }
}
