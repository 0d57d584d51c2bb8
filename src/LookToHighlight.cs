/*
 * Handles aiming and the player's wave each frame. When no wave is running, it raycasts from the
 * screen centre and attaches highlightIndicator to an NPC that has not yet received a wave. A
 * Fire1 press then starts a wave by setting GameManager.waving and MainPlayer's target. During the
 * wave it slows time, zooms the camera onto the target and spins the hand. After
 * mainCharacterWaveTime the wave completes, while releasing Fire1 first cancels it. Completion
 * plays a hand-shake for mainCharacterSuccessAnimTime.
 */
using UnityStandardAssets.Cameras;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LookToHighlight : MonoBehaviour {
    public KeyCode waveKey;

    public NPC highlightedObject;
    public GameObject highlightIndicator;
    
    public bool waving = false;
	public bool successAnim = false;
	
	private float waveStart;
    private float zoomSpeed;

    public float zoomBufferHeight;

    private float initialFOV;

	private float successAnimStart = 0f;

    /// <summary>
    /// The vertical FOV that frames the target's combined renderer bounds plus zoomBufferHeight is
    /// 2·atan(h/2/d); h 2 and d 10 give about 11.4°. It needs a non-null waveTarget.
    /// </summary>
    private float programaticTargetFOV {
        get {
            NPC npcInstance = GameManager.instance.playerCharacterInstance.waveTarget;
            Bounds bounds = new Bounds();
            foreach (Renderer render in npcInstance.gameObject.GetComponentsInChildren<Renderer>()) {
                bounds.Encapsulate(render.bounds);
            }
            float heightSize = bounds.size.y + zoomBufferHeight;
            float distance = Vector3.Distance(GameManager.instance.playerCharacterInstance.transform.position, npcInstance.transform.position);
            return 2f * Mathf.Atan(heightSize * 0.5f / distance) * Mathf.Rad2Deg;
        }
    }

    void Start() {
        initialFOV = Camera.main.fieldOfView;
    }

	// Update is called once per frame
	void Update () {
		if (!GameManager.instance.waving) {
			Ray ray = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));
			RaycastHit hit;
		    if (Physics.Raycast(ray, out hit)) {
				Transform objectHit = hit.transform;
				highlightedObject = objectHit.GetComponent<NPC>();
				// The indicator is shown by parenting it at scale 1 and hidden by ClearHighlight
				// at scale 0.
				if (highlightedObject != null && !highlightedObject.waveReceived) {
					highlightIndicator.transform.SetParent(highlightedObject.transform, false);
					highlightIndicator.transform.localScale = new Vector3(1, 1, 1);
				} else {
					ClearHighlight();
				}
		    } else {
				ClearHighlight();
		    }
		}

		if (GameManager.instance.waving) {
			if (highlightedObject != null) {
			    // Pushing the NPC's waveStartTime forward keeps the player's wave time out of the
			    // NPC's waveLength window and its measured reaction time.
			    highlightedObject.waveStartTime += Time.deltaTime;
			}

			Camera camera = GameManager.instance.playerCharacterInstance.GetComponentInChildren<Camera>();
            Time.timeScale = GameManager.instance.waveTimeScale;
            // Eases 20% of the way to the target FOV each frame.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, programaticTargetFOV, 0.2f);
            // Time.time is scaled, so with waveTimeScale 0.5 a 1 s wave lasts 2 real seconds.
            if (Time.time > waveStart + GameManager.instance.mainCharacterWaveTime) {
				GameManager.instance.playerCharacterInstance.CompleteWave();
				successAnimStart = Time.time;
				successAnim = true;
				Time.timeScale = 1;
				Camera.main.fieldOfView = initialFOV;
				GameManager.instance.waving = false;
			} else {
				if (Input.GetButtonUp("Fire1")) {
                    WaveCancel();
				}
			}
			GameManager.instance.PlayerHandInstance.transform.Rotate(new Vector3(0, 0, -1));
        } else {
		    // highlightedObject here is the one chosen by the raycast earlier in this frame.
		    if (highlightedObject != null && Input.GetButtonDown("Fire1")) {
				waveStart = Time.time;
				GameManager.instance.waving = true;
				GameManager.instance.playerCharacterInstance.StartWave(highlightedObject);
                GameManager.instance.PlayerHandInstance.transform.rotation = Quaternion.Euler(0, 0, 90);
            }
		}

		if (successAnim) {
			GameManager.instance.PlayerHandInstance.transform.localScale = Vector3.Lerp(GameManager.instance.PlayerHandInstance.transform.localScale, new Vector3(1, 1, 1), 0.3f);
			GameManager.instance.PlayerHandInstance.transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(Time.time * 30) * 30);
			if (Time.time > successAnimStart + GameManager.instance.mainCharacterSuccessAnimTime) {
				successAnim = false;
				GameManager.instance.PlayerHandInstance.transform.rotation = Quaternion.Euler(0, 0, 90);
			}
		}
	}

	/// <summary>
	/// Also called by a despawning NPC, so the indicator is detached and not destroyed with that
	/// NPC.
	/// </summary>
	public void ClearHighlight() {
		highlightedObject = null;
		highlightIndicator.transform.SetParent(null, false);
		highlightIndicator.transform.localScale = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Undoes every change made at wave start and plays the cancel sound.
    /// </summary>
    public void WaveCancel() {
        Time.timeScale = 1;
        Camera.main.fieldOfView = initialFOV;
        GameManager.instance.waving = false;
        GameManager.instance.playerCharacterInstance.CancelWave();
        GameManager.instance.PlayerHandInstance.transform.rotation = Quaternion.Euler(0, 0, 90);
        AudioManager.instance.PlayClip(AudioManager.ClipType.canceled);
    }
}
