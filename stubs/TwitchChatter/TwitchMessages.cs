// Stand-in for the Twitch Chatter plug-in: the messages that TwitchChatClient hands to its listeners.
namespace TwitchChatter
{
	// A message that someone wrote in a joined channel.
	public class TwitchChatMessage
	{
		public string userName;
		public string chatMessagePlainText;
	}

	// A notice about the connection: it failed or dropped, or the server refused the credentials.
	public class TwitchServerMessage
	{
		public enum TwitchServerMessageType
		{
			ConnectionError,
			InvalidOAuthTokenError,
			ImproperlyFormattedCredentialsError
		}

		public TwitchServerMessageType type;
		public string rawText;
	}
}
