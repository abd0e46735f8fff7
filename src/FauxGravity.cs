using UnityEngine;

/// Script applied to all characters (1st and 3rd FPS) to attract them to Geocentric if desired. 
/// Can be customized for any additional gravity behavior as desired, it's own script allows
/// each object a personal core gravitional point to attracted to

[RequireComponent(typeof(Rigidbody))] 

public class FauxGravity : MonoBehaviour
{
		public GameObject Planet;			// If set, Geocentric is relative to a specific Transform/Object
		public Vector3 Geocentric = Vector3.zero;  	// If Planet is set gravity is relative to this offset to the Planet's Pos
		public float fauxGravity = 10;
		public float GroundedDrag = 1;				// lower value allows more sliding once the object is grounded

		private bool grounded;						// Set on collision detection to be used by other scripts
		private int contacts;						// How many colliders touch us now
		private Vector3 gravityUp;					// Similar to Transform.Up to store the direction away from the "Center" 
		private Vector3 localUp;					// Custom version of gravityUp for third person control
		private Vector3 localForward;
		
		//Allow NPCs to Stand up
		void Start ()
		{	
			// Uses the legacy rigidbody shortcut property; RequireComponent guarantees a Rigidbody
			// exists, so this lookup is never null.
			rigidbody.WakeUp();	// first activate the object in case it's inactive, by default every object has a rigidbody
			// Built-in gravity must be off, otherwise bodies would be pulled both down the world
			// axis and toward the centre.
			rigidbody.useGravity = false; // disable standard rigidbody gravity
		}
		
		//Grounded
		void OnCollisionEnter(Collision c)
		{
				// Any contact counts as ground, including walls or other bodies touching from the
				// side.
				contacts ++;
				grounded = true;	
		}
						
		//Falling
		void OnCollisionExit(Collision c)
		{
				// The flag clears only when the last contact ends.
				contacts --;
				grounded = contacts > 0;	
		}

		//Adjust the "Gravity" of the Player/NPC then rotate them to Align with the nearest surface
		void FixedUpdate ()
		{			
				// Runs every physics step so the pull and drag are reapplied continuously;
				// AddForce is cleared after each step.
				AdjustToGravity();		
		}
		
		
		//Public to allow other scripts (camera controller) to adjust themselves to the first person gravity rotation
		public void AdjustUp(){
  				Vector3 gravCenter = Geocentric;
  				//If a Planet is set, set gravity to this geocentric value plus the planet's position
  				if (Planet != null)
  				{
       					// Planet position is read every call, so a moving planet drags its gravity
       					// centre along.
       					gravCenter = Planet.transform.position + Geocentric;
				}
		
				//Calculate the direction of pull that Gravity Has on the object
				gravityUp =  transform.position - gravCenter;	//don't normalize this, if using non-unit sphere we need this later
			
				// Once normalized the distance to the centre is lost, so strength never depends on
				// height; a body 2 or 200 units out is pulled equally.
				gravityUp.Normalize();	// but since we just want the direction of our transform update let's normalize it here instead		
		
				// Only do this orientation rotation for FPS Controllers since we want our Transforms.Up and Forward to change
				if (rigidbody.freezeRotation)
				{
					// Rotation is only steered when physics rotation is frozen; otherwise localUp
					// and localForward keep their previous values, zero until first set.
					localUp =  transform.up;
					Quaternion rotation = Quaternion.FromToRotation (localUp, gravityUp);
					rotation *= transform.rotation;
					// Slerp by 0.1 each physics step closes a tenth of the remaining angle, so
					// alignment eases in over several steps rather than snapping.
					transform.rotation = Quaternion.Slerp (transform.rotation, rotation, 0.1f);	//adjust the rotation of Up to match gravity Up
					localForward = transform.forward;
				}
						
		}
		
	
		
		//Pull the object to the Geocentric center and rotate
		void AdjustToGravity() 
		{
		
				//Adjust directions of gravity and object location
				AdjustUp();
		
				//Apply Gravity, Drag and rotate nearest surface to player
				rigidbody.AddForce( gravityUp * -fauxGravity * rigidbody.mass);
	
				//Adjust Local Drag while grounded, for other controllers to finetune movement
				rigidbody.drag = grounded ? GroundedDrag : 0.1f;
		}


	
		//Allow other scripts to know whether we are currently grounded
		public bool Grounded 
		{
				get
				{
						return grounded;
				}
		}
	
	
		//Allow other scripts to know where our "Forward" Transform is, since we are using the "UP" for WASD (FPS movement) direction keys
		public Vector3 LocalForward 
		{
				get
				{
						return localForward;
				}
		}


		//Allow other scripts to know where our "Up" Transform is, since we are using the "Forward" for SpaceBar (Jump) when move in FPS direction
		public Vector3 LocalUp 
		{
				get
				{
						return localUp;
				}
		}
}
