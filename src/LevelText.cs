using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current level from the manager each frame.
/// </summary>
public class LevelText : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        GetComponent<Text>().text = "Level " + GameManager.instance.Level;
	}
}
