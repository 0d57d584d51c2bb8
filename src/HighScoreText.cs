using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the best score so far in whole seconds, rounded down.
/// </summary>
public class HighScoreText : MonoBehaviour {
    
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        GetComponent<Text>().text = Mathf.Floor(GameManager.HighScore).ToString();
    }
}
