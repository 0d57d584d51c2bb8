/*
 * Builds a GameManager with two attributes of 2 and 3 parts, then checks that a random person
 * picks one part index per attribute, that Equals compares those indexes, and that a person made
 * to differ from a taken list gets the only combination left.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PersonDataTests {
	[Fact]
	public void CreateRandomPicksOnePartPerAttributeAndEqualsComparesTheParts () {
		Engine.Reset();
		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.Attributes = new List<NPCAttribute>();
		foreach (int parts in new[] { 2, 3 }) {
			NPCAttribute attribute = new GameObject("Attribute").AddComponent<NPCAttribute>();
			attribute.Parts = new List<GameObject>();
			for (int i = 0; i < parts; i++) {
				attribute.Parts.Add(new GameObject("Part"));
			}
			manager.Attributes.Add(attribute);
		}

		// Each index is drawn below its attribute's part count, so the first falls in 0..1 and the
		// second in 0..2.
		PersonData person = PersonData.CreateRandom();

		Assert.Equal(2, person.Attributes.Count);
		Assert.InRange(person.Attributes[0], 0, 1);
		Assert.InRange(person.Attributes[1], 0, 2);
		PersonData same = new PersonData { Attributes = new List<int>(person.Attributes) };
		Assert.True(person.Equals((object)same));
		// Adding one modulo 3 keeps the index within the three parts but always changes it.
		same.Attributes[1] = (same.Attributes[1] + 1) % 3;
		Assert.False(person.Equals(same));

		// As for a stranger among friends: every look but one is taken, so that one comes.
		List<PersonData> taken = new List<PersonData>();
		for (int i = 0; i < 5; i++) {
			taken.Add(new PersonData { Attributes = new List<int> { i / 3, i % 3 } });
		}
		// The five taken pairs are (0,0), (0,1), (0,2), (1,0) and (1,1), so (1,2) is the only one
		// of the six left.
		Assert.Equal(new List<int> { 1, 2 }, PersonData.CreateRandom(taken).Attributes);
	}
}
