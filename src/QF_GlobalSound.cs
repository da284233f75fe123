using UnityEngine;

public class QF_GlobalSound : MonoBehaviour {

	static QF_GlobalSound instance;

	/// <summary>
	/// One clip for each SoundLibrary entry, in the enum's order.
	/// </summary>
	public AudioClip[] clips;

	void Awake () {
		instance = this;
	}

	public static void Play (SoundLibrary sound) {
		instance.audio.PlayOneShot(instance.clips[(int)sound]);
	}
}
