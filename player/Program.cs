// The start: does the engine's part and no more. It names what the GameSystem scene's root carries,
// creates the splash scene, runs the loop, and feeds it the commands read from standard input:
//   wait <seconds>            runs the loop for that much game time
//   <Type>.<Method> [args]    calls that public method on the live UI component of that type (Obj*, CtrlGameUi,
//                             the web view's UniWebView.OnClickCloseButton), as a button wired in a scene would
//   look                      prints every shown text and button, in the order tap counts them
//   tap <text> [n]            taps what shows that text, or the object of that name (the n-th such, default
//                             the first): the nearest pointer-click handler on or above it gets the click
//   type <Type>.<field> <text> types the text into that input field of the live component of that type
//   key <KeyCode>             that key reads as pressed for the next frame (the back key is Escape)
//   quit                      ends (so does the end of input, or Application.Quit)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using TMPro;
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
		if (args.Contains("--serve")) {
			// The stand-in servers alone, for several player runs to share through the STUB_HOSTS value printed here.
			using (StubServers.StubServer alone = StubServers.StubServer.Start()) {
				Console.WriteLine("STUB_HOSTS=" + alone.HostsSetting);
				while (Console.ReadLine() != null) { }
			}
			return 0;
		}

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
		Application.Quit(); // the engine's quit: OnApplicationQuit to every script, unless the game quit already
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

	public static void Execute(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts[0] == "wait") {
			StubHost.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture));
			return;
		}
		if (parts[0] == "tap") {
			Tap(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 1);
			return;
		}
		if (parts[0] == "look") {
			Look();
			return;
		}
		if (parts[0] == "key") {
			StubHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
			Console.WriteLine("[Player] " + line);
			return;
		}
		if (parts[0] == "type") {
			Type owner = TypeOf(parts[1], out string fieldName);
			FieldInfo field = owner.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				?? throw new ArgumentException("no such field");
			Console.WriteLine("[Player] " + line);
			((TMP_InputField)field.GetValue(StubHost.FindLive(owner) ?? throw new InvalidOperationException("no live " + owner.Name))).text =
				line.Substring(line.IndexOf(parts[1]) + parts[1].Length).Trim();
			return;
		}
		Type type = TypeOf(parts[0], out string name);
		string[] values = parts.Skip(1).ToArray();
		// A scene's button is wired to a public method of a UI component: the web view's close button, or a
		// game method of an Obj* component or CtrlGameUi, but not one that a button calls after its own lock check
		// or that only a palette behind an input code calls.
		bool ui = type == typeof(UniWebView) ? name == "OnClickCloseButton"
			: typeof(Component).IsAssignableFrom(type) && (type.Name.StartsWith("Obj") || type == typeof(CtrlGameUi)) && !ReachedThroughLockedButton.Contains(parts[0]);
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.Where(m => ui && m.Name == name && !m.IsSpecialName && m.DeclaringType.Assembly == type.Assembly && m.GetParameters().Length >= values.Length)
			.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
		if (method == null) {
			Console.WriteLine("[Player] refused: " + parts[0] + " is no button's public method of a UI component");
			return;
		}
		// A wired button reaches its target even on an inactive object (a closed modal's Open).
		object target = StubHost.FindAllLive(type, false, true).FirstOrDefault() ?? throw new InvalidOperationException("no live " + type.Name);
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

	// The stage and category buttons check their lock, then call these; the word list's ChangeNext, which nothing
	// calls, would open any stage's dialog without one; the mastery palette's buttons, shown only after its input
	// code, call OnClickButtoneEitWordMasterRate.
	private static readonly string[] ReachedThroughLockedButton = {
		"ObjMenuPractice.ChangeNext", "ObjMenuBrushUp.ChangeNext", "ObjMenuCategory.OnClickButtonCategory", "ObjMenuViewUnits.ChangeNext",
		"ObjMenuViewUnits.OnClickButtoneEitWordMasterRate",
	};

	// "<Type>.<member>": the game's type (or the web view's), and the member's name.
	private static Type TypeOf(string word, out string member)
	{
		int dot = word.LastIndexOf('.');
		if (dot <= 0) throw new ArgumentException("unknown command");
		member = word.Substring(dot + 1);
		string name = word.Substring(0, dot);
		return GameAssembly.GetType(name) ?? typeof(UniWebView).Assembly.GetType(name) ?? throw new ArgumentException("no such type");
	}

	// What the screen shows, as tap searches it: each shown text, then each shown button, in tap's order.
	private static void Look()
	{
		foreach (TMP_Text text in StubHost.FindAllLive(typeof(TMP_Text), true).Cast<TMP_Text>().Where(t => t.text.Length > 0)) {
			Console.WriteLine("[Look] " + PathOf(text.transform) + ": " + text.text.Replace("\r\n", " | ").Replace("\n", " | "));
		}
		foreach (GameObject button in StubHost.FindAllLive(typeof(IPointerClickHandler), true).Select(c => c.gameObject).Distinct()) {
			Console.WriteLine("[Look] button " + PathOf(button.transform));
		}
	}

	private static string PathOf(Transform t)
	{
		return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
	}

	// The event system gives a tap on a shown text (or a named object: the scene's labels are missing) to the
	// nearest pointer-click handler on or above it.
	private static void Tap(string text, int nth)
	{
		IPointerClickHandler handler = StubHost.FindAllLive(typeof(TMP_Text), true).Where(c => ((TMP_Text)c).text == text)
			.Concat(StubHost.FindAllLive(typeof(Component), true).Where(c => c.gameObject.name == text))
			.Select(c => HandlerAbove(c.transform)).Where(h => h != null).Distinct().Skip(nth - 1).FirstOrDefault()
			?? throw new ArgumentException("nothing to tap shows " + text);
		Console.WriteLine("[Player] tap " + text + (nth > 1 ? " " + nth : ""));
		handler.OnPointerClick(new PointerEventData(EventSystem.current));
	}

	private static IPointerClickHandler HandlerAbove(Transform t)
	{
		for (; t != null; t = t.parent) {
			IPointerClickHandler handler = t.gameObject.GetComponent<IPointerClickHandler>();
			if (handler != null) return handler;
		}
		return null;
	}
}
