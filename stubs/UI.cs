// Stand-in for the Unity engine's UI Text: a text and its colour, that the example prints. Not Unity's code.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}
}
