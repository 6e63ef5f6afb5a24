/*
 * Moves an enemy slowly toward a random point near where it spawned. When it arrives or its
 * trigger touches anything, the engine plays an explosion and the enemy jumps to a new random spot
 * within the engine's radius of its spawn point.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Teleport : MonoBehaviour {

    private Vector3 startpos;
    private Vector3 direction;
    private float enemyspeed = 0.1f;

    private enginescript MY_ENGINE;

// Use this for initialization
    void Start () {
	MY_ENGINE = GameObject.Find("Engine").GetComponent<enginescript>();
	startpos = transform.position;
	// The target is chosen once, inside a sphere of radius myradius around startpos, and is not
	// changed afterwards.
	direction = Random.insideUnitSphere*MY_ENGINE.myradius + startpos;
	TeleportRandomly();
    }
	
    // Update is called once per frame
    void Update () {

    	// Arrival is decided by the engine's vecCompare with a tolerance of 0.0014.
    	if(MY_ENGINE.vecCompare(transform.position, direction, 0.0014f) )
	{
    		MY_ENGINE.explode(transform.position);
		TeleportRandomly();
	}
	else
	       transform.position = Vector3.Lerp(transform.position, direction, Time.deltaTime * enemyspeed);
    } 
	
    void OnTriggerEnter(Collider other)
    {
    	// A bullet adds score, the object named Head costs a life and score, and any other
    	// collider only triggers the explosion and the move.
    	if (other.gameObject.tag == "Bullet")
    	{
    		MY_ENGINE.explode(transform.position);
		TeleportRandomly();
	MY_ENGINE.addScore();
    	}
	else if (other.gameObject.name=="Head")
    	{
    		MY_ENGINE.explode(transform.position);
                TeleportRandomly();
	MY_ENGINE.loseLife();
	MY_ENGINE.substractScore();
    	}
	else
	{
	     MY_ENGINE.explode(transform.position);
	     TeleportRandomly();
	}
    }

    public void TeleportRandomly()
    {

        transform.position = Random.insideUnitSphere*MY_ENGINE.myradius + startpos;
    }
}
