using UnityEngine;

public class TranslateOnSpawn : MonoBehaviour {

    float time;
    public Vector3 velocity = Vector3.forward;

    public float duration = 5.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;
        // Motion stops after duration seconds; time keeps counting but has no other effect.
        if (time < duration)
        {
            transform.Translate(velocity * Time.deltaTime);
        }
	}
}
