using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies the parent Person's hair material onto this renderer every frame.
/// </summary>
public class HairColor : MonoBehaviour {
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Update hair color
        Material initMat = transform.parent.gameObject.GetComponent<Person>().hairColor;
        if (initMat != null) {
            GetComponent<Renderer>().material = initMat;
        }
	}
}
