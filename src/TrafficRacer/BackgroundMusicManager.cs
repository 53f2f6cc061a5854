/*
 * Plays menu or random game music from GameConstructor through one AudioSource on an object kept
 * across scenes, applies the stored music and sound flags as volumes after each track change, and
 * fades music in or out with a coroutine.
 */
using UnityEngine;
using System.Collections;
using CyneVik.GameConstructor;

namespace TrafficRacer{

	public class BackgroundMusicManager : MonoBehaviour
	{

		public static BackgroundMusicManager Instance;

		private AudioSource musicAudioSource;
		private int gameMusicIndex;

		void Awake(){
			// Only the first instance persists; later copies destroy themselves immediately.
			if (Instance != null){
				DestroyImmediate (gameObject);
			}
			else{
				DontDestroyOnLoad (gameObject);
				Instance = this;
				
				musicAudioSource = GetComponent<AudioSource>();
				SetMenuMusic();
			}
		}
		
		public void SetGameMusic(){
			gameMusicIndex = Random.Range(0, GameConstructor.Instance.gameMusic.Length);
			Play(GameConstructor.Instance.gameMusic[gameMusicIndex]);

			UpdateVolumeFromSettings();
		}
		
		private void UpdateVolumeFromSettings(){
			// Music ignores the listener volume, so the sound flag mutes effects without touching
			// music, which follows music_on.
			musicAudioSource.ignoreListenerVolume = true;
			musicAudioSource.volume = PlayerPrefsX.GetInt("music_on");
			AudioListener.volume = PlayerPrefsX.GetInt("sound_on");
		}
		
		public void Play(AudioClip audioClip){
			musicAudioSource.clip = audioClip;
			musicAudioSource.enabled = true;
			musicAudioSource.Play();
		}
		
		public void SetMenuMusic (){
			// Restarts only when nothing is playing or another clip is loaded, so reopening the
			// menu keeps the current menu track going.
			if (!musicAudioSource.isPlaying || musicAudioSource.clip != GameConstructor.Instance.menuMusic) {
				Play(GameConstructor.Instance.menuMusic);
				UpdateVolumeFromSettings();
			}
		}
		
		public void FadeIn (){
			if (PlayerPrefs.GetInt("music_on") == 1){
				StartCoroutine(FadeAudio(1.0f, Fade.In));
			}
		}
		
		public void FadeOut (){
			if (PlayerPrefs.GetInt("music_on") == 1) {
				StartCoroutine(FadeAudio(1.0f, Fade.Out));
			}
		}
		
		private IEnumerator FadeAudio(float time, Fade fadeType){
			float start = fadeType == Fade.In ? 0.0f : 1.0f;
			float end = fadeType == Fade.In ? 1.0f : 0.0f;
			
			float i = 0.0f;
			float step = 1.0f / time;
			while (i <= 1.0f){
				// i advances by deltaTime divided by time: with time 1 and 0.02-second frames it
				// grows by 0.02 per pass, ending after about 50 passes.
				i += step * Time.deltaTime;
				musicAudioSource.volume = Mathf.Lerp(start, end, i);
				yield return new  WaitForSeconds(step * Time.deltaTime);
			}
		}

		private enum Fade
		{
			In,
			Out
		}
	}

}
