/*
 * Controls one walking person. Start makes it a friend, taking an eligible index into
 * GameManager.Friends with chance friendChance, or a random stranger, and decides whether it will
 * wave. Update walks it forward, despawns it beyond spawnRadius after minSpawnTime, and launches
 * StartWave. StartWave waits a random delay, then Wave turns it, bobs and waves the arm until
 * waveLength passes or ReceiveWave fires, and turns back. The static friendsWaving count limits
 * simultaneous friend waves across all NPCs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPC : MonoBehaviour {

	public bool waveReceived = false;
	// suicide flag
	private bool destroyCalled = false;

	private Vector3 initialLocation;

	public float movementSpeed;

	private float instantiateTime = 0;

	public float friendChance = .5f;

	// dont despawn earlier than minSpawnTime sec after spawn
	public float minSpawnTime = 4;
	
	private bool _waving = false;

	public float notFriendWillWavePercentage = 50;

	/// <summary>
	/// Child colliders are on only while waving, so the player's raycast can only hit a waving NPC.
	/// </summary>
	private bool waving {
		get {
			return _waving;
		}
		set {
			_waving = value;
			foreach (Collider collider in GetComponentsInChildren<Collider>()) {
				collider.enabled = value;
			}
		}
	} 
	
	private static int _friendsWaving = 0;
	public static int friendsWaving {
		get {
			return _friendsWaving;
		}
		set {
		    Debug.Log("FRIENDS WAVING: " + value);
			_friendsWaving = value;
		}
	}
	
	/// <summary>
	/// Requires no wave received yet, a free slot under maxFriendsWavingAtOnce for friends, and a
	/// head renderer visible to some camera.
	/// </summary>
	public bool CanWave {
		get {
			bool canWave = false;
			if (waveReceived) {
				return false;
			}
			if (friendId >= 0 && friendsWaving >= maxFriendsWavingAtOnce) {
				return false;
			}
			Person person = GetComponent<Person>();
			if (person.head.isVisible) {
				canWave = true;
			}
			return canWave;
		}
	}
	
	public float waveLength = 3;
	public int maxFriendsWavingAtOnce = 1;

	private Vector3 initialDirection;
	
	public float rotateSpeed = 3;

	/// <summary>
	/// -1 means a stranger; otherwise it is an index into GameManager.Friends and SpawnedFriends.
	/// </summary>
	public int friendId = -1;
	
	public int outroType;
	public float outroStartTime = -1;

    private bool willWave = false;
    private bool preparingWave = false;
	public bool waved = false;
	public float waveStartTime;

    public float randomizedTimeToWaveAfterEnteringCamera = 5;
	public float randomizedWaveTimeFriends = 5;
	void Start () {
		waving = false;
		instantiateTime = Time.time;
		initialLocation = transform.position;
		initialDirection = transform.TransformDirection(transform.forward);
		
		List<int> spawnableFriends = new List<int>();
		// Without duplicates, each friend not flagged as spawned is eligible. With duplicates,
		// every friend is eligible while the on-screen count is below numTotalFriends, and none
		// are once it is reached.
		for (int i = 0; i < GameManager.instance.Friends.Count; i++) {
			if (!GameManager.instance.allowDuplicateFriends) {
				if (!GameManager.instance.SpawnedFriends[i]) {
					spawnableFriends.Add(i);
				}
			} else {
				if (GameManager.instance.numFriendsCurrentlyOnScreen < GameManager.instance.numTotalFriends) {
					spawnableFriends.Add(i);
				}
			}
		}
		Person person = GetComponent<Person>();
		if (spawnableFriends.Count > 0 && UnityEngine.Random.Range(0f, 1f) < friendChance) {
		    friendId = spawnableFriends[UnityEngine.Random.Range(0, spawnableFriends.Count)];
		    person.SetPersonData(GameManager.instance.Friends[friendId]);
		    GameManager.instance.SpawnedFriends[friendId] = true;
			GameManager.instance.numFriendsCurrentlyOnScreen++;
			Debug.Log("ADDING FRIEND: now " + GameManager.instance.numFriendsCurrentlyOnScreen);
		} else {
			person.SetPersonData(PersonData.CreateRandom(GameManager.instance.Friends));
		}

        if (friendId == -1) {
            // Integer Range excludes the max, so rand is 0 to 99; with the default 50, 50 of the
            // 100 values wave.
            float rand = UnityEngine.Random.Range(0, 100);
            willWave = rand < notFriendWillWavePercentage;
        }
        else {
            willWave = true;
        }
	}
	
	// Update is called once per frame
	void Update () {
		// move 
		if (!waving) {
			transform.Translate(transform.forward * Time.deltaTime * movementSpeed, Space.World);
		}

		// Destroy takes effect at frame end, so this flag stops the friend slot being released
		// twice.
		if (destroyCalled) {
			return;
		}
		// despawn
		if (Time.time > instantiateTime + minSpawnTime && Vector3.Distance(transform.position, Vector3.zero) > GameManager.instance.spawnRadius) {
		    if (friendId >= 0) {
		        GameManager.instance.SpawnedFriends[friendId] = false;
		        GameManager.instance.numFriendsCurrentlyOnScreen--;
		        Debug.Log("FRIEND DESTROYED: NOW " + GameManager.instance.numFriendsCurrentlyOnScreen);
		    }
			FindObjectOfType<LookToHighlight>().ClearHighlight();
			Destroy(gameObject);
			destroyCalled = true;
		}
		
		// on spawn, friends wave
		if (willWave && !waved && !preparingWave) {
		    StartCoroutine(StartWave());
		}
	}
	
	void RotateTowards(Vector3 target) {
		var dir = target - transform.position;
        var step = rotateSpeed * Time.deltaTime;

        var newDir = Vector3.RotateTowards(transform.forward, dir, step, 0.0F);
        Debug.DrawRay(transform.position, newDir, Color.red);
        
        transform.rotation = Quaternion.LookRotation(newDir);
	}
	
	IEnumerator StartWave() {
	    if (!CanWave) {
	        yield break;
	    } else {
	        preparingWave = true;
	    }
        float waveRandomValue = friendId < 0 ? randomizedTimeToWaveAfterEnteringCamera : randomizedWaveTimeFriends;
        float waveTimeFromNow = UnityEngine.Random.Range(0, waveRandomValue);
        float startTime = Time.time;
        // && binds tighter than ||, so a running player wave keeps the NPC waiting even after its
        // delay; CanWave turning false stops the wait only when no player wave is running.
        while (CanWave && Time.time < startTime + waveTimeFromNow || GameManager.instance.waving) {
            yield return null;
        }
        if (CanWave) {
            StartCoroutine(Wave());
        }
    }

	IEnumerator Wave() {
		waveStartTime = Time.time;
		waving = true;
		float angle = 1;
		Vector3 initRotation = this.transform.rotation.eulerAngles;
		if (friendId >= 0) {
			// Facing the origin makes the angle to (position − origin) 180°, so it turns until
			// within 1° of that.
			while (180 - Mathf.Abs(Vector3.Angle(this.transform.forward, this.transform.position - Vector3.zero)) > angle) {
                RotateTowards(Vector3.zero);
				yield return null;
			}
		} else {
			// Cubing a value in -1..1 pulls it toward 0 (0.5 becomes 0.125), so target points
			// cluster near the centre.
			Vector3 targetPosition = new Vector3(Mathf.Pow(UnityEngine.Random.Range(-1f, 1f), 3) * GameManager.instance.spawnRadius, 0, Mathf.Pow(UnityEngine.Random.Range(-1f, 1f), 3) * GameManager.instance.spawnRadius);
			while (180 - Mathf.Abs(Vector3.Angle(this.transform.forward, this.transform.position - targetPosition)) > angle) {
				RotateTowards(targetPosition);
				yield return null;
			}
		}
		// The turn back reuses this duration.
		float rotateTime = Time.time - waveStartTime;
		GameObject arm = GetComponent<Person>().arm;
		// Tilts 20° on z for the wave; the tilt is undone after the turn back.
		transform.Rotate(new Vector3(0, 0, 20));
		if (friendId >= 0) {
			friendsWaving++;
		}
		Vector3 initialPosition = this.transform.position;
		float offset = UnityEngine.Random.Range(0f, 1f);
		float offset2 = UnityEngine.Random.Range(0f, 1f);
		while (!waveReceived && Time.time < waveStartTime + waveLength) {
			arm.transform.localScale = Vector3.Lerp(arm.transform.localScale, new Vector3(1, 1, 1), 0.3f);
			arm.transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(Time.time * 30) * 30);
			// The bob height is |sin³| times 0.8 − 0.4·offset, so the peak is between 0.4 and 0.8
			// above the start.
			float sin = (Mathf.Sin(Time.time * 9f + 3 * offset2));
			this.transform.position = new Vector3(initialPosition.x, 
				Mathf.Lerp(this.transform.position.y, initialPosition.y + Mathf.Abs(sin * sin * sin) * (.8f - .4f * offset), 0.3f), 
				initialPosition.z);
			yield return null;

		}
		// An unanswered friend wave counts as missed, and the turn back then aims at the player's
		// yaw.
		if (!waveReceived && friendId >= 0) {
			GameManager.instance.AdjustWaveScore(false, 0, 0, true);
            initRotation = GameManager.instance.playerCharacterInstance.transform.eulerAngles;
        }
        
		float startRotateBackTime = Time.time;
        Vector3 thisRotation = this.transform.rotation.eulerAngles;
        float t = 0f;
        while (Time.time < startRotateBackTime + rotateTime) {
            this.transform.position = Vector3.Lerp(this.transform.position, initialPosition, 0.3f);
            arm.transform.localScale = Vector3.Lerp(arm.transform.localScale, new Vector3(0, 1, 1), 0.3f);
            // t runs from 0 to 1 over rotateTime.
            t += (Time.deltaTime) / rotateTime;
            Quaternion thisRot = this.transform.rotation;
            thisRot.eulerAngles = new Vector3(thisRot.eulerAngles.x, Mathf.Lerp(thisRotation.y, initRotation.y, t), thisRot.eulerAngles.z);
            transform.rotation = thisRot;
			yield return null;
		}
		waving = false;
		transform.Rotate(new Vector3(0, 0, -20));
		arm.transform.localScale = new Vector3(0, 0, 0);
		if (friendId >= 0) {
			friendsWaving--;
		}
		// waved stops Update from launching another wave.
		waved = true;
	}
	
	/// <summary>
	/// Reached through MainPlayer.CompleteWave; disables colliders so the NPC can't be targeted
	/// again.
	/// </summary>
	public void ReceiveWave() {
		waveReceived = true;
		foreach (Collider collider in GetComponentsInChildren<Collider>()) {
			collider.enabled = false;
		}
		if (friendId == -1) {
			GameManager.instance.AdjustWaveScore(false, 0, 0, false);
			
			if (waving) {
				AudioManager.instance.PlayClip(AudioManager.ClipType.stranger);
			} else {
				AudioManager.instance.PlayClip(AudioManager.ClipType.strangerUnprompted);
			}
			
			outroType = 0;
			outroStartTime = Time.time;
		} else {
			outroType = 1;
			outroStartTime = Time.time;
			// A friend that already finished waving is scored with the full waveLength, giving no
			// speed bonus; otherwise the time since waveStartTime is used.
			float waveTime = waved ? waveLength : Time.time - waveStartTime;
			AudioManager.instance.PlayClip(AudioManager.ClipType.success);
			GameManager.instance.AdjustWaveScore(true, waveTime, waveLength);
		}
	}
}
