// Stand-in for Unity's player (the host): loads the first scene, runs frames of fixed game time until the quit command, and stands in for screen and touch with commands read from standard input (click, press, flick, send, type, show, wait, quit).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>Frames run after each command so that its effects show.</summary>
		public const int FramesAfterCommand = 10;

		static readonly ConcurrentQueue<Action> s_mainThreadQueue = new ConcurrentQueue<Action>();
		static readonly List<Task> s_backgroundWork = new List<Task>();
		static readonly object s_backgroundLock = new object();
		static volatile bool s_quit;

		/// <summary>True once the quit command has run; Boot clears it.</summary>
		public static bool Quit
		{
			get { return s_quit; }
			internal set { s_quit = value; }
		}

		/// <summary>Game time a frame waits at most, in real seconds, for background work that is still running.</summary>
		public static double BackgroundWaitSeconds { get; set; } = 30.0;

		public static int Main(string[] args)
		{
			Console.OutputEncoding = Encoding.UTF8;
			string scene = args.Length > 0 && !string.IsNullOrEmpty(args[0]) ? args[0] : "Title";
			Boot(scene);

			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(delegate()
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					lines.Add(line);
				}
				lines.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Name = "stdin reader";
			reader.Start();

			Stopwatch clock = Stopwatch.StartNew();
			double nextFrameAt = 0.0;
			while (!Quit)
			{
				string line;
				if (lines.TryTake(out line))
				{
					string output = Execute(line);
					if (output.Length > 0)
					{
						Console.Out.Write(output);
						Console.Out.Flush();
					}
					nextFrameAt = clock.Elapsed.TotalSeconds;
					continue;
				}
				// idle: frames at the pace of game time, so the process does not spin
				double wait = nextFrameAt - clock.Elapsed.TotalSeconds;
				if (wait > 0 && lines.IsCompleted)
				{
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
				else if (wait > 0)
				{
					if (lines.TryTake(out line, TimeSpan.FromSeconds(wait)))
					{
						string output = Execute(line);
						if (output.Length > 0)
						{
							Console.Out.Write(output);
							Console.Out.Flush();
						}
						nextFrameAt = clock.Elapsed.TotalSeconds;
						continue;
					}
				}
				RunFrames(1);
				nextFrameAt = Math.Max(nextFrameAt + Time.FrameStep, clock.Elapsed.TotalSeconds - 1.0);
			}
			return 0;
		}

		/// <summary>Clears the world (destroys every object, resets time and scene state, forgets queued work) and loads the scene.</summary>
		public static void Boot(string scene)
		{
			EngineWorld.Clear();
			EngineScenes.Reset();
			Time.Reset();
			Application.ResetDataPath();
			Action dropped;
			while (s_mainThreadQueue.TryDequeue(out dropped))
			{
			}
			lock (s_backgroundLock)
			{
				s_backgroundWork.Clear();
			}
			Input.Reset();
			Quit = false;
			Application.LoadLevel(scene);
			EngineScenes.ProcessLoads();
		}

		/// <summary>Runs n frames (fewer if the game quits).</summary>
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !Quit; i++)
			{
				RunFrame();
			}
		}

		/// <summary>Runs frames until done() is true or maxGameSeconds of (unscaled) game time have passed; returns done().</summary>
		public static bool RunUntil(Func<bool> done, float maxGameSeconds)
		{
			float end = Time.unscaledTime + maxGameSeconds;
			while (!done())
			{
				if (Quit || Time.unscaledTime >= end)
				{
					return done();
				}
				RunFrame();
			}
			return true;
		}

		/// <summary>Queues an action to run on the main loop at the start of the next frame (callable from any thread).</summary>
		public static void QueueOnMainThread(Action action)
		{
			if (action != null)
			{
				s_mainThreadQueue.Enqueue(action);
			}
		}

		/// <summary>Background work (an HTTP request, a thread's job) that the next frame waits for before it runs, so that
		/// its result shows on the following frame however long it took in real time.</summary>
		public static void TrackBackgroundWork(Task work)
		{
			if (work == null)
			{
				return;
			}
			lock (s_backgroundLock)
			{
				s_backgroundWork.Add(work);
			}
		}

		static void RunFrame()
		{
			Task[] pending;
			lock (s_backgroundLock)
			{
				pending = s_backgroundWork.ToArray();
				s_backgroundWork.Clear();
			}
			if (pending.Length > 0)
			{
				try
				{
					Task.WaitAll(pending, TimeSpan.FromSeconds(BackgroundWaitSeconds));
				}
				catch (AggregateException)
				{
					// the work's own code reports its failure
				}
			}
			Action action;
			while (s_mainThreadQueue.TryDequeue(out action))
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			try
			{
				EngineWorld.RunFrame();
			}
			catch (Exception e)
			{
				// the messages catch their own exceptions; this keeps the player going after a failure of the stand-in itself
				Debug.LogException(e);
			}
		}

		/// <summary>Runs one command line (click, press, flick, send, type, show, wait, quit) and returns what it printed.</summary>
		public static string Execute(string commandLine)
		{
			StringBuilder output = new StringBuilder();
			string rest = (commandLine ?? string.Empty).Trim();
			if (rest.Length == 0 || rest.StartsWith("#", StringComparison.Ordinal))
			{
				return string.Empty;
			}
			string command = NextToken(ref rest).ToLowerInvariant();
			switch (command)
			{
				case "click":
				case "press":
				case "flick":
				{
					// click: a tap; press <path> [seconds]: a held finger (1 s); flick <path> <dx> <dy>: a quick move and release
					float seconds = 0f;
					Vector2 move = Vector2.zero;
					Vector2 point = new Vector2(Screen.width / 2f, Screen.height / 2f);
					string[] words = rest.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					float x, y;
					if (command == "click" && words.Length >= 2 && float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
						&& float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					{
						// click [<path>] <x> <y>: the finger at that screen point (else at the screen's centre)
						point = new Vector2(x, y);
						rest = string.Join(" ", words, 0, words.Length - 2);
					}
					else if (command == "press")
					{
						string path = NextToken(ref rest);
						if (!float.TryParse(rest.Trim().Length == 0 ? "1" : rest.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
						{
							output.AppendLine("usage: press <object path> [seconds]");
							break;
						}
						rest = path;
					}
					else if (command == "flick")
					{
						string path = NextToken(ref rest);
						string[] d = rest.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						if (d.Length != 2 || !float.TryParse(d[0], NumberStyles.Float, CultureInfo.InvariantCulture, out move.x)
							|| !float.TryParse(d[1], NumberStyles.Float, CultureInfo.InvariantCulture, out move.y))
						{
							output.AppendLine("usage: flick <object path> <dx> <dy>");
							break;
						}
						rest = path;
					}
					// a click with no path taps the screen where no object is; a path with no active object only says so
					bool bare = rest.Trim().Length == 0 && command == "click";
					GameObject target = bare ? null : Target(ref rest, true, output);
					if (!(target is null) || bare)
					{
						Touch(target, seconds, move, point);
					}
					break;
				}
				case "send":
				{
					GameObject target = Target(ref rest, false, output);
					if (target is null)
					{
						break;
					}
					string method = NextToken(ref rest);
					if (method.Length == 0)
					{
						output.AppendLine("usage: send <object path> <method> [arguments]");
						break;
					}
					string text = Unquote(rest.Trim());
					List<string> words = new List<string>();
					for (string word = NextToken(ref rest); word.Length > 0; word = NextToken(ref rest))
					{
						words.Add(word);
					}
					EngineWorld.SendMessageText(target, method, text, words.ToArray());
					RunFrames(FramesAfterCommand);
					break;
				}
				case "type":
				{
					GameObject target = Target(ref rest, false, output);
					if (!(target is null))
					{
						target.SendMessage("OnPlayerType", Unquote(rest.Trim()));
						RunFrames(FramesAfterCommand);
					}
					break;
				}
				case "show":
					Show(output);
					break;
				case "wait":
				{
					float seconds;
					if (!float.TryParse(NextToken(ref rest), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
					{
						output.AppendLine("usage: wait <seconds>");
						break;
					}
					int frames = (int)Math.Ceiling(seconds / Time.FrameStep - 1e-4);
					RunFrames(frames);
					break;
				}
				case "quit":
				case "exit":
					Quit = true;
					break;
				default:
					output.AppendLine("unknown command: " + command + " (click, press, flick, send, type, show, wait, quit)");
					break;
			}
			return output.ToString();
		}

		/// <summary>A finger at the screen point on the object (none: on the screen where no object is), as NGUI's event system passes
		/// it on: OnPress(true) and a frame, a move (OnDragStart, OnDrag, OnDragEnd) and a frame, frames while held, the frame in which
		/// the scripts see it lift (a widget held by IgnoreTouch keeps it from a Live2D model), then OnPress(false) and, unless a
		/// handler cancelled it or the finger moved, OnClick.</summary>
		static void Touch(GameObject target, float seconds, Vector2 move, Vector2 point)
		{
			UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch();
			Input.Down(target, point);
			Notify(target, touch, "OnPress", true);
			RunFrames(1);
			if (move != Vector2.zero)
			{
				touch.clickNotification = UICamera.ClickNotification.None;
				Input.Move(move);
				Notify(target, touch, "OnDragStart", null);
				Notify(target, touch, "OnDrag", move);
				Notify(target, touch, "OnDragEnd", null);
				RunFrames(1);
			}
			RunFrames((int)Math.Ceiling(seconds / Time.FrameStep - 1e-4));
			Input.Up();
			RunFrames(1);
			Notify(target, touch, "OnPress", false);
			if (touch.clickNotification != UICamera.ClickNotification.None)
			{
				Notify(target, touch, "OnClick", null);
			}
			RunFrames(FramesAfterCommand);
		}

		static void Notify(GameObject target, UICamera.MouseOrTouch touch, string message, object argument)
		{
			if (target is null || target.m_destroyed)
			{
				return;
			}
			UICamera.currentTouch = touch;
			try
			{
				EngineWorld.SendMessage(target, message, argument, argument != null, SendMessageOptions.DontRequireReceiver);
			}
			finally
			{
				UICamera.currentTouch = null;
			}
		}

		// The object named by the next token (or, when wholeRest, the rest of the line): a path from a root as GameObject.Find takes.
		static GameObject Target(ref string rest, bool wholeRest, StringBuilder output)
		{
			string path;
			if (wholeRest && !rest.StartsWith("\"", StringComparison.Ordinal))
			{
				path = rest.Trim();
				rest = string.Empty;
			}
			else
			{
				path = NextToken(ref rest);
			}
			if (path.Length == 0)
			{
				output.AppendLine("an object path is missing");
				return null;
			}
			GameObject go = GameObject.Find(path);
			if (go is null)
			{
				output.AppendLine("no active object at " + path);
			}
			return go;
		}

		static string NextToken(ref string rest)
		{
			rest = rest.TrimStart();
			if (rest.Length == 0)
			{
				return string.Empty;
			}
			string token;
			if (rest[0] == '"')
			{
				int close = rest.IndexOf('"', 1);
				if (close < 0)
				{
					close = rest.Length;
				}
				token = rest.Substring(1, close - 1);
				rest = close + 1 < rest.Length ? rest.Substring(close + 1) : string.Empty;
				return token;
			}
			int space = 0;
			while (space < rest.Length && !char.IsWhiteSpace(rest[space]))
			{
				space++;
			}
			token = rest.Substring(0, space);
			rest = rest.Substring(space);
			return token;
		}

		static string Unquote(string text)
		{
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
			{
				return text.Substring(1, text.Length - 2);
			}
			return text;
		}

		/// <summary>Each active object's path, and the text of each of its components with a public string member named text.</summary>
		static void Show(StringBuilder output)
		{
			List<GameObject> roots = EngineWorld.Roots();
			foreach (GameObject root in roots)
			{
				ShowTree(root, Named(root, roots), output);
			}
		}

		// The object's name, with "#n" when active objects beside it share the name (the n-th of them, as a path takes it).
		static string Named(GameObject go, List<GameObject> beside)
		{
			int n = 0;
			int count = 0;
			foreach (GameObject other in beside)
			{
				if (other.name == go.name && other.activeSelf)
				{
					count++;
					if (ReferenceEquals(other, go))
					{
						n = count;
					}
				}
			}
			return count > 1 ? go.name + "#" + n : go.name;
		}

		static void ShowTree(GameObject go, string path, StringBuilder output)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			output.AppendLine(path);
			foreach (Component c in go.m_components.ToArray())
			{
				string text;
				if (!c.m_destroyed && TryGetText(c, out text))
				{
					output.Append("  ").Append(c.GetType().Name).Append(".text: ")
						.AppendLine(text == null ? "(null)" : "\"" + text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r") + "\"");
				}
			}
			List<GameObject> children = new List<GameObject>();
			foreach (Transform child in go.transform.m_children)
			{
				children.Add(child.m_gameObject);
			}
			foreach (GameObject child in children)
			{
				ShowTree(child, path + "/" + Named(child, children), output);
			}
		}

		static bool TryGetText(Component c, out string text)
		{
			text = null;
			PropertyInfo p = null;
			foreach (PropertyInfo candidate in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// the most derived one comes first
				if (candidate.Name == "text")
				{
					p = candidate;
					break;
				}
			}
			if (p != null && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0 && p.CanRead)
			{
				try
				{
					text = (string)p.GetValue(c, null);
				}
				catch (TargetInvocationException e)
				{
					text = "(" + (e.InnerException ?? e).Message + ")";
				}
				return true;
			}
			FieldInfo f = c.GetType().GetField("text", BindingFlags.Instance | BindingFlags.Public);
			if (f != null && f.FieldType == typeof(string))
			{
				text = (string)f.GetValue(c);
				return true;
			}
			return false;
		}
	}
}
