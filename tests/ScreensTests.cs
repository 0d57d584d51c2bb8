/*
 * Plays the first screen, the friend preview and the start of play from seeded new games, then a
 * win and a loss, to check what each screen shows, when the player may turn, and which friends
 * carry over. PlayerYaw reads the player's turn about Y after "look" commands.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 3 of shared/design.md, through the scene that the example builds.</summary>
public class ScreensTests {
	static float PlayerYaw { get { return GameManager.instance.playerCharacterInstance.transform.eulerAngles.y; } }

	[Fact]
	public void FirstScreenShowsALineOverTheHudAndTheViewIsLocked () {
		Game.New(1);
		Assert.Matches("Level \"Level 1\" \\| First screen \"[^\"]+\"", Game.Show());
		Game.Do("look 30");
		// The first screen ignores the look, so the yaw stays 0.
		Assert.Equal(0, PlayerYaw, 3);
	}

	[Fact]
	public void FriendPreviewLinesUpNewFriendsAndRestoresConfidenceAndLook () {
		Game.New(2);
		GameManager.instance.numFriends = 3;
		GameManager.instance.Confidence = 1;
		Assert.Contains("Friends screen", Game.Do("click"));
		List<PersonData> friends = GameManager.instance.Friends;
		Assert.Equal(3, friends.Count);
		// No friend equals another, so each of the three is distinct.
		Assert.DoesNotContain(friends, f => friends.Count(g => g.Equals(f)) > 1);
		// The preview raises confidence from 1 back to 3.
		Assert.Equal(3, GameManager.instance.Confidence);
		List<Person> lineUp = Game.People();
		Assert.Equal(3, lineUp.Count);
		foreach (Person p in lineUp) {
			// The line-up stands at z = 5, facing the origin to within a degree, with every head
			// inside the main camera's view.
			Assert.Equal(5, p.transform.position.z, 3);
			Assert.True(Vector3.Angle(p.transform.forward, -p.transform.position) < 1);
			Assert.True(p.head.isVisible);
		}
		Game.Do("look 30");
		Assert.Equal(30, PlayerYaw, 3);
	}

	[Fact]
	public void PlayRemovesTheLineUpShowsTheHandAndCountsTheScore () {
		Game.New(3);
		Game.Do("click");
		// The second click starts play: the line-up is gone, the hand shows, and the score counts
		// about one per second.
		string screen = Game.Do("click");
		Assert.Contains("Hand", screen);
		Assert.DoesNotContain("Friends screen", screen);
		Assert.Empty(Game.People());
		Game.Wait(2);
		Assert.InRange(GameManager.instance.Score, 1.9f, 2.1f);
	}

	[Fact]
	public void AfterAWinTheFriendsStayWithANewOneAndCanAllWaveAndAfterALossAllAreNew () {
		GameManager manager = Play.Start(4);
		AudioManager sounds = AudioManager.instance;
		manager.ConfidenceDrainMultiplier = 0;
		NPC waved = Play.AwaitWave(true);
		Play.Look(waved);
		Game.Do("hold");
		Assert.Contains("Win screen", Game.Do("wait 2.1"));
		PersonData kept = manager.Friends[0];
		string screen = Game.Do("click");
		Assert.Contains("Level \"Level 2\" | Friends screen", screen);
		Assert.Same(manager, GameManager.instance);
		Assert.Same(sounds, AudioManager.instance);
		// After a win the same managers stay, the old friend keeps index 0, and a new friend
		// joins, so two people line up.
		Assert.Same(kept, manager.Friends[0]);
		Assert.Equal(2, Game.People().Count);
		Game.Do("click");
		HashSet<int> wavingFriends = new HashSet<int>();
		for (int i = 0; i < 8 && wavingFriends.Count < 2; i++) {
			NPC friend = Play.AwaitWave(true);
			wavingFriends.Add(friend.friendId);
			// Waits until this friend has waved or been destroyed before looking for the next.
			while (friend != null && !friend.waved) {
				Engine.Frame();
			}
		}
		Assert.Equal(2, wavingFriends.Count);
		List<PersonData> before = manager.Friends;
		manager.Confidence = 0;
		Game.Wait(0.1f);
		float highScore = GameManager.HighScore;
		Assert.True(highScore > 0);
		Game.Do("click");
		Assert.Single(manager.Friends);
		// After the loss there is one friend, none from before, and the high score does not
		// change.
		Assert.All(before, f => Assert.NotSame(f, manager.Friends[0]));
		Assert.Equal(highScore, GameManager.HighScore);
	}
}
