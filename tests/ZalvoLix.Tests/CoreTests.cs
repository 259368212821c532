using System.IO;
using Xunit;
using ZalvoLix.Config;

namespace ZalvoLix.Tests
{
    public class CoreTests
    {
        [Fact]
        public void EmptyProgramConfigValueFallsBackToDefault()
        {
            Assert.Equal("fallback", ProgramConfig.Get("DebugMode", "fallback"));
            Assert.Equal("ZalvoLix", ProgramConfig.Get("ProgramName", "fallback"));
        }
    }

    [Collection("phone")]
    public class StartTests
    {
        [Fact]
        public void StartWithAPhoneReadsItsIdentityAndPhoneBook()
        {
            Assert.Equal("Simulator", ZalvoLix.PhoneAccess.PhoneFinder.Phone.Vendor);
            GUI.AppWnd.ReadPhoneData(null);
            Assert.Equal("Anna", Common.PhoneBook.GetNameFromNumber("4711"));
        }
    }
}
