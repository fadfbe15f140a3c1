using System.Net;
using System.Net.Sockets;

namespace UtilityClass
{
    /// <summary>
    /// Checks the proxy values typed in the settings window.
    /// </summary>
    public class Validator
    {
        public enum ValidatorType
        {
            IP,
            Port
        }

        /// <summary>
        /// IP: a dotted IPv4 address of four parts. Port: a whole number from MIN_PORT_NUMBER to
        /// MAX_PORT_NUMBER.
        /// </summary>
        public bool ValidateString(ValidatorType type, string value)
        {
            if (type == ValidatorType.IP)
            {
                IPAddress address;
                return value != null && value.Split('.').Length == 4 && IPAddress.TryParse(value, out address) && address.AddressFamily == AddressFamily.InterNetwork;
            }
            int port;
            return int.TryParse(value, out port) && port >= ConfigurationHandler.MIN_PORT_NUMBER && port <= ConfigurationHandler.MAX_PORT_NUMBER;
        }
    }
}
