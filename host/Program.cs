// The start: does Unity's part and no more. It registers the prefabs and the scenes, loads the first scene
// ("menu", or the scene named on the command line) and runs the frame loop, reading console commands
// (screen, click, key, type, wait, quit) on standard input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		Engine.Start(args.Length > 0 ? args[0] : "menu");
		Engine.Frame();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string output = EngineConsole.Execute(line);
			if (output.Length > 0)
				Console.WriteLine(output);
		}
		if (!Engine.QuitRequested)
			Engine.Quit();
		return 0;
	}
}
