/// <summary>
/// Sound names; each value's position indexes QF_GlobalSound.clips.
/// </summary>
public enum SoundLibrary {
	Sound_Explosion
}
