using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each entry of Parts is one option for a body slot; PersonData.Attributes picks one index per
/// slot.
/// </summary>
public class NPCAttribute : MonoBehaviour {
    public List<GameObject> Parts;

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
