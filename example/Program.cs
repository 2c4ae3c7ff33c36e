// Starts the game on the scene named on the command line, then runs one command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- SCENE < commands");
			return 2;
		}
		GameHost.Start(args[0]);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			try { GameHost.Execute(line); }
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is IndexOutOfRangeException || e is NullReferenceException)
			{
				Console.WriteLine("! " + e.Message);
			}
		}
		return 0;
	}
}
