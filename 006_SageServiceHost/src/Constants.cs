/*
 * Holds fixed strings: the registry path of the lanmanserver parameters, and the message id,
 * parameter name and Hello or Goodbye values that make up a handshake message.
 */
namespace Sage.ServiceHost
{
    internal sealed class Constants
    {
        public const string lanmanserverServicesSubKey = @"SYSTEM\CurrentControlSet\Services\lanmanserver\parameters";

        public const string HandshakeMessageId = "__ServiceHost.MessageId.HANDSHAKE";
        public const string HandshakeTypeParamName = "__ServiceHost.ParamName.HandshakeType";

        public const string HelloHandshakeTypeParamValue = "__ServiceHost.ParamValue.HandshakeType.Hello";
        public const string GoodbyeHandshakeTypeParamValue = "__ServiceHost.ParamValue.HandshakeType.Goodbye";

        private Constants()
        {
        }
    }
}
