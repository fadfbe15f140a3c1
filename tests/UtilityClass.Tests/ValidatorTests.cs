/*
 * Checks two helpers that need no server or profile: Validator's IP and port rules, and the server
 * name UtilityFunctions derives from a service URL.
 */
using UtilityClass;
using Xunit;

namespace UtilityClass.Tests
{
    // The proxy values the settings window accepts.
    public class ValidatorTests
    {
        [Fact]
        public void AcceptsOnlyDottedIPv4AddressesAndPortsInRange()
        {
            var validator = new Validator();

            Assert.True(validator.ValidateString(Validator.ValidatorType.IP, "192.0.2.10"));
            // An octet above 255, an address of fewer than four parts and an IPv6-mapped form are
            // all rejected.
            Assert.False(validator.ValidateString(Validator.ValidatorType.IP, "300.1.1.1"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.IP, "10.1"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.IP, "::ffff:192.0.2.10"));
            Assert.True(validator.ValidateString(Validator.ValidatorType.Port, "8080"));
            // Ports 0 and 65536 fall outside the accepted range while 8080 is inside it, and text
            // that is not a number is rejected.
            Assert.False(validator.ValidateString(Validator.ValidatorType.Port, "0"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.Port, "65536"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.Port, "http"));
        }
    }

    // The server name the issue and RFI windows show for the service URL.
    public class ServerNameTests
    {
        [Fact]
        public void TheServerNameIsTheHostOrWhatPrecedesTheServiceName()
        {
            Assert.Equal("pm.example.com", UtilityFunctions.ExtractDisplayNameFromWebServiceURL("https://pm.example.com/MSPluginWebService/resources/MSPluginWS/"));
            // When the service path is present, everything between the scheme and that path is the
            // name, so a prefix such as /app stays. A URL without that path yields the host alone.
            Assert.Equal("pm.example.com/app", UtilityFunctions.ExtractDisplayNameFromWebServiceURL("https://pm.example.com/app/MSPluginWebService/resources/MSPluginWS/"));
            Assert.Equal("pm.example.com", UtilityFunctions.ExtractDisplayNameFromWebServiceURL("https://pm.example.com/api/ws/"));
        }
    }
}
