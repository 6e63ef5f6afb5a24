// Stand-in for the Cardboard VR SDK: it keeps the settings that the game sets and a trigger that the
// host pulls; it renders nothing and reads no head movement.
using UnityEngine;

public class Cardboard : MonoBehaviour {
	public static Cardboard SDK { get; private set; }
	public bool VRModeEnabled;
	public bool DistortionCorrection;
	private int triggerFrame = -1;

	/// <summary>True for the one frame of a trigger pull.</summary>
	public bool CardboardTriggered => triggerFrame == Time.frameCount;

	void Awake () {
		SDK = this;
	}

	/// <summary>The host's part: the player pulls the trigger, seen in the next frame.</summary>
	public void PullTrigger () {
		triggerFrame = Time.frameCount + 1;
	}
}

public class CardboardHead : MonoBehaviour {
}

public class StereoController : MonoBehaviour {
	/// <summary>The CardboardHead above this camera.</summary>
	public CardboardHead Head {
		get {
			for (var t = transform.parent; t; t = t.parent) {
				var head = t.GetComponent<CardboardHead>();
				if (head) return head;
			}
			return null;
		}
	}
}
