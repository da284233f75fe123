using UnityEngine;

public class PlayGlobalSound : MonoBehaviour {

	public SoundLibrary sound_to_play;
	
	/// <summary>
	/// Runs on every enable, so each reuse of a pooled object plays the sound again.
	/// </summary>
	void OnEnable () {
		QF_GlobalSound.Play(sound_to_play);
	}
}
