/*
 * Gives each configured sound its own AudioSource in Awake, copying its clip, volume, pitch and
 * spatial blend, then plays, stops or queries those sources by name.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public Sound[] sounds;
	[SerializeField] bool SpacialBlend;

	void Awake()
	{
		foreach(Sound s in sounds)

		{
			s.source = gameObject.AddComponent<AudioSource>();
			s.source.clip = s.clip;
			s.source.volume = s.volume;
			s.source.pitch = s.pitch;
			s.source.spatialBlend = s.SpatialBlend;
		}
	}

	public void Play(string name)
	{
		foreach(Sound s in sounds)
		{
			// Every matching entry plays, so duplicate names start several sources; Stop and
			// newIsPlaying use only the first match.
			if(s.name == name)
				s.source.Play();
		}
	}

	public void Stop(string name)
	{
		Sound s = Array.Find(sounds, sound => sound.name == name);
		s.source.Stop();
	}

	public bool newIsPlaying(string name)
	{
		Sound s = Array.Find(sounds, sound => sound.name == name);
		return s.source.isPlaying;
	}
}

[Serializable]
public class Sound
{
	public string name;
	public AudioClip clip;

	[Range(0f, 1f)]
	public float volume;

	[Range(0.1f, 3f)]
	public float pitch;
	public float SpatialBlend;

	public AudioSource source;
}
