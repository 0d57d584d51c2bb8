/*
 * Runs the game's phases and scoring. Clicks move from the title screen to Pregame, which fills
 * Friends and lines up preview people, then to play. While playing, Update adds elapsed time to
 * Score and drains Confidence at a rate that grows with Score. It calls WinLevel when Confidence
 * passes a level-based threshold, or LoseLevel when it reaches zero. NPCs report wave outcomes
 * through AdjustWaveScore, which moves Confidence and spawns HUD feedback under HUDInstance.
 * Friends and SpawnedFriends are parallel lists indexed by NPC friendId, and after a win or loss a
 * click reloads the scene through LoadScene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;

public class GameManager : MonoSingleton<GameManager> {
    /// <summary>
    /// Static, so it keeps its value when LoadScene reloads the scene; LoseLevel raises it to the
    /// best Score reached.
    /// </summary>
    public static float HighScore = 0;

    /// <summary>
    /// Set at the end of Start, after PrePregame has built the HUD.
    /// </summary>
    public bool instantiated = false;

    // how far will they walk before despawning
    public float spawnRadius;

    /// <summary>
    /// Filled by MainPlayer.Start, or looked up with FindObjectOfType when still null; LoadScene
    /// nulls it.
    /// </summary>
    public MainPlayer playerCharacterInstance;

    // for duplicate prevention
    public bool allowDuplicateFriends;
    /// <summary>
    /// NPC adds one when a friend spawns and removes one on despawn; it is only compared with
    /// numTotalFriends when allowDuplicateFriends is true.
    /// </summary>
    public int numFriendsCurrentlyOnScreen = 0;

    public Person personPrefab;

    public bool GameIsPlaying = false;

    /// <summary>
    /// Slot i of this list supplies the Parts that PersonData.Attributes[i] indexes into.
    /// </summary>
    public List<NPCAttribute> Attributes;

    public GameObject HUD;
    public GameObject HUDInstance;

    public GameObject LoseUI, WinUI, PrePregameUI, PregameUI, PlayerHand;
    public GameObject LoseUIInstance, WinUIInstance, PregameUIInstance, PrePregameUIInstance, PlayerHandInstance;

    public GameObject SuccessfulWaveIndicator, FailedWaveIndicator, MissedWaveText, ScorePopup;
    public float scorePopupTime = 2f;

    public float Score;

    /// <summary>
    /// Copied into initialConfidence in Start and restored from it on each Pregame.
    /// </summary>
    public float Confidence = 3;

    /// <summary>
    /// The win line rises by ConfidenceWinConditionInterval per level: level 1 needs more than 3.5,
    /// level 3 more than 5.5.
    /// </summary>
    public float ConfidenceWinCondition = 3.5f;
    public float ConfidenceWinConditionInterval = 1f;

    /// <summary>
    /// Drain per second is this base, plus wavingBonusDrainMultiplier while waving, plus Ramp *
    /// Score^Exponent; at Score 100 that is 0.2 + 0.01 * 10 = 0.3, or 0.35 while waving.
    /// </summary>
    public float ConfidenceDrainMultiplier = 0.2f;
    public float ConfidenceDrainMultiplierRamp = 0.01f;
    public float ConfidenceDrainScoreExponent = 0.5f;

    private float initialConfidence;
    public bool waving = false;

    public int Level = 1;

    public float missedWavePenalty = .5f;
    public float incorrectWavePenalty = 1;
    public float correctWaveReward = 2f;
    public float waveSpeedBonusMaxPercentage = 100;
    public float mainCharacterWaveTime = 1f;
    public float mainCharacterSuccessAnimTime = 1f;

    public float spawnFrequencyMin = 3f;
    public float spawnFrequencyMinLevelInterval = -.3f;
    public float spawnFrequencyMax = 7f;
    public float spawnFrequencyMaxLevelInterval = -.3f;
    public float spawnFrequencyMaxLowest = 1;
    
    // the values to seed friends with for the game
    public int numFriends = 1;
    /// <summary>
    /// Cap on friends on screen at once, used by NPC only when duplicates are allowed.
    /// </summary>
    public int numTotalFriends = 1;
    public int numUniqueFriends = 1;

    public float wavingBonusDrainMultiplier = 0.05f;

    /// <summary>
    /// Pregame appends to this list and SpawnedFriends together, keeping them the same length;
    /// LoseLevel replaces both with empty lists.
    /// </summary>
    public List<PersonData> Friends = new List<PersonData>();
    public List<bool> SpawnedFriends = new List<bool>();

    /// <summary>
    /// Time.timeScale that LookToHighlight applies while the player is waving.
    /// </summary>
    public float waveTimeScale = 0.5f;

    // ui related
    private List<Person> friendsUI = new List<Person>();
    public float friendsUIDistanceFromPregameCamera = 5f;

    // Use this for initialization
    void Start() {
        initialConfidence = Confidence;
        PrePregame();
        instantiated = true;
    }

    public void PrePregame() {
        // The HUD instance is the parent of every UI piece and popup made later, so it must exist
        // before them.
        HUDInstance = Instantiate(HUD);
        GameIsPlaying = false;
        PrePregameUIInstance = Instantiate(PrePregameUI, HUDInstance.transform, false);
        PrePregameUIInstance.SetActive(true);
        if (playerCharacterInstance == null)
        {
            playerCharacterInstance = FindObjectOfType<MainPlayer>();
        }
        // Movement stays off while the title screen is shown.
        SetFPSController(false);
    }

    public void Pregame() {
        // After a reload the old scene's HUD and player are gone.
        if (HUDInstance == null) {
            HUDInstance = Instantiate(HUD);
        }
        if (playerCharacterInstance == null)
        {
            playerCharacterInstance = FindObjectOfType<MainPlayer>();
        }
        Destroy(PrePregameUIInstance);
        SetFPSController(true);
        Confidence = initialConfidence;
        GameIsPlaying = false;
        // Appends numFriends new entries to whatever Friends already holds, each with a matching
        // false spawn flag.
        for (int i = 0; i < numFriends; i++) {
            Friends.Add(PersonData.CreateRandom(Friends));
            SpawnedFriends.Add(false);
        }
        PregameUIInstance = Instantiate(PregameUI, HUDInstance.transform, false);
        PregameUIInstance.SetActive(true);
        friendsUI.Clear();
        int personInstId = 0;
        // Zero rotation makes the player face +Z, where the line-up is placed.
        playerCharacterInstance.transform.eulerAngles = Vector3.zero;
        foreach (PersonData friend in Friends) {
            Person npc = Instantiate(personPrefab);
            npc.GetComponent<Person>().SetPersonData(friend);
            // x is index minus Count/2 in integer division, so 3 friends stand at x -1, 0, 1 and 4
            // friends at -2, -1, 0, 1, all at z = friendsUIDistanceFromPregameCamera.
            npc.transform.position = (Vector3.forward * friendsUIDistanceFromPregameCamera) + ((new Vector3(1, 0, 0)) * (personInstId++ - Friends.Count / 2));
            npc.transform.LookAt(Vector3.zero);
            npc.gameObject.SetActive(true);
            friendsUI.Add(npc);
        }
    }

    private void SetFPSController(bool active) {
        if (playerCharacterInstance != null) {
            playerCharacterInstance.GetComponent<FirstPersonController>().enabled = active;
        }
    }

    public void StartGame() {
        Score = 0;
        SetFPSController(true);
        // Removes the preview line-up before real NPCs start spawning.
        foreach (Person person in friendsUI) {
            Destroy(person.gameObject);
        }
        PlayerHandInstance = Instantiate(PlayerHand, HUDInstance.transform, false);
        PregameUIInstance.SetActive(true);
        PregameUIInstance.SetActive(false);
        GameIsPlaying = true;
    }

    public void WinLevel() {
        Level++;
        WinUIInstance = Instantiate(WinUI, HUDInstance.transform, false);
        WinUIInstance.SetActive(true);
        GameIsPlaying = false;
        SetFPSController(false);
    }

    public void LoseLevel() {
        // The high score is only updated on a loss.
        HighScore = Mathf.Max(Score, HighScore);
        LoseUIInstance = Instantiate(LoseUI, HUDInstance.transform, false);
        LoseUIInstance.SetActive(true);
        GameIsPlaying = false;
        SetFPSController(false);
        Friends = new List<PersonData>();
        SpawnedFriends = new List<bool>();
    }

    /// <summary>
    /// Reloads the current scene to restart; every instance reference is dropped first since those
    /// objects go with the old scene, and so is what its people held.
    /// </summary>
    private void LoadScene() {
        // The NPCs that set these flags go with the old scene. Without duplicates, NPC.Start only
        // picks friends whose flag is false, so stale true flags would block those friends.
        for (int i = 0; i < SpawnedFriends.Count; i++) {
            SpawnedFriends[i] = false;
        }
        numFriendsCurrentlyOnScreen = 0;
        // The count is static on NPC, so it would outlive the scene.
        NPC.friendsWaving = 0;
        // A wave in progress ends with the old scene.
        waving = false;
        // A reload during a wave would otherwise keep the slowed waveTimeScale.
        Time.timeScale = 1;
        GameIsPlaying = false;
        PrePregameUIInstance = null;
        PregameUIInstance = null;
        WinUIInstance = null;
        LoseUIInstance = null;
        HUDInstance = null;
        playerCharacterInstance = null;

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    
    void Update() {
        // secret level reload
        if (Input.GetKeyDown(KeyCode.R)) {
            LoadScene();
        }
        // When not playing, a click advances whichever screen is up: title first, then pregame,
        // then the win or lose screen.
        if (!GameIsPlaying) {
            if (Input.GetMouseButtonDown(0)) {
                if (PrePregameUIInstance != null && PrePregameUIInstance.activeInHierarchy) {
                    Pregame();
                } else if (PregameUIInstance.activeInHierarchy) {
                    StartGame();
                } else if (LoseUIInstance != null || WinUIInstance != null) {
                    LoadScene();
                }
            }
            return;
        }

        // Score is seconds survived in play.
        Score += Time.deltaTime;

        float drainMultiplier = waving ? ConfidenceDrainMultiplier + wavingBonusDrainMultiplier : ConfidenceDrainMultiplier;
        drainMultiplier += ConfidenceDrainMultiplierRamp * Mathf.Pow(Score, ConfidenceDrainScoreExponent);

        Confidence -= Time.deltaTime * drainMultiplier;
        // Clamped so the lose check below sees exactly zero.
        Confidence = Mathf.Max(Confidence, 0);

        // The win check runs before the lose check each frame.
        if (Confidence > (ConfidenceWinCondition + (ConfidenceWinConditionInterval * (Level - 1)))) {
            WinLevel();
        }
        
        if (Confidence <= 0) {
            LoseLevel();
        }
    }

    /// <summary>
    /// Called by NPC. missedWave only matters when successfulWave is false; a success adds
    /// correctWaveReward, a miss subtracts missedWavePenalty, and anything else subtracts
    /// incorrectWavePenalty.
    /// </summary>
    public void AdjustWaveScore(bool successfulWave, float waveTime, float maxWaveTime, bool missedWave = false) {
        if (successfulWave) {
            Confidence += correctWaveReward;
            Instantiate(SuccessfulWaveIndicator, HUDInstance.transform, false);
            AnimateScore(correctWaveReward.ToString(), Color.blue);
            // Share of maxWaveTime left times the reward, e.g. 1 of 3 s gives 2/3 * 2 = 1.33, and
            // nothing when late; it is only shown, never added to Confidence.
            float speedBonus = (1 - waveTime / maxWaveTime) * correctWaveReward;
            if (speedBonus > 0) {
                AnimateScore("+" + speedBonus.ToString(), Color.green);
            }
        }
        else if (missedWave) {
            Instantiate(MissedWaveText, HUDInstance.transform, false);
            Confidence -= missedWavePenalty;
            Instantiate(FailedWaveIndicator, HUDInstance.transform, false);
            AnimateScore(missedWavePenalty.ToString(), Color.red);
        }
        else {
            Confidence -= incorrectWavePenalty;
            Instantiate(FailedWaveIndicator, HUDInstance.transform, false);
            AnimateScore(incorrectWavePenalty.ToString(), Color.red);
        }
    }

    /// <summary>
    /// Each popup removes itself after scorePopupTime seconds.
    /// </summary>
    private void AnimateScore(string scoreText, Color scoreColor) {
        GameObject popup = Instantiate(ScorePopup, HUDInstance.transform, false);
        Text text = popup.GetComponent<Text>();
        text.text = scoreText;
        text.color = scoreColor;
        Destroy(popup, scorePopupTime);
    }
}
