using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Adds "Email Log" to the debug console: it opens a mail to a fixed address with the console's
/// log as body, oldest line first, or newest first when Inverted.
/// </summary>
public class JBCEmail
{
	public bool Inverted;

	private readonly string to;
	private readonly string subject;

	private JBCEmail(string to, string subject)
	{
		this.to = to;
		this.subject = subject;
	}

	public static JBCEmail RegisterToConsole(string to, string subject)
	{
		JBCEmail email = new JBCEmail(to, subject);
		JBConsole.AddMenu("Email Log", email.Send);
		return email;
	}

	private void Send()
	{
		var lines = JBLogger.instance.GetLogs().Select(l => l.GetTime().ToString("HH:mm:ss") + " " + l.GetLevel() + " " + l.GetChannel() + " " + l.GetMessage());
		if (Inverted)
		{
			lines = lines.Reverse();
		}
		Application.OpenURL("mailto:" + to + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(string.Join("\n", lines)));
	}
}
