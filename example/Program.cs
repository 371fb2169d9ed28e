using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays a book on the console. Each line of input is a player's action: a number taps that link
/// of the open section, "b N" clicks popup button N, "t TEXT" types into the popup's input.
/// After each line it prints what the screen shows.
/// </summary>
public static class Program
	{
	public static void Main(string[] args)
		{
		ReadingScene scene = new ReadingScene (args.Length > 0 ? args[0] : "ExampleBook");
		UnityHost.step (60);
		Console.WriteLine (screen (scene));
		string line;
		while ((line = Console.ReadLine ()) != null)
			{
			line = line.Trim ();
			if (line.StartsWith ("b "))
				{
				// only a shown button of a shown popup can be pressed
				if (int.TryParse (line.Substring (2), out int button) && button >= 0 && button < scene.popup.buttonCount && scene.popup.gameObject.activeSelf)
					scene.popup.buttons[button].SendMessage ("OnClick");
				}
			else if (line.StartsWith ("t "))
				scene.popup.input.text = line.Substring (2);
			else if (int.TryParse (line, out int number) && number > 0 && number <= links (scene).Length)
				scene.layout.linkTapped (links (scene)[number - 1]);
			// long enough for the dice to settle and the popups that follow them to show
			UnityHost.step (60);
			Console.WriteLine ("> " + line);
			Console.WriteLine (screen (scene));
			}
		}

	public static BBStoryLink[] links(ReadingScene scene)
		{
		return scene.game.section.tokenList.OfType<BBStoryLink> ().ToArray ();
		}

	/// <summary>
	/// The open section's words with its links numbered, then the popup while it is shown.
	/// </summary>
	public static string screen(ReadingScene scene)
		{
		StringBuilder text = new StringBuilder ("== section " + scene.game.section.displayID + " ==\n");
		int linkNumber = 0;
		foreach (object token in scene.game.section.tokenList)
			{
			if (token is string)
				text.Append (token + " ");
			else if (token is BBStoryLink link)
				text.Append ("[" + ++linkNumber + ": " + link.text + "] ");
			else if (token is Hashtable record && record["type"] is "parabreak" or "clearline" or "pagebreak")
				text.Append ("\n");
			}
		if (scene.popup.gameObject.activeSelf)
			{
			text.Append ("\n-- popup --\n" + scene.popup.contentsLabel.text + "\n");
			for (int i = 0; i < scene.popup.buttonCount; i++)
				text.Append ("(b " + i + ") " + scene.popup.buttonLabels[i].text + "  ");
			if (scene.popup.input.gameObject.activeSelf)
				text.Append ("\n(t) " + scene.popup.input.defaultText + ": " + scene.popup.input.text);
			}
		return text.ToString ();
		}
	}
