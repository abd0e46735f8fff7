using UnityEngine;
using System;

public enum MoveType
{
	FpsKey,
	ThirdFreezeKey,
	ThirdFreezeAcceleration,
	FPSTouch,
	ThirdFreezeTouch
}

[RequireComponent(typeof(FauxGravity))] 
 
public class FauxGravityController : MonoBehaviour {
	public float moveSpeed = 10.0f;							// How fast we can walk forward and backward
	public float obstacleHeight = 1f;						// How high our ray should be cast from (forward) to check for obstacles
	public float obstacleDistance = 2f;						// How far forward from the player do we check for obstacles
	public bool canJump = true;								// Should the jump function be used
	public KeyCode jumpKeyCode = KeyCode.Space;				// What key should we use to jump
	public float jumpHeight = 2.0f;							// How high should we jump
        
    public float TurnSpeed = 100.0f;     
    public MoveType moveType;
    private Vector3 rotationDirection = Vector3.zero;		// direction with which to rotate (x, 0, Z)
	private Vector3 moveDirection = Vector3.zero;			// direction with which to move (x, 0, Z)
	private Vector3 acceValue = Vector3.zero;				// last accelerometer reading (scaled)
	private FauxGravity fauxgravityScript;					// refrence to the first person gravity script
	
	GUIStyle iosStyle= new GUIStyle();

	    
	//IsJumping needed for audio controller to know when up is pressed
	private bool jumping = false;							// whether we are jumping or not, since we stick to the planet this is a way to check
	
	private RaycastHit hit;		// return for raycast if we hit something in front of us (all characters only!)

	 private Vector2 startPos;
	 private Vector2 endPos;
	 private float touchDist;
	 private int touchDirect;		
	 private DateTime NextTouch;
	
	//first initializations
	void Start(){
		fauxgravityScript = GetComponent<FauxGravity>();
		if (moveType == MoveType.ThirdFreezeAcceleration)
		{
			// The first tilt reading, scaled by 5 as FixedUpdate reads it, becomes the neutral pose;
			// tilting is measured as change from the previous step.
			acceValue = Input.acceleration * 5;
		}

		touchDist = 0;
		touchDirect = 0;
		NextTouch = DateTime.Now;
		
		iosStyle.fontSize = 40;
		iosStyle.normal.textColor = Color.white;		
	}
	
	
	//use FixedUpdate instead of Update because of the way rigidbody updates the scene, the same for Gravity
	void FixedUpdate () {
        // Only one branch runs per step, chosen by moveType; ThirdFreezeTouch moves nothing and
        // can never jump.
        if (moveType == MoveType.FpsKey)
        {

            //added a rotation feature to the WASD keys
            transform.Rotate(0, Input.GetAxis("Horizontal") * TurnSpeed * Time.deltaTime, 0);

            // direction of raycast for obstacles is normally forward, if we walk backwards we should check backwards for collision though
            Vector3 hitDirection = transform.forward;
            // Walking backwards casts the obstacle ray behind, so a wall ahead does not block
            // reversing.
            if (Input.GetAxis("Vertical") < 0)
                hitDirection = -transform.forward;

            // Cast a ray forward from our obstacleHeight above our location in the hitDirection for the set obstacleDistance
            Ray ray = new Ray(transform.position + (transform.up * obstacleHeight), hitDirection);
            if (!Physics.Raycast(ray, out hit, obstacleDistance))
            {
                //Walk in the direction the player is facing based on the keys pressed
                transform.position += transform.forward * Input.GetAxis("Vertical") * moveSpeed * Time.deltaTime;
            }

        }
		else if (moveType == MoveType.ThirdFreezeKey)
		{	

	        //Walk in the direction the 3rdperson camera is facing based on the keys pressed
	        
	        // Get the input vector from kayboard or analog stick
	        rotationDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));

	        // Make your wish direction with which to move
	        moveDirection = Vector3.zero;
	
