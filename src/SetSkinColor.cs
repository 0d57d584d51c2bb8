using UnityEngine;

public class SetSkinColor : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Written every frame; the parent must carry a Person component.
        transform.parent.gameObject.GetComponent<Person>().skinColor = skinColor;
	}

    public Material skinColor;
}
