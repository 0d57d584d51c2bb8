using System.Linq;
using UnityEngine;

/// <summary>Drives a round from the start as a player would.</summary>
static class Play {
	/// <summary>A round in play where Confidence moves only by waves and no win ends it.</summary>
	public static GameManager Calm (int seed) {
		Game.New(seed);
		Game.Do("click");
		Game.Do("click");
		GameManager manager = GameManager.instance;
		manager.ConfidenceDrainMultiplier = manager.ConfidenceDrainMultiplierRamp = manager.wavingBonusDrainMultiplier = 0;
		manager.ConfidenceWinCondition = 100;
		return manager;
	}

	public static bool Waving (NPC npc) {
		return npc.GetComponent<Collider>().enabled;
	}

	/// <summary>Keeps the view on the first newcomer of the kind who hasn't waved yet, until one waves.</summary>
	public static NPC AwaitWave (bool friend) {
		for (int i = 0; i < 3000; i++) {
			NPC npc = ScreensTests.People().Select(p => p.GetComponent<NPC>()).FirstOrDefault(n => n != null && n.friendId >= 0 == friend && !n.waved && !n.waveReceived);
			if (npc != null && Waving(npc)) {
				return npc;
			}
			if (npc != null) {
				Game.Do("look " + Game.Bearing(npc.transform.position));
			} else {
				Engine.Frame();
			}
		}
		throw new Xunit.Sdk.XunitException("nobody waved");
	}
}
