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
        /// Deep copy: each entry is copied, so the lists share no entry objects.
        /// </summary>
        public MessageForwardingConfig(MessageForwardingConfig other)
        {
            foreach (MessageForwardingPerMSN perMSN in other)
            {
                Add(new MessageForwardingPerMSN(perMSN));
            }
        }


    }
}
