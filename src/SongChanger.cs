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
	    // Strictly greater: a confidence equal to the threshold counts as gloomy.
	    if (MonoSingleton<GameManager>.instance.Confidence > ConfidenceThreshold)
        {
            happy.mute = false;
            sad.mute = true;
            GetComponent<Skybox>().material = lightSkybox;
            // Blur is only switched off in the cheerful branch; the gloomy branch never re-enables
            // it.
            UnityStandardAssets.ImageEffects.MotionBlur blur = GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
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
        }
	}
}
