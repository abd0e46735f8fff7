using UnityEngine;
using System;

public enum EmitterType
{
	Once,
	Forever
}
 
public class FauxParticleEmitter : MonoBehaviour
{
		//settable public paramaters
		public Rigidbody ParticleRigibody;
		public GameObject Planet;			// If set, Geocentric is relative to a specific Transform/Object
		public Vector3 Geocentric = Vector3.zero;        
		public float fauxGravity = 10f;
		public float GroundedDrag = 1f;				// lower value allows more sliding once the object is grounded
		
		//allow path variance
		public float EmitterForce = 30f;
		public float forceRand = 5f;
		public float forceDirectRand = 5f;
		
		//time period between each particle is launched
		public float EmitTimeSpan = 1000f;
		public float particleLifeTimeMillSec = 8000;
		public float particleLifeTimeRand = 2000;
		public int particleMaxCount = 30;
		
		public EmitterType emitterType = EmitterType.Forever;

		

		//private
		private DateTime nextEmitTime;
		
		private int onceCounter=0;
		private int foreverCounter=0;
		//set the inital conditions for emitters
		void Start () {
			onceCounter = 0;
			foreverCounter = 0;
			nextEmitTime = DateTime.Now;
			
		}

		//emit the objects around the scene
		void FixedUpdate(){//FixedUpdate is better when using rigidbodies

			//particles will born at a base rate and until a set amount

			if(emitterType == EmitterType.Once)
			{
				// Once emitters stop for good after particleMaxCount launches, since onceCounter
				// is never lowered.
				if ((onceCounter < particleMaxCount)&&(DateTime.Now > nextEmitTime))
				{
					nextEmitTime = DateTime.Now.AddMilliseconds(EmitTimeSpan);
					if (CreateParticle())
					{
						onceCounter ++;
						foreverCounter ++;
					}
				}
			}
			
			else if((foreverCounter < particleMaxCount)&&(DateTime.Now > nextEmitTime))
			{
				nextEmitTime = DateTime.Now.AddMilliseconds(EmitTimeSpan);
				
				if (CreateParticle())
					foreverCounter ++;

			}

		}	
		
		//Create and emitt a particle
		private bool CreateParticle(){
			
				//instantiate a new particle
				Rigidbody newParticle = (Rigidbody)Instantiate(ParticleRigibody, transform.position, Quaternion.identity);
				
				//does this particle have its own life established
				FauxParticle fauxParticle = newParticle.gameObject.GetComponent<FauxParticle>();
				// A prefab without FauxParticle could never report its death, so it is destroyed
				// and not counted as emitted by the caller's bookkeeping.
				if(fauxParticle == null)
				{
					//particle doesn't have a valid script attached, get rid of it
					Destroy(newParticle.gameObject);
					return false;
				}
				else
				{
					fauxParticle.fauxparticleEmitter = this;
					// Lifetime ranges from particleLifeTimeMillSec to that plus
					// particleLifeTimeRand, e.g. 8000 to 10000 ms.
					fauxParticle.LifetimeMillSec = particleLifeTimeMillSec + UnityEngine.Random.Range(0,particleLifeTimeRand);
				}
				
				//attach our global gravity variables to the particle
		
				//does the object already have our gravity script applied to it
				FauxGravity particleGravity = newParticle.gameObject.GetComponent<FauxGravity>();
				if(particleGravity != null)
				{
					//apply global gravity constants	
					particleGravity.Geocentric = Geocentric;
					particleGravity.fauxGravity = fauxGravity;
					particleGravity.GroundedDrag = GroundedDrag;	
				
					//set the planet to gravitate around if any
					if(Planet != null)
					{
						// Planet is only copied when set, so a prefab's own Planet stays if the
						// emitter has none.
						particleGravity.Planet = Planet;		
					}
				}
				
				//now calulate emitt forces
				Vector3 particleDirect = transform.position + new Vector3(UnityEngine.Random.Range(0,forceDirectRand*2 )-forceDirectRand
					, UnityEngine.Random.Range(0,forceDirectRand*2 )-forceDirectRand
						, UnityEngine.Random.Range(0,forceDirectRand*2 )-forceDirectRand);
				
				// The launch direction is the outward direction at a point jittered up to
				// forceDirectRand on each axis around the emitter, spreading launches.
				Vector3 upward = fauxUp(particleDirect);
				
				//now emit the particle
				newParticle.AddForce(upward 
					* fauxGravity 
					* newParticle.mass 
					* (EmitterForce + UnityEngine.Random.Range(0,forceRand)));
				return true;
		}
		
		//public function to let particles externally determine the geocentric aspects
		public Vector3 fauxUp(Vector3 objPosition)
		{
  				Vector3 gravCenter;
				
				// use for geocentric offset if planet is set to a transform
				gravCenter = Geocentric;
				
				//If a Planet is set, set gravity to this geocentric value plus the planet's position
				if (Planet != null)
				{
		       		gravCenter = Planet.transform.position + Geocentric;
				}
		
				//Calculate the direction of pull that Gravity Has on the object
				Vector3 gravityUp =  objPosition - gravCenter;	

				//normalize pull
				gravityUp.Normalize();
				
				return gravityUp;
		}
		
		public int ParticleCounter
		{
			get
			{
				return foreverCounter;
			}
			set
			{
				foreverCounter = value;
			}
		}
}
