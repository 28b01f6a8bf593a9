using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays background music and effects. Each clip gets its own AudioSource, keyed by the clip name
/// (the part of the path after the last '/'), so a path or a name finds the same source.
/// </summary>
public class SndMgr : MonoBehaviour
{
	Dictionary<string, AudioSource> m_dicBgm = new Dictionary<string, AudioSource>();
	Dictionary<string, AudioSource> m_dicEff = new Dictionary<string, AudioSource>();
	HashSet<string> m_setPausedBgm = new HashSet<string>();

	//------------------------------------------------------------------
	// 클립 이름, 소스
	//------------------------------------------------------------------
	static string GetClipName(string _path)
	{
		return _path.Substring(_path.LastIndexOf('/') + 1);
	}

	AudioSource GetSource(Dictionary<string, AudioSource> _dic, string _path)
	{
		string szName = GetClipName(_path);
		AudioSource src;
		if (false == _dic.TryGetValue(szName, out src))
		{
			src = gameObject.AddComponent<AudioSource>();
			src.clip = Resources.Load<AudioClip>(_path);
			_dic.Add(szName, src);
		}
		return src;
	}

	//------------------------------------------------------------------
	// BGM: one at a time.
	//------------------------------------------------------------------
	public void PlayBgm(string _path, float vol, bool loop)
	{
		foreach (AudioSource bgm in m_dicBgm.Values)
			bgm.Stop();
		m_setPausedBgm.Clear();

		AudioSource src = GetSource(m_dicBgm, _path);
		src.volume = vol;
		src.loop = loop;
		src.Play();
	}

	public void PauseBgm(string _name)
	{
		string szName = GetClipName(_name);
		AudioSource src;
		if (m_dicBgm.TryGetValue(szName, out src) && src.isPlaying)
		{
			src.Pause();
			m_setPausedBgm.Add(szName);
		}
	}

	/// <summary>
	/// False when nothing is paused under that name.
	/// </summary>
	public bool ResumeBgm(string _name)
	{
		string szName = GetClipName(_name);
		if (false == m_setPausedBgm.Remove(szName))
			return false;

		m_dicBgm[szName].UnPause();
		return true;
	}

	public void StopBgm(string _name)
	{
		string szName = GetClipName(_name);
		AudioSource src;
		if (m_dicBgm.TryGetValue(szName, out src))
			src.Stop();
		m_setPausedBgm.Remove(szName);
	}

	public bool IsPlayingBgm(string _path)
	{
		AudioSource src;
		return m_dicBgm.TryGetValue(GetClipName(_path), out src) && src.isPlaying;
	}

	//------------------------------------------------------------------
	// 효과음
	//------------------------------------------------------------------
	public void PlayEff(string _path, bool loop)
	{
		AudioSource src = GetSource(m_dicEff, _path);
		src.loop = loop;
		src.Play();
	}

	public void StopEff(string _name)
	{
		AudioSource src;
		if (m_dicEff.TryGetValue(GetClipName(_name), out src))
			src.Stop();
	}
}
