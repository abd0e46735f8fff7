// Example: builds one scene from the real classes and runs the stand-in engine's loop, as Unity would with a scene.
using System;
using UnityEngine;

GameObject planet = new GameObject("Planet");
planet.AddComponent<SphereCollider>().radius = 5;

GameObject player = new GameObject("Player");
player.transform.position = new Vector3(0, 9, 0);
player.AddComponent<SphereCollider>().radius = 0.5f;
FauxGravityController controller = player.AddComponent<FauxGravityController>();
controller.moveType = MoveType.FpsKey;
// Slow enough that turning upright each step keeps up with the curve of so small a planet.
controller.moveSpeed = 3;
player.GetComponent<Rigidbody>().freezeRotation = true;
FauxGravity gravity = player.GetComponent<FauxGravity>();
gravity.Planet = planet;

GameObject prefab = new GameObject("Particle");
prefab.AddComponent<Rigidbody>();
prefab.AddComponent<SphereCollider>().radius = 0.2f;
prefab.AddComponent<FauxGravity>();
prefab.AddComponent<FauxParticle>();
prefab.SetActive(false);

GameObject emitterObject = new GameObject("Emitter");
emitterObject.transform.position = new Vector3(-5, 0, 0);
FauxParticleEmitter emitter = emitterObject.AddComponent<FauxParticleEmitter>();
emitter.ParticleRigibody = prefab.GetComponent<Rigidbody>();
emitter.Planet = planet;
emitter.emitterType = EmitterType.Forever;
emitter.EmitTimeSpan = 700;
emitter.particleLifeTimeMillSec = 1800;
emitter.particleLifeTimeRand = 0;
emitter.forceDirectRand = 1;

// 50 frames a second: fall and land, walk while turning from 2 s, jump at 4.5 s, stop at 6.5 s.
for (int frame = 1; frame <= 325; frame++)
{
	Input.SetAxis("Vertical", frame > 100 && frame <= 225 ? 1 : 0);
	Input.SetAxis("Horizontal", frame > 100 && frame <= 225 ? 0.3f : 0);
	Input.SetKey(KeyCode.Space, frame == 226);
	Engine.Step(1);
	if (frame % 25 == 0)
		Console.WriteLine($"t={frame * Time.deltaTime:F1}s position={player.transform.position} height={player.transform.position.magnitude - 5.5f:F2}"
			+ $" Grounded={gravity.Grounded} Jumping={controller.Jumping} ParticleCounter={emitter.ParticleCounter} alive={UnityEngine.Object.FindObjectsOfType<FauxParticle>().Length}");
}
