/*
 * Tracks the NPC being waved at, turns to face it each frame, and disables first-person movement
 * from StartWave until CompleteWave delivers the wave or CancelWave drops it.
 */
using UnityEngine;

public class MainPlayer : MonoBehaviour {
	public NPC waveTarget;
	
	public void Start() {
		GameManager.instance.playerCharacterInstance = this;
	} 

	public void StartWave(NPC _waveTarget) {
		waveTarget = _waveTarget;
		GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = false;
	}
	
	public void CompleteWave() {
		waveTarget.ReceiveWave();
		waveTarget = null;
		GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = true;
	}

	public void CancelWave() {
		GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = true;
		waveTarget = null;
	}

	void Update() {
		if (waveTarget != null) {
			transform.LookAt(waveTarget.transform);
		}
	}
}
