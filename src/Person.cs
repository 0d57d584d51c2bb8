/*
 * Builds a person's look from PersonData. For each GameManager attribute slot i, SetPersonData
 * instantiates the part at index personData.Attributes[i]. It then picks the head: the first child
 * renderer tagged "head" in any letter case, or failing that the first renderer found. NPC.CanWave
 * checks that head's visibility.
 */
using UnityEngine;

public class Person : MonoBehaviour {
    public Renderer head;
    public PersonData personData;

    public Material hairColor;
    public Material skinColor;
    public GameObject arm;
    
    void Start() {
    }
    
    public void SetPersonData(PersonData _personData) {
        personData = _personData;
        for (int i = 0; i < GameManager.instance.Attributes.Count; i++) {
            NPCAttribute attribute = GameManager.instance.Attributes[i];
            GameObject part = attribute.Parts[personData.Attributes[i]];
            Instantiate(part, transform, false);
        }
        // find head
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>()) {
            if (renderer.tag.ToLower() == "head") {
                head = renderer;
                break;
            }
        }
        if (head == null) {
            head = GetComponentInChildren<Renderer>();
        }
        if (head == null) {
            Debug.LogError("NO HEAD!", gameObject);
        }
    }
}
