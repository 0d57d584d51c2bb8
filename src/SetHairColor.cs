using UnityEngine;

public class SetHairColor : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Pushed every frame, so the parent Person always holds this material.
        transform.parent.gameObject.GetComponent<Person>().hairColor = hairColor;
	}

    public Material hairColor;
    
}
