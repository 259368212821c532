using System;

namespace ZalvoLix.PhoneAccess
{
    /// <summary>
    /// Tracks up to three calls of the phone, one slot per index 0 to 2 in each parallel array
    /// below. A slot's values belong together across all arrays.
    /// </summary>
    public class PhoneConnectionState
    {
        /// <summary>
        /// Near phone states are those that the phone device reports via Caller Status Info
        /// messages every time they change.
        /// Far states, such as Ringing, Busy, and Speaking, are obtained by listening to the
        /// Progress Indicator information elements in these CA Status Info messages, so
        /// that ZalvoLix can display the appropriate phone state by decoding information
        /// presented by remote ISDN equipment.
        /// </summary>
        public enum NearState
        {
            INVALID = 0,
            DIALING,
            RINGING,
            ACTIVE,
            ON_HOLD,
            TERMINATING,
            TERMINATED
        };

        /// <summary>
        /// Indicates who initiated the call.
        /// </summary>
        public enum Direction
        {
            INVALID = 0,
            OUTGOING,
            INCOMING
        };

        /// <summary>
        /// All arrays must stay at length 3; every loop in this class assumes that size.
        /// </summary>
        public NearState[] nearState = new NearState[3];
        public Direction[] direction = new Direction[3];
        public string[] peerNumber = new string[3];
        public string[] peerName = new string[3];
        /// <summary>
        /// Charges are not set in the constructor and start at 0.
        /// </summary>
        public float[] charges = new float[3];

        public string incomingCallerNum = String.Empty;
        public string incomingCallerName = String.Empty;
    
        public PhoneConnectionState()
        {
            for (int cx = 0; cx < 3; cx++)
            {
                // Slots start as TERMINATED rather than INVALID, so a fresh state reports IsIdle()
                // as true.
                nearState[cx] = NearState.TERMINATED;
                direction[cx] = Direction.INVALID;
                peerNumber[cx] = String.Empty;
                peerName[cx] = String.Empty;
            }
        }

        public bool HasActiveConnection()
        {
            for (int cx = 0; cx < 3; cx++)
            {
                if (nearState[cx] == NearState.ACTIVE)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasDialingConnection()
        {
            for (int cx = 0; cx < 3; cx++)
            {
                if (nearState[cx] == NearState.DIALING)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Idle only when every slot is TERMINATED; a slot left INVALID counts as busy.
        /// </summary>
        public bool IsIdle()
        {
            for (int cx = 0; cx < 3; cx++)
            {
                if (nearState[cx] != NearState.TERMINATED)
                {
                    return false;
                }
            }
            return true;
        }

        public override string ToString()
        {
            string[] connectionName = new string[3];
            for (int cx = 0; cx < 3; cx++)
            {
                // The state is always appended, so an empty slot still yields text such as "
                // (TERMINATED)". A full result looks like "0301234 (ACTIVE) -  (TERMINATED) -
                // (TERMINATED)".
                connectionName[cx] = String.Format("{0} ({1})", peerNumber[cx], nearState[cx]);
            }

            string str = String.Empty;
            if (connectionName[0].Length > 0)
            {
                str += connectionName[0];
            }
            if (connectionName[1].Length > 0)
            {
                str += " - " + connectionName[1];
            }
            if (connectionName[2].Length > 0)
            {
                str += " - " + connectionName[2];
            }

            return str;
        }
    }
}
