using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TextRandomizer : MonoBehaviour {

    public List<string> texts;
	// Use this for initialization
	void Start () {

        // Int Range excludes the upper bound, so any entry can be picked; an empty list throws.
        GetComponent<Text>().text = texts[Random.Range(0, texts.Count)];

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
