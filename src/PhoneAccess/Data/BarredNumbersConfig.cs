/*
 * Holds barred-number settings: three blocking flags, allowed and disallowed number lists and a
 * PIN. The sized constructor fills both lists with that many empty strings; the copy constructor
 * builds new lists holding the same strings, so changing one config's lists leaves the other's
 * untouched.
 */
using System;
using System.Collections.Generic;

namespace ZalvoLix.PhoneAccess.Data
{
    [Serializable]
    public class BarredNumbersConfig
    {
        public bool blockDialing;
        public bool blockKeypad;
        public bool blockMenuAndRegister;
        public List<string> allowedNumbers = new List<string>();
        public List<string> disallowedNumbers = new List<string>();
        public string pin = "000";


        public BarredNumbersConfig(int maxBarredNumbers)
        {
            for (int i = 0; i < maxBarredNumbers; ++i)
            {
                allowedNumbers.Add(string.Empty);
                disallowedNumbers.Add(string.Empty);
            }
        }


        public BarredNumbersConfig(BarredNumbersConfig other)
        {
            blockDialing = other.blockDialing;
            blockKeypad = other.blockKeypad;
            blockMenuAndRegister = other.blockMenuAndRegister;
            pin = other.pin;
            // The field initializers already made both lists empty, so the copy gets exactly the
            // other's lengths.
            foreach (string allowed in other.allowedNumbers)
            {
                allowedNumbers.Add(allowed);
            }
            foreach (string disallowed in other.disallowedNumbers)
            {
                disallowedNumbers.Add(disallowed);
            }
        }
    }
}
