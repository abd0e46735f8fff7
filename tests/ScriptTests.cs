using System;
using UnityEngine;
using Xunit;

// The scripts share one engine, so tests run one at a time, each from an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
	public ScriptTests()
	{
		Engine.Clear();
	}

	static GameObject Sphere(string name, Vector3 position, float radius)
	{
		GameObject sphere = new GameObject(name);
		sphere.transform.position = position;
		sphere.AddComponent<SphereCollider>().radius = radius;
		return sphere;
	}

	// A character standing on top of a planet of radius 5 at the origin, after its first frame.
	static FauxGravityController Player(MoveType moveType)
	{
		GameObject planet = Sphere("planet", Vector3.zero, 5);
		// At y 5.5 the centres are 5 + 0.5 apart, depth 0, within the 0.02 contact offset, so the
		// first Simulate reports a contact and Grounded is expected at once.
		FauxGravityController controller = Sphere("player", new Vector3(0, 5.5f, 0), 0.5f).AddComponent<FauxGravityController>();
		controller.moveType = moveType;
		controller.rigidbody.freezeRotation = true;
		controller.GetComponent<FauxGravity>().Planet = planet;
		Engine.Step(1);
		Assert.True(controller.GetComponent<FauxGravity>().Grounded);
		return controller;
	}

	static void StepUntil(Func<bool> done)
	{
		// Gives up after 200 frames, 4 s of engine time, and then fails on the assertion below
		// rather than looping forever.
		for (int frame = 0; frame < 200 && !done(); frame++)
			Engine.Step(1);
		Assert.True(done());
	}

	// A mainly vertical swipe over two frames.
	static void Swipe(float fromY, float toY)
	{
		// The touch moves 10 in x but toY - fromY in y, for example 100 against 10, and each phase
		// gets its own frame.
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(100, fromY) });
		Engine.Step(1);
		Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(110, toY) });
		Engine.Step(1);
		Input.SetTouches();
	}

	[Fact]
	public void FauxGravityPullsTowardGeocentricOrPlanetPlusGeocentric()
	{
		FauxGravity loose = new GameObject("loose").AddComponent<FauxGravity>();
		loose.Geocentric = new Vector3(10, 0, 0);
		GameObject planet = new GameObject("planet");
		planet.transform.position = new Vector3(0, -20, 0);
		FauxGravity held = new GameObject("held").AddComponent<FauxGravity>();
		held.transform.position = new Vector3(5, 0, 0);
		held.Planet = planet;
		// With a Planet the target is its position plus Geocentric: (0, -20, 0) + (5, 0, 0) = (5,
		// -20, 0), straight below (5, 0, 0), so the velocity should point along -y.
		held.Geocentric = new Vector3(5, 0, 0);
		Engine.Step(1);
		Assert.False(loose.rigidbody.useGravity);
		Assert.Equal(new Vector3(1, 0, 0), loose.rigidbody.velocity.normalized);
		Assert.Equal(new Vector3(0, -1, 0), held.rigidbody.velocity.normalized);
	}

	[Fact]
	public void FauxGravityDragIsGroundedDragOnlyWhileTouching()
	{
		Sphere("planet", Vector3.zero, 5);
		// At y 7 the gap is 7 - 5.5 = 1.5, far past the contact offset, so the first frame runs in
		// the air.
		FauxGravity body = Sphere("body", new Vector3(0, 7, 0), 0.5f).AddComponent<FauxGravity>();
		body.GroundedDrag = 3;
		Engine.Step(1);
		Assert.Equal(0.1f, body.rigidbody.drag);
		StepUntil(() => body.Grounded);
		// Grounded turns true inside Physics.Simulate through OnCollisionEnter, after that frame's
		// FixedUpdate, so one more frame runs before the drag is checked.
		Engine.Step(1);
		Assert.Equal(3, body.rigidbody.drag);
		// Leaving a wall while still on the ground keeps the body grounded.
		GameObject wall = Sphere("wall", body.transform.position + new Vector3(1, 0, 0), 0.5f);
		// The wall's centre is 1 away, equal to 0.5 + 0.5, so it touches; moving it off ends only
		// that pair while the planet contact lasts.
		Engine.Step(1);
		wall.transform.position = new Vector3(0, 20, 0);
		Engine.Step(2);
		Assert.True(body.Grounded);
		Assert.Equal(3, body.rigidbody.drag);
		// At 20 upward the body climbs about 0.4 in one frame, past the 0.02 offset, so the planet
		// pair ends.
		body.rigidbody.velocity = new Vector3(0, 20, 0);
		Engine.Step(2);
		Assert.False(body.Grounded);
		Assert.Equal(0.1f, body.rigidbody.drag);
	}

	[Fact]
	public void FauxGravityTurnsUpOutwardOnlyWithFrozenRotation()
	{
		FauxGravity turning = new GameObject("turning").AddComponent<FauxGravity>();
		turning.transform.position = new Vector3(10, 0, 0);
		turning.rigidbody.freezeRotation = true;
		FauxGravity free = new GameObject("free").AddComponent<FauxGravity>();
		free.transform.position = new Vector3(-10, 0, 0);
		Engine.Step(1);
		// Outward from the origin at (10, 0, 0) is +x; one frame is expected to turn up only
		// partly toward it, a dot of 0.1 to 0.5, and 40 more to finish.
		Assert.Equal(Vector3.up, turning.LocalUp);
		Assert.Equal(turning.transform.forward, turning.LocalForward);
		Assert.InRange(Vector3.Dot(turning.transform.up, Vector3.right), 0.1f, 0.5f);
		Engine.Step(40);
		Assert.InRange(Vector3.Dot(turning.transform.up, Vector3.right), 0.99f, 1.01f);
		Assert.InRange(Vector3.Dot(turning.LocalUp, Vector3.right), 0.99f, 1.01f);
		Assert.Equal(turning.transform.forward, turning.LocalForward);
		Assert.Equal(Vector3.zero, free.LocalUp);
		Assert.Equal(Vector3.zero, free.LocalForward);
		Assert.Equal(Vector3.up, free.transform.up);
	}

	static FauxParticleEmitter Emitter(GameObject planet, Vector3 position, GameObject prefab, EmitterType type)
	{
		FauxParticleEmitter emitter = new GameObject("emitter").AddComponent<FauxParticleEmitter>();
		emitter.transform.position = position;
		emitter.ParticleRigibody = prefab.GetComponent<Rigidbody>();
		emitter.Planet = planet;
		emitter.emitterType = type;
		emitter.EmitTimeSpan = 100;
		emitter.particleLifeTimeMillSec = 400;
		emitter.particleLifeTimeRand = 0;
		emitter.forceDirectRand = 0;
		emitter.particleMaxCount = 3;
		return emitter;
	}

	[Fact]
	public void EmitterKeepsMaxCountAliveForeverAndStopsAfterOnce()
	{
		GameObject planet = Sphere("planet", Vector3.zero, 5);
		GameObject prefab = Sphere("particle", Vector3.zero, 0.2f);
		prefab.AddComponent<FauxGravity>();
		prefab.AddComponent<FauxParticle>();
		// Inactive, the prefab inside the planet takes no part in physics and FindObjectsOfType
		// skips it, so only clones are found below.
		prefab.SetActive(false);
		FauxParticleEmitter forever = Emitter(planet, new Vector3(0, 5, 0), prefab, EmitterType.Forever);
		forever.Geocentric = new Vector3(0, -1, 0);
		forever.fauxGravity = 12;
		forever.GroundedDrag = 2;
		FauxParticleEmitter once = Emitter(planet, new Vector3(0, -5, 0), prefab, EmitterType.Once);
		once.particleMaxCount = 2;
		Engine.Step(1);
		FauxGravity first = Array.Find(UnityEngine.Object.FindObjectsOfType<FauxGravity>(), g => g.transform.position.y > 0);
		Assert.Equal(new Vector3(0, -1, 0), first.Geocentric);
		Assert.Equal(12, first.fauxGravity);
		Assert.Equal(2, first.GroundedDrag);
		Assert.Same(planet, first.Planet);
		Assert.True(first.rigidbody.velocity.y > 5);
		StepUntil(() => forever.ParticleCounter == 3);
		Engine.Step(5);
		Assert.Equal(3, forever.ParticleCounter);
		// Two of the forever emitter's particles remain above ground, and the next frame is
		// expected to refill the count to 3.
		StepUntil(() => forever.ParticleCounter < 3);
		Assert.Equal(2, Array.FindAll(UnityEngine.Object.FindObjectsOfType<FauxParticle>(), p => p.transform.position.y > 0).Length);
		Engine.Step(1);
		Assert.Equal(3, forever.ParticleCounter);
		StepUntil(() => once.ParticleCounter == 0);
		Engine.Step(10);
		Assert.Equal(0, once.ParticleCounter);
	}

	[Fact]
	public void EmitterDoesNotCountAPrefabWithoutFauxParticle()
	{
		GameObject prefab = new GameObject("particle");
		prefab.AddComponent<Rigidbody>();
		prefab.SetActive(false);
		FauxParticleEmitter emitter = Emitter(null, Vector3.up, prefab, EmitterType.Forever);
		emitter.EmitTimeSpan = 0;
		// The inactive prefab's own Rigidbody is skipped by FindObjectsOfType, so an empty result
		// means no clone stays in the scene.
		Engine.Step(5);
		Assert.Equal(0, emitter.ParticleCounter);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Rigidbody>());
	}

	[Fact]
	public void FpsKeyTurnsWalksStopsAtObstaclesAndJumpsFromTheGround()
	{
		FauxGravityController player = Player(MoveType.FpsKey);
		Transform body = player.transform;
		Input.SetAxis("Horizontal", 1);
		Engine.Step(1);
		// Forward's x of 0.03 to 0.04 is a turn of about 2 degrees in one frame.
		Assert.InRange(body.forward.x, 0.03f, 0.04f);
		Input.SetAxis("Horizontal", 0);
		Vector3 forward = body.forward, start = body.position;
		Input.SetAxis("Vertical", 1);
		Engine.Step(5);
		Assert.InRange(Vector3.Dot(body.position - start, forward), 0.9f, 1.1f);
		// The obstacle is about 1.8 from the player's centre, beyond the 0.8 of both radii, so no
		// contact pushes the player; the walk is still expected to stop.
		Sphere("obstacle", body.position + body.up + body.forward * 1.5f, 0.3f);
		start = body.position;
		Engine.Step(3);
		Assert.InRange(Vector3.Dot(body.position - start, forward), -0.01f, 0.01f);
		Input.SetAxis("Vertical", -1);
		Engine.Step(3);
		Assert.InRange(Vector3.Dot(body.position - start, forward), -0.7f, -0.5f);
		Input.SetAxis("Vertical", 0);
		Input.SetKey(KeyCode.Space, true);
		player.canJump = false;
		Engine.Step(1);
		Assert.False(player.Jumping);
		player.canJump = true;
		Engine.Step(1);
		Assert.True(player.Jumping);
		float rising = Vector3.Dot(player.rigidbody.velocity, body.up);
		Assert.True(rising > 4);
		Engine.Step(1);
		Assert.False(player.GetComponent<FauxGravity>().Grounded);
		Assert.True(Vector3.Dot(player.rigidbody.velocity, body.up) < rising);
	}

	[Fact]
	public void ThirdFreezeKeyMovesAlongTheBodysOwnAxes()
	{
		FauxGravityController player = Player(MoveType.ThirdFreezeKey);
		// Rotating 90 degrees about y turns forward (0, 0, 1) into (1, 0, 0), so one frame at 10
		// moves about 10 × 0.02 = 0.2 along x.
		player.transform.Rotate(0, 90, 0);
		Vector3 start = player.transform.position;
		Input.SetAxis("Vertical", 1);
		Engine.Step(1);
		Assert.Equal(new Vector3(10, 0, 0), player.MoveDirection);
		Assert.InRange(player.transform.position.x - start.x, 0.19f, 0.21f);
		Input.SetAxis("Vertical", 0);
		Engine.Step(1);
		Assert.Equal(Vector3.zero, player.MoveDirection);
	}

	[Fact]
	public void ThirdFreezeAccelerationMovesOnTiltChangesAndJumpsOnTouch()
	{
		// A device held still at a tilt is the neutral pose.
		Input.acceleration = new Vector3(0, -0.6f, -0.8f);
		FauxGravityController player = Player(MoveType.ThirdFreezeAcceleration);
		Engine.Step(2);
		Assert.Equal(Vector3.zero, player.MoveDirection);
		Vector3 start = player.transform.position;
		Input.acceleration = new Vector3(0.1f, -0.6f, -0.8f);
		Engine.Step(1);
		// A tilt change of 0.1 in x is expected to give 0.5, while 0.3 gives 1 rather than 1.5.
		Assert.Equal(new Vector3(0.5f, 0, 0), player.RotationDirection);
		Engine.Step(1);
		Assert.Equal(new Vector3(0.5f, 0, 0), player.RotationDirection);
		Assert.InRange(player.transform.position.x - start.x, 0.15f, 0.25f);
		Input.acceleration = new Vector3(0.3f, -0.6f, -0.8f);
		Engine.Step(1);
		Assert.Equal(new Vector3(1, 0, 0), player.RotationDirection);
		Input.acceleration = new Vector3(0.1f, -0.6f, -0.8f);
		Engine.Step(1);
		Input.acceleration = new Vector3(0.108f, -0.6f, -0.8f);
		Engine.Step(1);
		Assert.Equal(Vector3.zero, player.MoveDirection);
		Input.SetTouches(new Touch { phase = TouchPhase.Began });
		Engine.Step(1);
		Assert.True(player.Jumping);
		Assert.True(Vector3.Dot(player.rigidbody.velocity, player.transform.up) > 4);
	}

	[Fact]
	public void FpsTouchSwipesStepTheWalkAndDragsTurn()
	{
		FauxGravityController player = Player(MoveType.FPSTouch);
		Transform body = player.transform;
		Swipe(100, 200);
		Assert.Equal(1, player.TouchDirect);
		Vector3 start = body.position;
		Engine.Step(2);
		Assert.True(Vector3.Dot(body.position - start, body.forward) > 0.3f);
		// A reverse swipe right after, or a 40-long one after 25 frames, is expected to leave the
		// walk at 1; later reverse swipes step it to 0, then -1.
		Swipe(200, 100);
		Assert.Equal(1, player.TouchDirect);
		Engine.Step(25);
		Swipe(100, 60);
		Assert.Equal(1, player.TouchDirect);
		Swipe(200, 100);
		Assert.Equal(0, player.TouchDirect);
		Engine.Step(25);
		Swipe(200, 100);
		Assert.Equal(-1, player.TouchDirect);
		// For up (0, 1, 0) and forward (0, 0, 1) this cross product is (1, 0, 0), the body's
		// right.
		Vector3 right = Vector3.Cross(body.up, body.forward);
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(3, 0) });
		Engine.Step(1);
		Assert.InRange(Vector3.Dot(body.forward, right), -0.01f, 0.01f);
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(10, 0) });
		Engine.Step(1);
		Assert.InRange(Vector3.Dot(body.forward, right), 0.03f, 0.04f);
		Sphere("obstacle", body.position + body.up - body.forward * 1.5f, 0.3f);
		Engine.Step(1);
		Assert.Equal(0, player.TouchDirect);
	}
}
