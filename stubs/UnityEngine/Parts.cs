// Stand-in for the Unity engine and its ad service, not the real ones: values, time, input, screen,
// camera, 2D boxes, sound, animation, stored settings, the application and ads, as the scripts use them.
// Sounds, opened addresses and scene loads are printed or handed to Engine; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		// Approximately equal, as in the engine.
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).Length < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		float Length => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			var d = target - current;
			float length = d.Length;
			return length <= maxDistanceDelta || length == 0 ? target : current + d * (maxDistanceDelta / length);
		}

		public override string ToString() => $"({x:0.0}, {y:0.0})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => default;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) => random = new System.Random(seed);
		// The int form leaves out max; the float form includes it.
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * (random.Next(0x1000001) / (float)0x1000000);
	}

	public static class Time
	{
		public static float deltaTime, time;
	}

	public enum KeyCode { A, Escape }

	public static class Input
	{
		static bool down, held;
		static KeyCode[] pressed = new KeyCode[0], keys = new KeyCode[0];

		public static Vector3 mousePosition { get; private set; }

		/// <summary>The host's input for the next frame: what is held and where the mouse is.</summary>
		public static void Feed(bool mouse, Vector3 position, params KeyCode[] heldKeys)
		{
			down = mouse && !held;
			held = mouse;
			mousePosition = position;
			pressed = heldKeys.Except(keys).ToArray();
			keys = heldKeys;
		}

		public static bool GetMouseButtonDown(int button) => down;
		public static bool GetMouseButton(int button) => held;
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}

	public static class Screen
	{
		public static int width, height;
	}

	// Orthographic only.
	public class Camera : Component
	{
		public float orthographicSize = 5;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
			var c = transform.position;
			return new Vector3(c.x + (2 * position.x / Screen.width - 1) * halfWidth, c.y + (2 * position.y / Screen.height - 1) * halfHeight, c.z + position.z);
		}
	}

	public class Collider2D : Component { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1), offset;

		(float x, float y, float halfWidth, float halfHeight) Box()
		{
			Vector3 s = transform.lossyScale, p = transform.position;
			return (p.x + s.x * offset.x, p.y + s.y * offset.y, Math.Abs(s.x * size.x) / 2, Math.Abs(s.y * size.y) / 2);
		}

		internal bool Overlaps(BoxCollider2D other)
		{
			var a = Box();
			var b = other.Box();
			return Math.Abs(a.x - b.x) < a.halfWidth + b.halfWidth && Math.Abs(a.y - b.y) < a.halfHeight + b.halfHeight;
		}
	}

	public class AudioClip : Object { }
	public class Sprite : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; Hear(clip); }
		public void Pause() => isPlaying = false;
		public void UnPause() => isPlaying = true;
		public void PlayOneShot(AudioClip clip, float volumeScale) => Hear(clip);

		static void Hear(AudioClip clip) => Console.WriteLine("sound: " + clip?.name);
	}

	// Records the state played. A state the scene gives a clip (length and an event method, as a
	// clip asset does) ends after that length and then sends the method to the object's scripts.
	public class Animator : Component
	{
		public Dictionary<string, (float length, string method)> clips = new Dictionary<string, (float, string)>();
		public string state;
		/// <summary>For the host: the states started since it last cleared this.</summary>
		public string played = "";
		float end = float.PositiveInfinity;
		bool ended;

		public void Play(string stateName)
		{
			if (stateName == state && Time.time < end) return;
			state = stateName;
			played += " " + stateName;
			end = clips.TryGetValue(stateName, out var clip) ? Time.time + clip.length : float.PositiveInfinity;
			ended = false;
		}

		void Update()
		{
			if (ended || Time.time < end) return;
			ended = true;
			if (clips[state].method is string method)
				foreach (var c in gameObject.components.ToList()) Engine.Send(c, method);
		}

		void OnDisable() { state = null; end = float.PositiveInfinity; }
	}

	// Kept in a small file that the host names, so values outlast the run.
	public static class PlayerPrefs
	{
		public static string path;

		static Dictionary<string, int> Load() => File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key) => Load().TryGetValue(key, out var value) ? value : 0;

		public static void SetInt(string key, int value)
		{
			var all = Load();
			all[key] = value;
			File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		public static void Quit() => Engine.quit = true;
		public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
		public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Loads at the end of the frame.
		public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Text : Component
	{
		public string text = "";
	}

	public class Button : Component { }
}

namespace UnityEngine.Advertisements
{
	// Stand-in for the ad service: always ready; showing an ad prints a line.
	public static class Advertisement
	{
		public static bool IsReady() => true;
		public static void Show() => Console.WriteLine("ad shown (ad service stand-in)");
	}
}
