/*
 * Spins the object about its own up axis at 90 degrees per second and, each frame, randomly tilts
 * it about its right axis.
 */
using UnityEngine;

public class rotetmenow : MonoBehaviour {

	void Start () {	
	}

	void Update () {
            transform.RotateAround(transform.position, transform.up, Time.deltaTime * 90f);

            // There are two separate draws: a 20% chance of 90°/s, then 40% overall of 45°/s, and
            // otherwise 40% of -70°/s.
            if (Random.value > 0.8)
            {
                  transform.RotateAround(transform.position, transform.right, Time.deltaTime * 90f);
            }
            else if (Random.value > 0.5)
            {
                  transform.RotateAround(transform.position, transform.right, Time.deltaTime * 45f);
            }
            else transform.RotateAround(transform.position, transform.right, Time.deltaTime * -70f);
    }
}
