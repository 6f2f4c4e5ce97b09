// Stand-in for the Unity engine, which is a host we don't have: only what the game's scripts call.
// The host (example/) sets the frame time and the input state, and hands over the plugins' answers between frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public class MonoBehaviour {
	}

	public struct Vector2 {
		public float x;
		public float y;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Time {
		public static float deltaTime = 0.0f;
	}

	public static class Application {
		public static readonly string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PersistentData")).FullName;

		// No renderer: the screenshot is a blank 1x1 placeholder PNG.
		public static void CaptureScreenshot(string fileName) {
			File.WriteAllBytes(Path.Combine(persistentDataPath, fileName), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
		}
	}

	public class Event {
		public static Event current = new Event();
		public Vector2 mousePosition;
	}

	public static class Input {
		public static int touchCount = 0;
		public static bool[] mouseButtonUp = new bool[3];

		public static bool GetMouseButtonUp(int button) {
			return mouseButtonUp[button];
		}
	}

	// The plugins' answers, queued as Unity queues plugin messages, and handed to the scripts between frames.
	public static class PluginMessages {
		public static readonly Queue<Action> queue = new Queue<Action>();

		public static void deliver() {
			for (int lCount = queue.Count; lCount > 0; lCount--) queue.Dequeue()();
		}
	}
}
