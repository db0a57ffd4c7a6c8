/*
 * Plays clips from Clips through a pool of AudioSource components kept on this object.
 * PlayOneVolume takes the last pooled source or adds a new one. Update returns non-looping sources
 * to the pool once they stop, while looping ones stay out of it until they are passed to
 * RecycleAudio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SoundList
{
	public enum ID
	{
		SND_RAGE = 21,
	}
}

[AddComponentMenu("TPScript/Class/SoundControl")]
public class SoundControl : MonoBehaviour
{
	public AudioClip[] Clips;

	List<AudioSource> freeSources = new List<AudioSource>();
	List<AudioSource> oneShots = new List<AudioSource>();
	List<AudioSource> fading = new List<AudioSource>();

	void Awake()
	{
		TPUnity.SafeDieClear<SoundControl>(ref TPBase.SoundObject, this);
	}

	public AudioSource PlayOne(int id)
	{
		return PlayOneVolume(id, 1f, false);
	}

	public AudioSource PlayOne(int id, bool loop)
	{
		return PlayOneVolume(id, 1f, loop);
	}

	public AudioSource PlayOneVolume(int id, float volume)
	{
		return PlayOneVolume(id, volume, false);
	}

	public AudioSource PlayOneVolume(int id, float volume, bool loop)
	{
		AudioSource s;
		int last = freeSources.Count - 1;
		if(last >= 0)
		{
			s = freeSources[last];
			freeSources.RemoveAt(last);
		}
		else
		{
			s = gameObject.AddComponent<AudioSource>();
		}
		s.clip = Clips[id];
		s.loop = loop;
		s.volume = volume;
		s.pitch = 1f;
		s.Play();
		if(!loop)
			oneShots.Add(s);
		return s;
	}

	public void RecycleAudio(AudioSource s)
	{
		// The Contains check keeps a source from entering the pool twice and later being handed to
		// two callers.
		if(s == null || freeSources.Contains(s))
			return;
		oneShots.Remove(s);
		fading.Remove(s);
		s.Stop();
		s.clip = null;
		freeSources.Add(s);
	}

	public void StopAndRecycle(AudioSource s)
	{
		RecycleAudio(s);
	}

	IEnumerator Thread_FadeOut(AudioSource s, float time)
	{
		if(s == null)
			yield break;
		float from = s.volume;
		float pass = 0f;
		fading.Add(s);
		// The loop ends early once the source stops or RecycleAudio drops it from fading, and only
		// a source still in fading is stopped; from volume 0.8 over 2 seconds, 1 second in gives
		// 0.8 * 0.5 = 0.4.
		while(pass < time && s.isPlaying && fading.Contains(s))
		{
			pass += Time.deltaTime;
			s.volume = from * (1f - Mathf.Clamp(pass / time, 0f, 1f));
			yield return null;
		}
		if(fading.Remove(s))
			s.Stop();
	}

	public Coroutine FadeOut(MonoBehaviour owner, AudioSource s, float time)
	{
		return owner.StartCoroutine(Thread_FadeOut(s, time));
	}

	void Update()
	{
		// Runs backwards because RecycleAudio removes entries from oneShots during the loop.
		for(int i = oneShots.Count - 1; i >= 0; i--)
		{
			if(!oneShots[i].isPlaying)
				RecycleAudio(oneShots[i]);
		}
	}
}
