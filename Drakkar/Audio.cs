// Sounds: a SoundFX is a clip with its volume and pitch; an AudioManager plays them on its own channels.
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Drakkar
{
	[Serializable]
	public class SoundFX
	{
		public AudioClip Clip;
		public float Volume = 1f;
		public float Pitch = 1f;
	}

	/// <summary>Channels are AudioSources added to the object. PlaySound restarts a channel; AddSound mixes in (with no channel: a free one of the auto range).</summary>
	public class AudioManager
	{
		readonly AudioSource[] channels;
		int autoFirst, autoLast, autoNext;

		public AudioManager(GameObject owner, int count)
		{
			channels = new AudioSource[count];
			for (int i = 0; i < count; i++)
				channels[i] = owner.AddComponent<AudioSource>();
			autoLast = count - 1;
		}

		public void SetAutoChannelRange(int first, int last)
		{
			autoFirst = autoNext = first;
			autoLast = last;
		}

		public void PlaySound(SoundFX fx, int channel = 0)
		{
			if (fx == null || fx.Clip == null)
				return;
			AudioSource s = channels[channel];
			s.clip = fx.Clip;
			s.volume = fx.Volume;
			s.pitch = fx.Pitch;
			s.Play();
		}

		public void AddSound(SoundFX fx, int channel)
		{
			if (fx != null && fx.Clip != null)
				channels[channel].PlayOneShot(fx.Clip, fx.Volume);
		}

		public void AddSound(SoundFX fx)
		{
			int ch = -1;
			for (int i = autoFirst; i <= autoLast && ch < 0; i++)
				if (!channels[i].isPlaying)
					ch = i;
			if (ch < 0)
			{
				ch = autoNext;
				autoNext = autoNext >= autoLast ? autoFirst : autoNext + 1;
			}
			PlaySound(fx, ch);
		}

		public void PlayRandomSound(SoundFX[] fx, int channel = 0)
		{
			if (fx != null && fx.Length > 0)
				PlaySound(fx[Random.Range(0, fx.Length)], channel);
		}

		public void AddRandomSound(SoundFX[] fx, int channel)
		{
			if (fx != null && fx.Length > 0)
				AddSound(fx[Random.Range(0, fx.Length)], channel);
		}
	}
}
