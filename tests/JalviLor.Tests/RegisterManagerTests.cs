using JalviLor.Manager;
using Microsoft.Win32;
using Xunit;

namespace JalviLor.Tests
{
    public class RegisterManagerTests
    {
        [Fact]
        public void UpdatedRegisterPassesTheCheckAndQuotesTheExePath()
        {
            Assert.Equal(RegisterManager.RegisterStatus.Ok, RegisterManager.UpdateRegister());
            Assert.Equal(RegisterManager.RegisterStatus.Ok, RegisterManager.CheckRegister());

            // Unquoted, an install path with a space splits into several arguments and the link is lost.
            string command = (string)Registry.CurrentUser.OpenSubKey(@"Software\Classes\Jallevex\shell\open\command").GetValue("");
            Assert.StartsWith("\"" + RegisterManager.GetExePath() + "\" ", command);
        }
    }
}
