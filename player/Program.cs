// The start: does the engine's part and no more. It names what the GameSystem scene's root carries,
// creates the splash scene, runs the loop, and feeds it the commands read from standard input:
//   wait <seconds>            runs the loop for that much game time
//   <Type>.<Method> [args]    calls that method on the live component of that type, as a wired button would
//   quit                      ends (so does the end of input, or Application.Quit)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".vocabulary-game");
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--data-dir") dataDir = args[i + 1];
		}
		Directory.CreateDirectory(dataDir);

		// The servers the game names are stood in for on this machine, unless STUB_HOSTS already points elsewhere.
		StubServers.StubServer server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STUB_HOSTS"))) {
			server = StubServers.StubServer.Start();
			WWW.HostsOverride = server.HostsSetting;
		}

		Start(dataDir);

		string line;
		while (!StubHost.QuitRequested && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			try {
				Execute(line);
			} catch (Exception e) {
				Console.WriteLine("[Player] " + line + ": " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
			}
		}
		if (server != null) server.Dispose();
		Console.Out.Flush();
		return 0;
	}

	/// <summary>A new world on that data folder, started from the splash scene as the engine would.</summary>
	public static void Start(string dataDir)
	{
		StubHost.ResetWorld(dataDir);
		// Scene files are not written: the host says what each scene's root carries.
		StubHost.SetSceneRoot("GameSystem", "GameSystem", GameAssembly.GetType("GameSystem"));
		StubHost.CreateRoot("Splash", "CtrlSplash", typeof(CtrlSplash));
	}

	private static Assembly GameAssembly { get { return typeof(CtrlSplash).Assembly; } }

	private static void Execute(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts[0] == "wait") {
			StubHost.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture));
			return;
		}
		int dot = parts[0].LastIndexOf('.');
		if (dot <= 0) throw new ArgumentException("unknown command");
		Type type = GameAssembly.GetType(parts[0].Substring(0, dot)) ?? throw new ArgumentException("no such type");
		string name = parts[0].Substring(dot + 1);
		string[] values = parts.Skip(1).ToArray();
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == name && m.GetParameters().Length >= values.Length)
			.OrderBy(m => m.GetParameters().Length).FirstOrDefault()
			?? throw new ArgumentException("no such method");
		object target = null;
		if (!method.IsStatic) {
			target = StubHost.FindLive(type) ?? throw new InvalidOperationException("no live " + type.Name);
		}
		ParameterInfo[] parameters = method.GetParameters();
		// Arguments the line leaves out (an event's data) are given as their type's default.
		object[] arguments = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++) {
			Type p = parameters[i].ParameterType;
			if (i >= values.Length) arguments[i] = p == typeof(PointerEventData) ? new PointerEventData(EventSystem.current) : p.IsValueType ? Activator.CreateInstance(p) : null;
			else arguments[i] = p.IsEnum ? Enum.Parse(p, values[i]) : Convert.ChangeType(values[i], p, CultureInfo.InvariantCulture);
		}
		Console.WriteLine("[Player] " + line);
		method.Invoke(target, arguments);
	}
}
