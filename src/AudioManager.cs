using UnityEngine;

/// <summary>
/// Plays the game's sound effects through its AudioSource; clips holds one clip per ClipType, in
/// the enum's order.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager> {
	public enum ClipType { stranger, strangerUnprompted, success, canceled, missed }

	public AudioSource source;
	public AudioClip[] clips;

	public void PlayClip (ClipType type) {
		source.PlayOneShot(clips[(int)type]);
	}
}
