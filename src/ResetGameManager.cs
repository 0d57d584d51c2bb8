/*
 * Restarts pregame setup when this object wakes, but only once the game manager reports that it is
 * instantiated.
 */
using UnityEngine;

public class ResetGameManager : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        if (GameManager.instance.instantiated)
        {
            GameManager.instance.Pregame();
        }
    }
	

}
