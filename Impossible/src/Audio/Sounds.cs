using UnityEngine;

namespace Impossible.Audio
{
	/// <summary>
	/// The game's sound player, on the object named "Sounds": the looping ambience (menu music)
	/// plays from the AudioSource on that object.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class Sounds : MonoBehaviour
	{

		private AudioSource ambience;

		public void Awake()
		{
			ambience = GetComponent<AudioSource>();
			ambience.loop = true;
		}

		public bool isAudioPlaying
		{
			get { return ambience.isPlaying; }
		}

		public void StartAmbience()
		{
			ambience.Play();
		}

		public void StopAmbience()
		{
			ambience.Stop();
		}

		/// <summary>
		/// Volume from 0 (silent) to 1 (full).
		/// </summary>
		public void SetAmbienceVolume(double volume)
		{
			ambience.volume = (float) volume;
		}

	}
}
