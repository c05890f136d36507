using System;

/// <summary>
/// The match chat.
/// </summary>
public static class CChat
{
	public static string messages = string.Empty;

	public static void ReceiveServerMessage(string text)
	{
		messages += text + Environment.NewLine;
	}
}
