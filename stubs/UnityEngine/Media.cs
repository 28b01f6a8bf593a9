// Stand-in for the Unity engine's media components (Animator, AudioSource, AudioClip, Sprite), written from this project's calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class AudioClip : Object { }

	public struct AnimatorStateInfo
	{
		public float length;
	}

	// Keeps what it was told so the host can print it: Calls in order, Bools by name.
	public class Animator : Behaviour
	{
		public readonly List<string> Calls = new List<string>();
		public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();

		public void SetTrigger(string name) { Calls.Add("SetTrigger " + name); }
		public void ResetTrigger(string name) { Calls.Add("ResetTrigger " + name); }
		public void SetBool(string name, bool value) { Bools[name] = value; Calls.Add("SetBool " + name + " " + value); }
		public bool GetBool(string name) => Bools.TryGetValue(name, out bool b) && b;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1f };
	}

	// Every Play is recorded in Events (the clip's name) so the host can print the sounds.
	public class AudioSource : Behaviour
	{
		public static readonly List<string> Events = new List<string>();

		bool m_bPaused;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; m_bPaused = false; Events.Add(clip ? clip.name : ""); }
		public void Pause() { if (isPlaying) { isPlaying = false; m_bPaused = true; } }
		public void UnPause() { if (m_bPaused) { isPlaying = true; m_bPaused = false; } }
		public void Stop() { isPlaying = m_bPaused = false; }
	}
}
