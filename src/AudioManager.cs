/*
 * Loads every sound effect, and optionally one random looping fight track, then offers static
 * helpers that play clips on four audio sources picked by the effect's name prefix. Start must run
 * before any Play call, since it fills the sound table and creates the sources.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AudioManager : MonoBehaviour {
	public bool playRandom;
	public static Dictionary<SFX, AudioClip[]> sounds;
	public static AudioSource audioBean, audioNormal, audioAssets, audioUI;
	public static IEnumerator fallShortSound;
	private AudioSource musicSource;

	private void Start() {
		sounds = new Dictionary<SFX, AudioClip[]>();

		bool playMusic = bool.Parse(PlayerPrefs.GetString(Data.musicPref, "true"));
		if (playMusic && playRandom) {
			musicSource = gameObject.AddComponent<AudioSource>();
			AudioClip[] fightMusic = Resources.LoadAll<AudioClip>("SFX/Music/Fight");
			musicSource.loop = true;
			musicSource.clip = fightMusic[UnityEngine.Random.Range(0, fightMusic.Length)];
			musicSource.volume = 0.6f;
			musicSource.Play();
		}

		SFX[] sfxs = (SFX[])Enum.GetValues(typeof(SFX));
		foreach (SFX sfx in sfxs) {
			string name = Enum.GetName(typeof(SFX), sfx);
            // Underscores become folder separators, so Fight_Kick loads every clip under
            // SFX/Fight/Kick.
            sounds.Add(sfx, Resources.LoadAll<AudioClip>("SFX/" + name.Replace('_', '/')));
		}

		audioNormal = gameObject.AddComponent<AudioSource>();
		audioBean = gameObject.AddComponent<AudioSource>();
		audioAssets = gameObject.AddComponent<AudioSource>();
		audioUI = gameObject.AddComponent<AudioSource>();

		// Every effect whose name starts with Bean plays through this source at a higher pitch.
		audioBean.pitch = 1.3f;
	}

	public static void Play(SFX sfx, int index = -1) {
		AudioClip[] sounds = AudioManager.sounds[sfx];
		string name = Enum.GetName(typeof(SFX), sfx);
		// An index of -1 picks a random clip from the effect's set; any other index is used as
		// given.
		int clipIndex = index == -1 ? UnityEngine.Random.Range(0, sounds.Length) : index;
		if (name.StartsWith("Bean"))
			audioBean.PlayOneShot(sounds[clipIndex]);
		else if (name.StartsWith("UI_Game"))
			audioUI.PlayOneShot(sounds[clipIndex]);
		else
			audioNormal.PlayOneShot(sounds[clipIndex]);
	}

	public static void PlayAsset(AudioClip clip) {
		audioAssets.PlayOneShot(clip);
	}

	/// <summary>
	/// Attack codes other than 0, 1 and 2 play nothing.
	/// </summary>
	public static void PlayAttack(int attack) {
		switch (attack) {
			case 0: Play(SFX.Fight_Kick); break;
			case 1: Play(SFX.Fight_Middle); break;
			case 2: Play(SFX.Fight_Punch); break;
		}
	}
	public static void PlayFallShort() {
		// The "fall short" sound effect can be called a multitude of times in a very short period of time by a grenade-throwing player.
		// Limit the sound effect to only playing once every 0.2 seconds.
		if (fallShortSound == null) {
			fallShortSound = PlayFallShortRoutine();
			// The coroutine runs on the Game instance, so that object must exist when this is
			// called.
			Game.self.StartCoroutine(fallShortSound);
		}
	}

	private static IEnumerator PlayFallShortRoutine() {
		Play(SFX.Fight_FallShort);
		yield return new WaitForSeconds(0.2f);
		// Clearing the handle 0.2 seconds after playing lets the next call start the sound again.
		fallShortSound = null;
	}
}
