using UnityEngine;

public class SkinColor : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Reads the parent's skin color each frame; null leaves the current material.
        Material mat = transform.parent.gameObject.GetComponent<Person>().skinColor;
        if (mat != null)
        {
            GetComponent<Renderer>().material = mat;
        }
	}
}
