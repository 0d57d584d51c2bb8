/*
 * Holds a person as a list of part indices, one per attribute in GameManager.instance.Attributes,
 * and compares two persons index by index. CreateRandom rolls one index per attribute and repeats
 * the whole roll while the result equals any entry in the given exceptions list, so it returns a
 * combination that is not already in that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonData
{
    public List<int> Attributes = new List<int>();

    public PersonData()
    {

    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        PersonData o = obj as PersonData;
        if (o == null)
        {
            return false;
        }

        return CheckEquals(o);
    }

    public bool Equals(PersonData p)
    {
        if (p == null)
        {
            return false;
        }

        return CheckEquals(p);
    }

    private bool CheckEquals (PersonData other)
    {
        for (int i = 0; i < Attributes.Count; i ++)
        {
            if (Attributes[i] != other.Attributes[i])
            {
                return false;
            }
        }
        return true;
    }

    public static PersonData CreateRandom() { return CreateRandom(null); }

    public static PersonData CreateRandom(List<PersonData> exceptions)
    {
        PersonData p;
        bool shouldBreak = false;
        do
        {
            // The flag is cleared at the start of every pass so that a duplicate found on an
            // earlier roll does not force another one.
            shouldBreak = false;
            p = new PersonData();
            foreach (NPCAttribute attribute in GameManager.instance.Attributes)
            {
                // Integer Random.Range leaves out its upper bound, so an attribute with 3 parts
                // gets 0, 1 or 2.
                p.Attributes.Add(Random.Range(0, attribute.Parts.Count));
            }

            if (exceptions != null)
            {
                for (int i = 0; i < exceptions.Count; i++)
                {
                    // Equals compares the chosen parts, so a look already taken is rolled again.
                    if (p.Equals(exceptions[i]))
                    {
                        shouldBreak = true;
                        break;
                    }
                }
            }
        }
        while (shouldBreak);
        return p;
    }
}
