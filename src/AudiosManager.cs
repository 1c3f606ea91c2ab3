/*
 * Holds named sound clips, each with its own volume, and plays one by name at the main camera's
 * position unless iMute is set. Start also sizes the orthographic camera and publishes the static
 * instance that other scripts call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudiosManager : MonoBehaviour
{
    [System.Serializable]
	public class SoundGroup
	{
		public string soundName;
		public AudioClip audioClip;		
		[Range(0, 1)]
		public float volume = 0.75f;
	}

	public List<SoundGroup> musicClips = new List<SoundGroup>();

	public bool iMute;

	public static AudiosManager instance;
	
	public void Start()
	{
        // Integer math is used until the final 0.5: with a height of 1920 and a width of 1080,
        // 2220 * 1920 / 1080 is 3946, which gives a size of 1973.
        Camera.main.orthographicSize = ((Screen.height + 300) * Screen.height / Screen.width) * 0.5f;
        instance = this;
	}

	public void PlayingSound(string _soundName)
	{
		if (!iMute)
		{
			AudioSource.PlayClipAtPoint(musicClips[FindSound(_soundName)].audioClip, Camera.main.transform.position, musicClips[FindSound(_soundName)].volume);
		}
	}

	/// <summary>
	/// A linear search by name. When no name matches, the loop runs out and the result equals
	/// musicClips.Count.
	/// </summary>
	int FindSound(string _soundName)
	{
		int iCount;

		for (iCount = 0; iCount < musicClips.Count; iCount++)
		{
			if (musicClips[iCount].soundName == _soundName)
			{
				return iCount;
			}
		}

		return iCount;
	}
}
