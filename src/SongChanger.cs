using UnityEngine;

public class SongChanger : MonoBehaviour {

    public AudioSource happy;
    public AudioSource sad;
    public Light light;
    public Material lightSkybox;
    public Material darkSkybox;

    public float ConfidenceThreshold = 10.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // Blur goes with the gloom: off in the cheerful branch, on in the gloomy one.
	    UnityStandardAssets.ImageEffects.MotionBlur blur = GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
	    // Strictly greater: a confidence equal to the threshold counts as gloomy.
	    if (GameManager.instance.Confidence > ConfidenceThreshold)
        {
            happy.mute = false;
            sad.mute = true;
            GetComponent<Skybox>().material = lightSkybox;
            if (blur != null)
            {
                blur.enabled = false;
            }
        }
        else
        {
            happy.mute = true;
            sad.mute = false;
            GetComponent<Skybox>().material = darkSkybox;
            if (blur != null)
            {
                blur.enabled = true;
            }
        }
	}
}
