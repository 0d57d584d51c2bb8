/*
 * Plays rounds from seeded new games through Play and Game, moving the engine on by frames or by
 * waited seconds, and checks spawning, waving, confidence, the HUD texts, how people look, the
 * mood and the sounds. Most tests start from Play.Calm, so confidence moves only when a wave
 * scores. FramesUntil and Newcomer stop after 3000 frames, so a state that never comes fails an
 * assertion instead of hanging.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 4 to 9, 11, 13, 14 and 16 of shared/design.md, played from the start.</summary>
public class PlayTests {
	/// <summary>
	/// The final assertion runs after the loop, so hitting the frame cap fails the test.
	/// </summary>
	static void FramesUntil (Func<bool> done) {
		for (int i = 0; i < 3000 && !done(); i++) {
			Engine.Frame();
		}
		Assert.True(done());
	}

	static NPC Newcomer (bool friend) {
		NPC found = null;
		// A non-negative friendId marks a friend; the lambda stores the match in found, so the
		// person is returned once the wait ends.
		FramesUntil(() => (found = Game.People().Select(p => p.GetComponent<NPC>()).FirstOrDefault(n => n != null && n.friendId >= 0 == friend)) != null);
		return found;
	}

	[Fact]
	public void CrowdComesInOnTheRingHeadingPastTheCentreWithinTheBand () {
		Play.Calm(8);
		NPC npc = Newcomer(false);
		// Newcomers enter on a ring of radius 15 about the origin, checked to two decimal places.
		Assert.Equal(15, npc.transform.position.magnitude, 2);
		// The heading is 10 to 40 degrees off the direction to the centre; the extra 0.01 at each
		// end allows for float error.
		Assert.InRange(Vector3.Angle(npc.transform.forward, -npc.transform.position), 9.99f, 40.01f);
	}

	[Fact]
	public void AFriendTakesItsSlotWalksOnAndFreesItPastTheRing () {
		GameManager manager = Play.Calm(9);
		NPC friend = Newcomer(true);
		Engine.Frame();
		// One frame after the friend appears, its slot in SpawnedFriends is set and its personData
		// is that friend's entry.
		Assert.True(manager.SpawnedFriends[friend.friendId]);
		Assert.Equal(manager.Friends[friend.friendId], friend.GetComponent<Person>().personData);
		FramesUntil(() => friend == null);
		Assert.False(manager.SpawnedFriends[0]);
		Assert.Equal(0, manager.numFriendsCurrentlyOnScreen);
	}

	[Fact]
	public void DestroyNPCFadesEveryRendererOutThenRemovesThePerson () {
		Play.Calm(19);
		NPC npc = Newcomer(false);
		Engine.Frame();
		SpawnManager spawner = UnityEngine.Object.FindObjectOfType<SpawnManager>();
		// The renderers are taken before DestroyNPC, so they can still be checked while the person
		// fades.
		Renderer[] renderers = npc.GetComponentsInChildren<Renderer>();
		spawner.DestroyNPC(npc);
		// At 90 % of timeToFade each alpha is already below 0.2; 0.2 s later the fade is over and
		// the person is destroyed.
		Game.Wait(spawner.timeToFade * 0.9f);
		Assert.All(renderers, r => Assert.True(r.material.color.a < 0.2f));
		Game.Wait(0.2f);
		Assert.True(npc == null);
	}

	[Fact]
	public void AFriendTurnsToThePlayerToWaveAndAnUnansweredWaveCostsThePenalty () {
		GameManager manager = Play.Calm(10);
		NPC friend = Play.AwaitWave(true);
		FramesUntil(() => NPC.friendsWaving == 1);
		// When it waves, the friend faces the origin to within 2 degrees.
		Assert.True(Vector3.Angle(friend.transform.forward, -friend.transform.position) < 2);
		float confidence = manager.Confidence;
		FramesUntil(() => manager.Confidence < confidence);
		// Calm turned the drain off, so the whole drop is missedWavePenalty.
		Assert.Equal(confidence - manager.missedWavePenalty, manager.Confidence, 3);
		Assert.Contains("Missed text \"", Game.Show());
		Assert.Contains("Failed indicator", Game.Show());
	}

	[Fact]
	public void OnlyAWavingPersonAtTheCentreIsHighlighted () {
		Play.Calm(11);
		LookToHighlight aim = Camera.main.GetComponent<LookToHighlight>();
		NPC friend = Play.AwaitWave(true);
		Play.Look(friend);
		// Looking at a waving friend puts the highlight on it and parents the indicator to it;
		// once the wave is over the same look highlights nothing.
		Assert.Same(friend, aim.highlightedObject);
		Assert.Same(friend.transform, aim.highlightIndicator.transform.parent);
		FramesUntil(() => friend.waved);
		Play.Look(friend);
		Assert.Null(aim.highlightedObject);
	}

	[Fact]
	public void HoldingOnAWavingFriendLandsTheRewardAndLettingGoEarlyCancels () {
		GameManager manager = Play.Calm(4);
		NPC friend = Play.AwaitWave(true);
		Play.Look(friend);
		float confidence = manager.Confidence;
		Game.Do("hold");
		// After 0.3 s of holding, time runs at waveTimeScale and the field of view is under 60;
		// releasing early plays the canceled sound and restores both.
		Game.Wait(0.3f);
		Assert.Equal(manager.waveTimeScale, Time.timeScale);
		Assert.True(Camera.main.fieldOfView < 60);
		Assert.Contains("canceled sound", Game.Do("release"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(60, Camera.main.fieldOfView);
		Game.Do("hold");
		// Holding for 2.1 s lands the wave: the reward is added once and time runs at normal speed
		// again.
		string screen = Game.Do("wait 2.1");
		Assert.Contains("success sound", screen);
		Assert.Contains("Success indicator", screen);
		Assert.Equal(confidence + manager.correctWaveReward, manager.Confidence, 3);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void WavingAtAWavingStrangerCostsThePenalty () {
		GameManager manager = Play.Calm(6);
		// The missed-wave penalty is set to zero, so any change in confidence comes from the wrong
		// wave alone.
		manager.missedWavePenalty = 0;
		NPC stranger = Play.AwaitWave(false);
		Play.Look(stranger);
		float confidence = manager.Confidence;
		Game.Do("hold");
		Assert.Contains("stranger sound", Game.Do("wait 2.1"));
		Assert.Equal(confidence - manager.incorrectWavePenalty, manager.Confidence, 3);
	}

	[Fact]
	public void ConfidenceDrainsAboveTheGoalTheLevelIsWonAndAtZeroLost () {
		GameManager manager = Play.Start(12);
		float confidence = manager.Confidence;
		Game.Wait(1);
		// Play.Start keeps the drain, so one second at the start takes between 0.2 and 0.22 of
		// confidence.
		Assert.InRange(confidence - manager.Confidence, 0.2f, 0.22f);
		// Just above the goal, 0.1 s is enough to win and reach level 2; the next game, left
		// alone, drains to a loss and its score becomes the high score.
		manager.Confidence = manager.ConfidenceWinCondition + 0.01f;
		Assert.Contains("Win screen", Game.Do("wait 0.1"));
		Assert.Equal(2, manager.Level);
		Play.Start(13);
		FramesUntil(() => !GameManager.instance.GameIsPlaying);
		Assert.Contains("Lose screen", Game.Show());
		Assert.Equal(GameManager.instance.Score, GameManager.HighScore);
		Assert.Empty(GameManager.instance.Friends);
	}

	[Fact]
	public void HudShowsWholeSecondsAndTheLevelAndItsTextsComeAndGo () {
		Game.New(14);
		GameManager.HighScore = 7.9f;
		Game.Do("click");
		Game.Do("click");
		Game.Wait(2.5f);
		// Both numbers drop their fractions: 2.5 s shows as 2 and a high score of 7.9 as 7.
		Assert.Contains("Score \"2\" | High score \"7\" | Level \"Level 1\"", Game.Show());
		// A missed wave brings the Missed text and the Failed indicator: 0.6 s later the text is
		// at full scale and the indicator above 150, the missed sound plays after another second,
		// and 2 s after that the text is gone.
		GameManager.instance.AdjustWaveScore(false, 0, 0, true);
		Transform missed = Engine.SceneObjects().First(go => go.name == "Missed text").transform;
		Transform failed = Engine.SceneObjects().First(go => go.name == "Failed indicator").transform;
		Game.Wait(0.6f);
		Assert.Equal(1, missed.localScale.x, 3);
		Assert.True(failed.localPosition.y > 150);
		Assert.Contains("missed sound", Game.Do("wait 1"));
		Game.Wait(2);
		Assert.True(missed == null);
		Game.Wait(3);
		float y = failed.localPosition.y;
		Game.Wait(1);
		// By then the indicator has stopped, so its height is the same a second later.
		Assert.Equal(y, failed.localPosition.y);
	}

	[Fact]
	public void ScorePopupsShowTheChangeInItsColourAndGoAfterAWhile () {
		Play.Calm(18);
		GameManager.instance.AdjustWaveScore(true, 0.3f, 3);
		// Per the test, a reward of 0.3 with 3 shows a blue 2 and a green +1.8.
		Assert.Matches("Score popup \"2\" \\(blue\\) \\| Score popup \"\\+1.8\" \\(green\\)", Game.Do("wait 0.1"));
		GameManager.instance.AdjustWaveScore(true, 3, 3);
		// After a second reward, exactly one green text remains in the scene.
		Assert.Single(Engine.SceneObjects(), go => go.GetComponent<Text>()?.color == Color.green);
		GameManager.instance.AdjustWaveScore(false, 0, 0, true);
		// A missed wave shows a red 0.5, and within 2 s no popup is left.
		Assert.Contains("Score popup \"0.5\" (red)", Game.Do("wait 0.1"));
		Assert.DoesNotContain("Score popup", Game.Do("wait 2"));
	}

	[Fact]
	public void APersonWearsOnePartPerAttributeInTheColoursItsPartsGive () {
		Game.New(15);
		Game.Do("click");
		// After one click the people in the scene are the friend line-up.
		Person person = Game.People()[0];
		for (int i = 0; i < GameManager.instance.Attributes.Count; i++) {
			Assert.Contains(person.GetComponentsInChildren<Transform>(), t => t.name == GameManager.instance.Attributes[i].Parts[person.personData.Attributes[i]].name);
		}
		Assert.Equal("Head", person.head.tag);
		Assert.Equal(person.skinColor.name, person.head.sharedMaterial.name);
		Assert.Equal(person.skinColor.name, person.head.GetComponentsInChildren<Renderer>()[1].sharedMaterial.name);
		// The hair renderer holds the person's hairColor material itself, while the head and its
		// second renderer only have the skin colour's name.
		Assert.Same(person.hairColor, person.GetComponentsInChildren<HairColor>()[0].GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void MusicAndSkyFollowConfidenceAroundTheThreshold () {
		Game.New(16);
		GameManager.instance.Confidence = 3;
		// Confidence 3 gives the light sky, happy music and no blur; confidence 1 gives the dark
		// sky, sad music and blur.
		Assert.Contains("sky: light sky, music: happy music, blur off", Game.Do("wait 0.1"));
		GameManager.instance.Confidence = 1;
		Assert.Contains("sky: dark sky, music: sad music, blur on", Game.Do("wait 0.1"));
	}

	[Fact]
	public void PlayClipPlaysTheClipGivenForItsType () {
		Game.New(17);
		foreach (AudioManager.ClipType type in Enum.GetValues(typeof(AudioManager.ClipType))) {
			AudioManager.instance.PlayClip(type);
			// Each clip type plays a clip named after the type followed by " sound".
			Assert.Equal(type + " sound", AudioSource.played.Last());
		}
	}
}
