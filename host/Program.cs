using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

// The host: boots the Menu level and plays the game by typed commands, one a line.
public class HostSession
{
	const int FramesPerCommand = 3;
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	readonly StringBuilder output = new StringBuilder();

	public HostSession(string settingsFolder)
	{
		Engine.Reset();
		Directory.CreateDirectory(settingsFolder);
		PlayerPrefs.Folder = settingsFolder;
		Levels.Register();
		Engine.Start(0);
		Frames(FramesPerCommand);
	}

	public bool Ended
	{
		get { return Application.quitRequested; }
	}

	// Quits as closing the game window does, if the game has not quit itself.
	public void Close()
	{
		if (!Application.quitRequested)
		{
			Application.Quit();
			Frames(1);
		}
	}

	public GameObject Taxi
	{
		get { return GameObject.FindWithTag("Player"); }
	}

	public void Frames(int count)
	{
		// After Application.Quit the frame under way is the last one (it sends OnApplicationQuit).
		for (int i = 0; i < count; i++)
		{
			Engine.Frame();
			if (Application.quitRequested)
			{
				break;
			}
		}
	}

	// Runs one command and returns what it printed: the game's log during it, then its own lines.
	public string Run(string command)
	{
		int logged = Debug.Lines.Count;
		output.Clear();
		string[] words = (command ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			if (words.Length > 0)
			{
				Execute(words[0].ToLowerInvariant(), words.Skip(1).ToArray());
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			Print(Usage);
		}
		return string.Join("\n", Debug.Lines.Skip(logged).Concat(output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)));
	}

	// Whether the command's own lines also go to standard output (the game's log always does).
	public bool Echo { get; set; } = true;

	void Print(string line)
	{
		if (Echo)
		{
			Console.WriteLine(line);
		}
		output.Append(line).Append('\n');
	}

	const string Usage = "commands: click <control>, slider <name> <value>, select <popup> <item>, key <button>, axis <name> <value>, place <x> <z> | place <object>, hit <object> <speed>, wait <seconds>, screen, city, quit";

	static float Number(string s)
	{
		return float.Parse(s, Inv);
	}

	void Execute(string verb, string[] a)
	{
		string rest = string.Join(" ", a);
		switch (verb)
		{
			case "click":
				GameObject control = UICamera.Find(rest);
				if (control == null)
				{
					Print("no control " + rest);
					return;
				}
				UICamera.Click(control);
				break;
			case "slider":
				UISlider slider = Component<UISlider>(a[0]);
				if (slider != null)
				{
					slider.sliderValue = Number(a[1]);
				}
				break;
			case "select":
				UIPopupList popup = Component<UIPopupList>(a[0]);
				if (popup != null)
				{
					popup.selection = string.Join(" ", a.Skip(1));
				}
				break;
			case "key":
				Press(rest, true);
				Engine.Frame();
				Press(rest, false);
				Frames(FramesPerCommand - 1);
				return;
			case "axis":
				Input.SetAxis(a[0], Number(a[1]));
				break;
			case "place":
				Place(a);
				break;
			case "hit":
				Hit(a[0], Number(a[1]));
				break;
			case "wait":
				Engine.Run(Number(a[0]));
				return;
			case "screen":
				ShowScreen();
				return;
			case "city":
				City();
				return;
			case "quit":
				Close();
				return;
			default:
				Print(Usage);
				return;
		}
		Frames(FramesPerCommand);
	}

	T Component<T>(string name) where T : Component
	{
		GameObject go = UICamera.Find(name);
		T c = go != null ? go.GetComponent<T>() : null;
		if (c == null)
		{
			Print("no " + typeof(T).Name + " " + name);
		}
		return c;
	}

	static void Press(string name, bool down)
	{
		Input.SetButton(name, down);
		KeyCode key;
		if (Enum.TryParse(name, true, out key))
		{
			Input.SetKey(key, down);
		}
	}

	void Place(string[] a)
	{
		GameObject taxi = Taxi;
		if (taxi == null)
		{
			Print("no taxi");
			return;
		}
		Vector3 to;
		if (a.Length == 1)
		{
			GameObject target = GameObject.Find(a[0]);
			if (target == null)
			{
				Print("no object " + a[0]);
				return;
			}
			to = target.transform.position;
		}
		else
		{
			to = new Vector3(Number(a[0]), 0f, Number(a[1]));
		}
		to.y = taxi.transform.position.y;
		taxi.transform.position = to;
		taxi.rigidbody.velocity = Vector3.zero;
		taxi.rigidbody.angularVelocity = Vector3.zero;
	}

