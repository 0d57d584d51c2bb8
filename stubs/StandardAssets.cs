// Stand-in for the two Standard Assets scripts that the game uses, written here from its callers:
// FirstPersonController turns its object about Y by the "Mouse X" axis while enabled; MotionBlur is an
// image effect that can be enabled. Not Unity's code.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson {
	public class FirstPersonController : MonoBehaviour {
		void Update () {
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + Input.GetAxis("Mouse X"), 0);
		}
	}
}

namespace UnityStandardAssets.ImageEffects {
	public class MotionBlur : MonoBehaviour { }
}

namespace UnityStandardAssets.Cameras {
	// Only named by a using in the game's scripts.
	internal class Placeholder { }
}
