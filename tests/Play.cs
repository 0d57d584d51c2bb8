using System.Linq;
using UnityEngine;

/// <summary>Drives a round from the start as a player would.</summary>
static class Play {
	/// <summary>A new game, past the first screen and the friend preview, in play.</summary>
	public static GameManager Start (int seed) {
		Game.New(seed);
		Game.Do("click");
		Game.Do("click");
		return GameManager.instance;
	}

	/// <summary>A round in play where Confidence moves only by waves and no win ends it.</summary>
	public static GameManager Calm (int seed) {
		GameManager manager = Start(seed);
		manager.ConfidenceDrainMultiplier = manager.ConfidenceDrainMultiplierRamp = manager.wavingBonusDrainMultiplier = 0;
		manager.ConfidenceWinCondition = 100;
		return manager;
	}

	/// <summary>Turns the view onto the person.</summary>
	public static string Look (NPC npc) {
		return Game.Do("look " + Game.Bearing(npc.transform.position));
	}

	public static bool Waving (NPC npc) {
		return npc.GetComponent<Collider>().enabled;
	}

	/// <summary>Keeps the view on the first newcomer of the kind who hasn't waved yet, until one waves.</summary>
	public static NPC AwaitWave (bool friend) {
		for (int i = 0; i < 3000; i++) {
			NPC npc = Game.People().Select(p => p.GetComponent<NPC>()).FirstOrDefault(n => n != null && n.friendId >= 0 == friend && !n.waved && !n.waveReceived);
			if (npc != null && Waving(npc)) {
				return npc;
			}
			if (npc != null) {
				Look(npc);
			} else {
				Engine.Frame();
			}
		}
		throw new Xunit.Sdk.XunitException("nobody waved");
	}
}
