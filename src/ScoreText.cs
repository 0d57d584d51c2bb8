using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Floor drops the fractional score, so 12.9 shows as "12".
        GetComponent<Text>().text = Mathf.Floor(GameManager.instance.Score).ToString();
	}
}
