using System;
using UnityEngine;

/// <summary>
/// The start: plays the game's scenes and reads commands from standard input, one a line, until
/// its end or Application.Quit.
/// </summary>
public static class Program
{
	/// <summary>
	/// Starts the game-service stand-in and points http_proxy at it, registers the scenes and
	/// loads the splash.
	/// </summary>
	public static void Start()
	{
		Environment.SetEnvironmentVariable("http_proxy", GameService.Start());
		Scenes.RegisterAll();
		Player.LoadScene("SplashScreen");
	}

	public static void Main()
	{
		Start();
		Console.WriteLine(Commands.Usage);
		string l_line;
		while (!Player.QuitRequested && (l_line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + l_line);
			string l_clipboard = Player.Clipboard;
			string l_output = Commands.Run(l_line);
			if (Player.Clipboard != l_clipboard)
				l_output += "\nclipboard: " + Player.Clipboard;
			if (l_output.Length > 0)
				Console.WriteLine(l_output);
		}
	}
}
