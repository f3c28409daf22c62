// Test helper: a fresh game as example/play starts it (the server stand-in on a free local port, PlayerPrefs in a
// fresh folder, the host's scenes and commands), with the log kept for the asserts.
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using UnityEngine;
using UnityEngine.UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public readonly StringWriter Log = new StringWriter();
	readonly WebApplication server;
	readonly Commands commands;
	readonly string data = Directory.CreateTempSubdirectory("prefs").FullName;

	public Game(bool debugBuild = false, params string[] serverOptions)
	{
		server = GameServer.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(serverOptions).ToArray());
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", server.Urls.First());
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", debugBuild ? "1" : null);
		Engine.Reset();
		commands = new Commands(Log);
	}

	// Runs host commands, one a line.
	public Game Run(string script)
	{
		foreach (var line in script.Split('\n')) commands.Run(line.Trim());
		return this;
	}

	public static GameObject Obj(string path) => Engine.Find(path);
	public static string Text(string path) => Obj(path).GetComponent<Text>().text;
	public static bool Active(string path) => Obj(path).activeInHierarchy;
	public static T Get<T>(string path) => Obj(path).GetComponent<T>();
	public string Screen() { var before = Log.ToString().Length; Run("screen"); return Log.ToString().Substring(before); }

	// A registered user on TopMenu.
	public Game Register(string name = "ゆき") => Run($"scene TopMenu\nframes 2\ntype NameInput {name}\ncall RegistUserNameController SubmitUserName\nframes 5");

	public void Dispose()
	{
		server.StopAsync().Wait();
		Engine.Reset();
		Directory.Delete(data, true);
	}
}
