/*
 * Grows its object from zero to MaxScale, plays the missed clip once after LineTime, then shrinks
 * and destroys the object after OnDuration.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAnims : MonoBehaviour {

    public Vector3 MaxScale;

    float time;

    public float OnDuration = 3.0f;

    public float LineTime = 1.5f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;

        // time squared times 4 reaches 1 at half a second, so the grow-in takes 0.5 s.
        transform.localScale = Vector3.Lerp(new Vector3(0, 0, 0), MaxScale * targetScale, Mathf.Min(time * time * 4.0f, 1.0f));
        if (!lineDelivered && time > LineTime)
        {
            lineDelivered = true;
            AudioManager.instance.PlayClip(AudioManager.ClipType.missed);
        }

        if (time > OnDuration)
        {
            // At 3 per second, targetScale falls from 1 to 0 in about a third of a second.
            targetScale -= Time.deltaTime * 3.0f;
        }

        if (targetScale <= 0)
        {
            Destroy(gameObject);
        }
	}

    float targetScale = 1;

    bool lineDelivered = false;

}
