using UnityEngine;

public class ParticaleAnimator : MonoBehaviour
{
	private double lastTime;
	private ParticleSystem particle;
    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }
    // Use this for initialization
    void Start ()
	{
		lastTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Real time is used instead of scaled time, so the particles keep playing while
		// Time.timeScale is 0.
		var deltaTime = Time.realtimeSinceStartup - (float)lastTime;

	    // restart is false, so each call advances the existing simulation and does not start over.
	    particle.Simulate(deltaTime, true, restart:false);
		lastTime = Time.realtimeSinceStartup;
	}
}