	        // Zero input skips the ray and AdjustUp, so moveDirection stays zero and sound scripts
	        // see the body as idle.
	        if (rotationDirection != Vector3.zero) 
	        {
	            //First person controller uses the transform as forward, since we are also controling it's Up, we can't make this assumption
	            moveDirection = transform.TransformDirection(rotationDirection);
	            
	            //Apply moving direction and speed
	            moveDirection *= moveSpeed;
	
	            // Cast a ray forward from our obstacleHeight above our location in the direction we want to apply our rotation
	            Ray ray = new Ray(transform.position + (transform.up * obstacleHeight), moveDirection);
	            // The ray is cast along the scaled moveDirection, but its length is
	            // obstacleDistance, so speed does not lengthen the check.
	            if (!Physics.Raycast(ray, out hit, obstacleDistance))
	            {
	            	//Re-align the Up direction to match the normal of the nearest surface
					fauxgravityScript.AdjustUp();
					
					//Move in the direction that the 3rdPersonCamera assigned through Transform.Right
					rigidbody.MovePosition (rigidbody.position + moveDirection * Time.deltaTime);
	            }
	        }

		}

		else if (moveType == MoveType.ThirdFreezeAcceleration)
		{
				float iHTilt = 0;
				float iVTilt = 0;
				Vector3 acceValueBuffer = Input.acceleration;
				// Scaling by 5 means a 0.2 change in raw acceleration already reaches the clamp of
				// 1.
				acceValueBuffer *= 5;

				// The sign of the differences flips with z so tilt feels the same whether the
				// screen faces up or down.
				if(acceValueBuffer.z>0)
				{
					iHTilt = acceValue.x - acceValueBuffer.x;
					iVTilt = acceValue.y - acceValueBuffer.y;
           		} 
				else
				{
				    iHTilt = acceValueBuffer.x - acceValue.x;
                    iVTilt = acceValueBuffer.y - acceValue.y;
				}

				// Tilt adds to last step's direction, so a held tilt keeps moving, clamped to
				// -1..1 per axis; e.g. previous 0.8 plus change 0.5 gives 1.
				iHTilt = rotationDirection.x + (iHTilt);
				if(iHTilt > 1)
				{
					iHTilt = 1;
				}
				else if(iHTilt < -1)
				{
					iHTilt = -1;
				}

				iVTilt = rotationDirection.z + (iVTilt);
				if(iVTilt > 1)
				{
					iVTilt = 1;
				}
				else if(iVTilt < -1)
				{
					iVTilt = -1;
				}

				// Store this step's reading so next step measures only the new change.
				acceValue = acceValueBuffer;

				// A dead zone of 0.05 on each axis stops sensor noise from creeping the character.
				if (iHTilt > 0.05 || iHTilt < -0.05 || iVTilt>0.05 || iVTilt<-0.05)
					rotationDirection = new Vector3(iHTilt, 0, iVTilt);
				else
					rotationDirection = Vector3.zero;

		        // Make your wish direction with which to move
		        moveDirection = Vector3.zero;
		
		        if (rotationDirection != Vector3.zero) 
		        {
		            //First person controller uses the transform as forward, since we are also controling it's Up, we can't make this assumption
		            moveDirection = transform.TransformDirection(rotationDirection);
		            
		            //Apply moving direction and speed
		            moveDirection *= moveSpeed;
		
		            // Cast a ray forward from our obstacleHeight above our location in the direction we want to apply our rotation
		            Ray ray = new Ray(transform.position + (transform.up * obstacleHeight), moveDirection);
		            if (!Physics.Raycast(ray, out hit, obstacleDistance))
		            {
		            	//Re-align the Up direction to match the normal of the nearest surface
						fauxgravityScript.AdjustUp();
						
						//Move in the direction that the 3rdPersonCamera assigned through Transform.Right
						rigidbody.MovePosition (rigidbody.position + moveDirection * Time.deltaTime);
		            }
		        }
		}



		else if (moveType ==MoveType.FPSTouch)
		{	

			// Reset every step so a swipe is acted on only in the step its touch ended.
			touchDist = 0;

			if(Input.touchCount == 1)
			{
				
				Touch touch = Input.GetTouch(0);
	
				if(touch.phase == TouchPhase.Began)
	    		{
				        startPos = touch.position;
				}

				if(touch.phase == TouchPhase.Ended)
				{
					endPos = touch.position;
					touchDist = Vector2.Distance(startPos, endPos);
				}

				// Any drag faster than 5 pixels per frame turns at full TurnSpeed; only the sign
				// of x matters, not its size.
				if( touch.deltaPosition.magnitude > 5.0f)
	            {
					if(touch.deltaPosition.x > 0.0f)
					{
						transform.Rotate( 0, 1 * TurnSpeed * Time.deltaTime, 0.0f);
					}
					else if(touch.deltaPosition.x <0.0f)
					{
						transform.Rotate( 0, -1 * TurnSpeed * Time.deltaTime, 0.0f);
					}
				}
			}

			// Swipes shorter than 50 pixels are treated as taps and ignored.
			if(touchDist>50)
			{
				
				float distx = endPos.x - startPos.x;
				float disty = endPos.y - startPos.y;
				
				float absDistX = distx;
				float absDistY = disty;
				
				if(absDistX<0)
					absDistX = -absDistX;
				if(absDistY<0)
					absDistY = -absDistY;
				
				// Only mainly vertical swipes change speed; horizontal swipes only turn.
				if(absDistX<absDistY)
				{
					
					// Swipes are accepted at most once per 500 ms.
					if(DateTime.Now > NextTouch)
					{
						if(disty > 0)
						{	
							// touchDirect steps through -1, 0, 1: swipe up from backward stops,
							// again walks forward.
							if(touchDirect < 1)
								touchDirect ++;
						}
						else
						{
							if(touchDirect > -1)
								touchDirect --;
						}
						
						NextTouch = DateTime.Now.AddMilliseconds(500);
						
					}
				}

				touchDist = 0;
			}

			if(touchDirect != 0)
			{
				// direction of raycast for obstacles is normally forward, if we walk backwards we should check backwards for collision though
	       		Vector3 hitDirection = transform.forward;
	        	if(touchDirect < 0)
	            	hitDirection = -transform.forward;
	        
	        	// Cast a ray forward from our obstacleHeight above our location in the hitDirection for the set obstacleDistance
	        	Ray ray = new Ray(transform.position + (transform.up * obstacleHeight), hitDirection);
	        	if (!Physics.Raycast(ray, out hit, obstacleDistance))
	        	{
	        		//Walk in the direction the player is facing based on the swipes made
	        		transform.position += transform.forward * touchDirect * moveSpeed*Time.deltaTime;
	        	}
	        	else
	        	{
	        		// Hitting an obstacle drops the walk state to idle, so the player must swipe
	        		// again.
	        		touchDirect = 0;
	        	}
			}
		}
		else if (moveType == MoveType.ThirdFreezeTouch)
		{
		}

 		//Allow the user to "Jump"

        if (fauxgravityScript.Grounded)
        {
            // jumping is true only in steps where the jump was just applied while grounded; the
            // next grounded step clears it.
            jumping = false; //reset while grounded
            if (moveType == MoveType.FpsKey || moveType == MoveType.ThirdFreezeKey)
            {
                // Jump
                if (Input.GetKey(jumpKeyCode) && canJump)
                {
                    // Add a velocity straight up, with the strength based on our jumpHeight
                    rigidbody.velocity = rigidbody.velocity + (transform.up * Mathf.Sqrt(2 * jumpHeight * fauxgravityScript.fauxGravity));
                    jumping = true;
                }
            }

            else if (moveType == MoveType.ThirdFreezeAcceleration)
            {
                // In tilt mode a new single touch is the jump trigger.
                if (Input.touchCount == 1)
                {


                    Touch touch = Input.GetTouch(0);

                    if (touch.phase == TouchPhase.Began && canJump)
                    {
                        // Add a velocity straight up, with the strength based on our jumpHeight
                        rigidbody.velocity = rigidbody.velocity + (transform.up * Mathf.Sqrt(2 * jumpHeight * fauxgravityScript.fauxGravity));
                        jumping = true;
                    }
                }
            }
 
        }
    }
    
    //Public to allow other scripts to see what our current walking/ Idle directions
    public Vector3 RotationDirection 
    {
    	get 
				{
        	return rotationDirection;
        }
    }

		//Used by sound to know when to play move (We don't want it to be played while falling or jumping)
    public Vector3 MoveDirection 
    {
    	get 
				{
        	return moveDirection;
        }
    }
	
	//Sound scripts to know when to play jump sound because jump command is triggerd by Key up, 
	//rather than actually moving a character, sound doesn't know when to play this sound otherwise
	public bool Jumping
	{
		get
		{
			return jumping;
		}
	}



	public int TouchDirect
	{
		get
		{
			return touchDirect;
		}
	}
	
}
