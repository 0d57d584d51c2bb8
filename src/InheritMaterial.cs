using UnityEngine;

/// <summary>
/// Keeps this renderer's material matched to its parent's renderer each frame.
/// </summary>
public class InheritMaterial : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        Material initMat = transform.parent.gameObject.GetComponent<Renderer>().material;
        if (initMat) {
            GetComponent<Renderer>().material = initMat;
        }
    }
}