	void Hit(string name, float speed)
	{
		GameObject taxi = Taxi;
		GameObject target = GameObject.Find(name);
		if (taxi == null || target == null)
		{
			Print(taxi == null ? "no taxi" : "no object " + name);
			return;
		}
		// A car is hit on its body: the collider in its children (or on the object itself).
		Collider body = target.GetComponentInChildren<Collider>();
		if (body != null)
		{
			target = body.gameObject;
		}
		Vector3 direction = target.transform.position - taxi.transform.position;
		direction.y = 0f;
		direction = direction.sqrMagnitude > 0.0001f ? direction.normalized : taxi.transform.forward;
		Engine.Collide(taxi, target, direction * speed);
	}

	// The open forms (active children of the NGUI anchors) with their controls and labels, then
	// what the last frame drew.
	void ShowScreen()
	{
		foreach (string anchor in new[] { "AnchorCenter", "AnchorLeft", "AnchorRight" })
		{
			GameObject go = GameObject.Find(anchor);
			if (go == null)
			{
				continue;
			}
			for (int i = 0; i < go.transform.childCount; i++)
			{
				Transform form = go.transform.GetChild(i);
				if (form.gameObject.active)
				{
					Print("form " + form.name);
					Describe(form, "  ");
				}
			}
		}
		foreach (string line in GUI.Recorded)
		{
			Print("gui " + line);
		}
	}

	// Controls as [name] with their value and label, other labels as "text"; active objects only.
	void Describe(Transform node, string indent)
	{
		for (int i = 0; i < node.childCount; i++)
		{
			Transform child = node.GetChild(i);
			if (!child.gameObject.active)
			{
				continue;
			}
			UISlider slider = child.GetComponent<UISlider>();
			UIPopupList popup = child.GetComponent<UIPopupList>();
			if (child.GetComponent<SimpleControls>() != null || slider != null || popup != null)
			{
				string value = slider != null ? " = " + slider.sliderValue.ToString("0.##", Inv) : popup != null ? " = " + popup.selection : "";
				Print(indent + "[" + child.name + "]" + value + Labels(child));
				continue;
			}
			UILabel label = child.GetComponent<UILabel>();
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
			{
				Print(indent + "\"" + label.text + "\"");
			}
			Describe(child, indent);
		}
	}

	static string Labels(Transform node)
	{
		string texts = "";
		foreach (UILabel label in node.GetComponentsInChildren<UILabel>())
		{
			if (label.enabled && !string.IsNullOrEmpty(label.text))
			{
				texts += " \"" + label.text + "\"";
			}
		}
		return texts;
	}

	// What the player would see of the city: the taxi, the pickup points and what they offer, the
	// traffic, the pedestrians and the breakables.
	void City()
	{
		GameObject taxi = Taxi;
		if (taxi != null)
		{
			Print(Where("taxi " + taxi.name, taxi) + string.Format(Inv, " {0:0} km/h", taxi.GetComponent<Drivetrain>().velo * 3.6f));
		}
		foreach (MissionPoint point in All<MissionPoint>())
		{
			Print(Where(point.name, point.gameObject) + " " + point.State + (point.State == MissionPoint.MissionState.Ready ? " " + point.Type : ""));
		}
		foreach (VehicleCar car in All<VehicleCar>())
		{
			if (!(car is VehiclePlayer))
			{
				Print(Where("car " + car.name, car.gameObject) + string.Format(Inv, " {0:0.#} m/s", car.Physics.velocity));
			}
		}
		foreach (PedestrianScript walker in All<PedestrianScript>())
		{
			Print(Where("pedestrian " + walker.name, walker.gameObject) + (walker.enabled ? "" : " waiting for a taxi"));
		}
		foreach (Breakable thing in All<Breakable>())
		{
			Rigidbody body = thing.rigidbody;
			Print(Where(thing.name, thing.gameObject) + (body != null && !body.isKinematic ? " broken" : ""));
		}
	}

	static IEnumerable<T> All<T>() where T : Component
	{
		return ((T[])UnityEngine.Object.FindObjectsOfType(typeof(T))).OrderBy(c => c.name);
	}

	static string Where(string what, GameObject go)
	{
		Vector3 p = go.transform.position;
		return string.Format(Inv, "{0} at ({1:0.#}, {2:0.#})", what, p.x, p.z);
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		string settings = Path.Combine(Directory.GetCurrentDirectory(), "settings");
		int at = Array.IndexOf(args, "--settings");
		if (at >= 0 && at + 1 < args.Length)
		{
			settings = args[at + 1];
		}
		HostSession session = new HostSession(settings);

		// Typed commands arrive on another thread; while none is waiting at a terminal, the game
		// keeps running in real time. Piped input runs only the frames each command asks for.
		bool typed = !Console.IsInputRedirected;
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		while (!session.Ended)
		{
			string command;
			if (!lines.TryTake(out command, typed ? 0 : Timeout.Infinite))
			{
				if (lines.IsCompleted)
				{
					break;
				}
				session.Frames(1);
				Thread.Sleep((int)(Engine.FrameTime * 1000));
				continue;
			}
			if (!typed)
			{
				Console.WriteLine("> " + command);
			}
			session.Run(command);
		}
		session.Close();
		return 0;
	}
}
