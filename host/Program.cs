using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: boots the first scene and reads typed commands, one a line, from standard input or a file.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		Shell.Boot();
		Console.WriteLine("ready: " + Shell.Commands);
		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
		{
			// A mistyped command or path is told, and the game goes on.
			try
			{
				Console.Write(Shell.Run(line));
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}
}
