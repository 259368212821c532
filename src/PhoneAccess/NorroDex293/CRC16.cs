/*
 * Computes a CRC-16 over a byte array with the reflected polynomial 0xA001, a zero start value and
 * no final XOR; an empty array gives 0.
 */
using System;

namespace ZalvoLix.PhoneAccess.NorroDex293
{
    class CRC16
    {
        public static UInt16 CalculateChecksum(byte[] data)
        {
            UInt16 crc = 0x0000;

            foreach (byte d in data)
            {
                crc ^= (ushort)d;
                for (int i = 8; i != 0; i--)
                {
                    // Shifts one bit right and applies the polynomial when the bit shifted out was
                    // 1.
                    crc = (ushort)((crc >> 1) ^ ((crc & 0x0001) == 0x0001 ? 0xA001 : 0x0000));
                }
            }

            return crc;
        }

        public static bool VerifyChecksum(byte[] data, UInt16 supposedChecksum)
        {
            return CalculateChecksum(data) == supposedChecksum;
        }
    }
}
