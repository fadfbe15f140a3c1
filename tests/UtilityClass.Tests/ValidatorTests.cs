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
            Assert.False(validator.ValidateString(Validator.ValidatorType.IP, "300.1.1.1"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.IP, "10.1"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.IP, "::ffff:192.0.2.10"));
            Assert.True(validator.ValidateString(Validator.ValidatorType.Port, "8080"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.Port, "0"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.Port, "65536"));
            Assert.False(validator.ValidateString(Validator.ValidatorType.Port, "http"));
        }
    }
}
