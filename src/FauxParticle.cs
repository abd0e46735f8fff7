using UnityEngine;
using System;

[RequireComponent(typeof(Rigidbody))] 

public class FauxParticle : MonoBehaviour {

	private DateTime DeadTime;
	private FauxParticleEmitter fauxEmitter;
	
	//default no matter how many props are made with the same rigibody, each one will last long enough
	//customize this or manually alter the prefab to be safe
	private float lifetimeMillSec = 3000;
	
	public float LifetimeMillSec
	{	set
		{
			lifetimeMillSec = value;
		}
	}
	
	public FauxParticleEmitter fauxparticleEmitter
	{
		set
		{
			fauxEmitter = value;
		}
	}
	
	//set time limit for this particle
	void Start(){
		// Lifetime must be set before Start runs; CreateParticle sets it right after Instantiate,
		// before the first frame.
		DeadTime = DateTime.Now.AddMilliseconds(lifetimeMillSec);
	}
	
	//checks periodically
	void Update(){
		
		//test to see if this prop just be removed
		if(DateTime.Now > DeadTime)
		{	
			// The emitter's live count is lowered before destruction, freeing a slot for Forever
			// emitters. fauxEmitter must have been set, as CreateParticle does.
			fauxEmitter.ParticleCounter-=1;
			Destroy(transform.gameObject); // destroy this Prop and everything attached to it
		}
	}
	
}
