/*
 * Spawns NPCs on a circle around a center point while the game is playing, and fades and removes
 * them on request. Start moves this object to the center and replaces the center with a new child
 * transform. SpawnRandom then turns that child to a random heading to pick each spawn point. After
 * each spawn, Update rolls the next wait from a range that shifts with the score. DestroyNPC runs
 * a coroutine that fades every child renderer, then destroys the NPC and drops it from the tracked
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnManager : MonoBehaviour {

    public NPC spawnPrefab;
    float spawnFrequency;

    public Transform center;

    float spawnTimeMarker;

    public float cantWalkAngleMin;
    public float cantWalkAngleMax;

    public float timeToFade = 0.5f;

    public float walkRangeArouncCantWalkAngle = 30.0f;
    public int maxCharsOnScreen = 5;

    List<NPC> currentNPCs = new List<NPC>();

	// Use this for initialization
	void Start () {
        spawnFrequency = GameManager.instance.spawnFrequencyMin;
        transform.position = center.position;
        // SpawnRandom rotates a new child with zeroed angles, so the transform assigned in the
        // inspector is left unrotated.
        GameObject centerGO = new GameObject("Center");
        centerGO.transform.parent = transform;
        centerGO.transform.position = center.position;
        center = centerGO.transform;
        center.eulerAngles = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {
        if (!GameManager.instance.GameIsPlaying)
        {
            return;
        }
        
        // SpawnRandom resets spawnTimeMarker, so each wait counts from the last spawn. The marker
        // starts at 0, so the first spawn comes once Time.time reaches spawnFrequencyMin.
        if (Time.time >= spawnTimeMarker + spawnFrequency)
        {
            SpawnRandom();
            float minvalue = GameManager.instance.spawnFrequencyMin + GameManager.instance.Score * GameManager.instance.spawnFrequencyMinLevelInterval;
            minvalue = Mathf.Max(0, minvalue);
            float rand = Random.Range(0.0f, 1.0f);
            // Cubing rand biases the wait toward minvalue. For example, rand 0.5 gives 0.125, so
            // the wait lands an eighth of the way from minvalue to the upper bound. That upper
            // bound never drops below spawnFrequencyMaxLowest.
            spawnFrequency = Mathf.Lerp(minvalue, Mathf.Max(GameManager.instance.spawnFrequencyMax + GameManager.instance.Score * GameManager.instance.spawnFrequencyMaxLevelInterval, GameManager.instance.spawnFrequencyMaxLowest), rand * rand * rand);
            Debug.Log(Mathf.Max(GameManager.instance.spawnFrequencyMax + GameManager.instance.Score * GameManager.instance.spawnFrequencyMaxLevelInterval, GameManager.instance.spawnFrequencyMaxLowest));
        }
    }

    public void DestroyNPC (NPC toDestroy)
    {
        StartCoroutine(DestroyNPCEnumerator(toDestroy));
    }

    IEnumerator DestroyNPCEnumerator (NPC toDestroy)
    {
        Renderer[] rs = toDestroy.GetComponentsInChildren<Renderer>();
        Dictionary<Renderer, float> startAlphaRendererDict = new Dictionary<Renderer, float>();
        foreach (Renderer r in rs)
        {
            // Each renderer's starting alpha is stored so that its fade runs from its own value
            // down to 0.
            startAlphaRendererDict[r] = r.material.color.a;
        }


        float fadeStartTime = Time.time;
        while (Time.time < fadeStartTime + timeToFade)
        {
            foreach (Renderer r in rs)
            {
                Color c = r.material.color;
                Color newColor = new Color(c.r, c.g, c.b, Mathf.Lerp(startAlphaRendererDict[r], 0, (Time.time - fadeStartTime) / timeToFade));
                r.material.color = newColor; 
            }
            // Every renderer fades a step each frame.
            yield return null;
                
        }
        // The NPC leaves the tracked list only after the fade has ended.
        currentNPCs.Remove(toDestroy);
        Destroy(toDestroy.gameObject);
    }

    void SpawnRandom ()
    {
        // With integer arguments the heading is a whole degree from 0 to 359.
        float rand = Random.Range(0, 360);
        Vector3 angle = center.eulerAngles;
        angle.y = rand;
        center.eulerAngles = angle;

        Vector3 pos = center.position + center.forward * GameManager.instance.spawnRadius;
        GameObject go = Instantiate(spawnPrefab.gameObject, pos, Quaternion.identity);
        go.SetActive(true);
        NPC npc = go.GetComponent<NPC>();
        currentNPCs.Add(npc);
        go.transform.LookAt(transform);
        float basecorrection = go.transform.eulerAngles.y;
        // l lies in the band below cantWalkAngleMin and r lies in the band above cantWalkAngleMax.
        // Each band is walkRangeArouncCantWalkAngle wide, so the turn never falls strictly between
        // the two limits.
        float l = Random.Range(cantWalkAngleMin - walkRangeArouncCantWalkAngle, cantWalkAngleMin);
        float r = Random.Range(cantWalkAngleMax, cantWalkAngleMax + walkRangeArouncCantWalkAngle);
        // The integer range leaves out 3, so the result is 1 or 2 and each side has even odds.
        float finalcorrection = Random.Range(1, 3) == 1 ? l : r;
        angle = go.transform.eulerAngles;
        angle.y = basecorrection + finalcorrection;
        go.transform.eulerAngles = angle;
        spawnTimeMarker = Time.time;
    }
}
