// The host's entry: loads TopMenu, then runs the commands from the file named in args[0] or from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		var commands = new Commands(Console.Out);
		Engine.LoadScene("TopMenu");
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		bool echo = args.Length > 0 || Console.IsInputRedirected;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			string s = line.Trim();
			if (echo && s.Length > 0 && s[0] != '#') Console.WriteLine("> " + s);
			commands.Run(line);
		}
	}
}
