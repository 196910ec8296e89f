/*
 * Each test passes Level a build action that places objects made by the static factory helpers.
 * Level loads the scene through CritterEscape, and the test then advances Host in timed runs and
 * checks transforms, death and target flags, CritterEscape's static counters and lines in
 * Host.Log. Level clears the log after the load step, so Count and Logged only see what the test's
 * own runs produce. The factories give each character the components and fields its script is
 * given here, such as Animation, renderers and effect objects. Several tests call Level more than
 * once, rebuilding level 40 with a new build action each time.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Characters, enemy AI, traps and switches, each in a level scene built from the game's own
/// classes and loaded through the game manager.
/// </summary>
public class CharacterTests : GameTest
{
	/// <summary>
	/// Starts the game (once) and loads level 40, a chapter-1 level without a level script, whose
	/// scene the build action makes. The log starts afresh.
	/// </summary>
	private void Level(Action build)
	{
		// StartGame runs only while no CritterEscape instance exists, so a second Level call in
		// the same test reuses the running game and only reloads the level.
		if(CritterEscape.Instance == null)
		{
			StartGame();
		}
		// The builder ignores the scene name it is handed and runs the test's build action, so
		// every load of level 40 here, including a reload after a failure, gets the test's
		// objects.
		Host.SceneBuilder = name => build();
		CritterEscape.LoadLevel(40);
		// One step lets the load take effect before the log is cleared; that is why the first test
		// sees exactly one "LoadLevel Level40" line, the one from its own reload.
		Host.Step();
		Host.Log.Clear();
	}
	
	private static int Count(string line)
	{
		// Whole-line matches only, so a test can assert that a sound played exactly once, as with
		// the discovery chime.
		return Host.Log.Count(l => l == line);
	}
	
	/// <summary>
	/// A GameObject at (x, 0, z) with a unit box standing on the ground.
	/// </summary>
	private static GameObject Body(string name, float x, float z, bool trigger = false)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, z);
		BoxCollider box = go.AddComponent<BoxCollider>();
		// Raising the centre by half a unit puts the default unit box between y 0 and 1, resting
		// on the ground instead of half below it.
		box.center = new Vector3(0, 0.5f, 0);
		box.isTrigger = trigger;
		return go;
	}
	
	private static Renderer Skin(GameObject go)
	{
		Renderer renderer = go.AddComponent<MeshRenderer>();
		renderer.material = new Material();
		return renderer;
	}
	
	private static CEPlayer Player(float x, float z)
	{
		GameObject go = Body("Player", x, z);
		Skin(go);
		return go.AddComponent<CEPlayer>();
	}
	
	private static T Enemy<T>(float x, float z, params float[] waypointZs) where T : CEEnemy
	{
		GameObject go = Body(typeof(T).Name, x, z);
		go.AddComponent<Animation>();
		T enemy = go.AddComponent<T>();
		enemy.pAlerted = enemy.pConfused = enemy.pAttack = new GameObject("FX");
		// One Waypoint transform per z given; with no z values the array is empty, which is how
		// most enemies here are made.
		enemy.Waypoints = waypointZs.Select(wz => new GameObject("Waypoint").transform).ToArray();
		for(int i = 0; i < waypointZs.Length; i++)
		{
			// Waypoints share the enemy's x, so patrols run along z: Enemy<NPC_WelkGuard>(0, 0, 6,
			// -6) gives points at (0, 0, 6) and (0, 0, -6).
			enemy.Waypoints[i].position = new Vector3(x, 0, waypointZs[i]);
		}
		// Pattern matching picks the extra fields per enemy type; a type not listed gets only the
		// common setup above.
		if(enemy is NPC_WelkGuard welk)
		{
			welk.Shadow = go.AddComponent<MeshRenderer>();
		}
		if(enemy is NPC_Guardamaton guardamaton)
		{
			guardamaton.pDeath = new GameObject("FX");
		}
		if(enemy is NPC_TCB3 radar)
		{
			radar.ScannerRenderer = go.AddComponent<MeshRenderer>();
			// A loaded asset, like the prefab it stands for, stays out of the scene.
			radar.LaserBlastPrefab = (GameObject)Resources.Load("Intros/MainIntro");
			// The component is added only when the loaded object lacks one, so a later radar enemy
			// never gives it a second LaserBlast.
			if(radar.LaserBlastPrefab.GetComponent<LaserBlast>() == null)
			{
				radar.LaserBlastPrefab.AddComponent<LaserBlast>();
			}
		}
		return enemy;
	}
	
	private static NPC_EscapingCritter Escapee(float x, float z)
	{
		GameObject go = Body("Escapee", x, z);
		GameObject model = new GameObject("Model");
		model.AddComponent<Animation>();
		model.transform.parent = go.transform;
		NPC_EscapingCritter critter = go.AddComponent<NPC_EscapingCritter>();
		// The Animation sits on the model child, so the animation checks in the critter tests go
		// through CachedModel.
		critter.CachedModel = model;
		critter.CachedCritterRenderer = Skin(model);
		// One Remains object serves for both the melted and the sliced leftovers.
		critter.MeltingCritterPrefab = critter.SlicedCritterPrefab = new GameObject("Remains");
		return critter;
	}
	
	private static NPC_RescuedCritter Rescued(float x, float z)
	{
		GameObject go = Body("Rescued", x, z);
		GameObject model = new GameObject("Model");
		model.AddComponent<Animation>();
		model.transform.parent = go.transform;
		NPC_RescuedCritter critter = go.AddComponent<NPC_RescuedCritter>();
		critter.CachedModel = model;
		critter.CachedCritterRenderer = Skin(model);
		return critter;
	}
	
	private static GameObject Finish(float x, float z)
	{
		GameObject go = Body("Finish", x, z, true);
		// The FinishPoint tag on a trigger box marks the goal that the escaping critter runs to.
		go.tag = "FinishPoint";
		return go;
	}
	
	private static CETrap Trap(float x, float z, float width, bool affectsPlayer, bool affectsEnemies)
	{
		GameObject go = Body("Trap", x, z, true);
		// Width runs along x and depth 2 along z around the trap's x: Trap(1, 0, 4, ...) covers x
		// from -1 to 3, so the player at 0 and the guard at 2 both stand inside it.
		go.GetComponent<BoxCollider>().size = new Vector3(width, 1, 2);
		CETrap trap = go.AddComponent<CETrap>();
		// Half a second before the trap first turns on; the trap test runs 0.7 seconds to get past
		// it.
		trap.ActivationDelay = 0.5f;
		trap.AffectsPlayer = affectsPlayer;
		trap.AffectsEnemies = affectsEnemies;
		return trap;
	}
	
	[Fact]
	public void WelkGuardPatrolsSpotsChimesOnceChasesAndCatchesThePlayer()
	{
		NPC_WelkGuard guard = null;
		// The guard starts at the origin with waypoints at z 6 then -6, while the player waits 30
		// units off along x.
		Level(() => { Player(30, 0); guard = Enemy<NPC_WelkGuard>(0, 0, 6, -6); });
		Host.Run(1.2f);
		// After 1.2 seconds it has walked toward the first waypoint, past z 4.
		Assert.True(guard.CachedTransform.position.z > 4);
		Host.Run(0.8f);
		// By 2 seconds it has turned back toward the second waypoint, now facing negative z.
		Assert.True(guard.CachedTransform.position.z < 4 && guard.CachedTransform.forward.z < 0);
		
		CEPlayer player = CritterEscape.Player;
		// The player is put 8 units along the guard's current heading, toward negative z, in front
		// of it.
		player.CachedTransform.position = guard.CachedTransform.position + new Vector3(0, 0, -8);
		Host.Run(0.4f);
		Assert.Same(player, guard.Target);
		Host.Run(1.5f);
		// Across the 1.5 second chase the chime is counted exactly once before the catch ends
		// gameplay.
		Assert.Equal(1, Count("PlayClipAtPoint discovery chime"));
		Assert.True(player.HasDied);
		Assert.Equal(1, CritterEscape.KOdByWelkGuard);
		Assert.False(CritterEscape.GameplayActive);
		// Two more seconds let the failed level reload: level 40 loads once more and the new
		// player is alive.
		Host.Run(2);
		Assert.Equal(1, Count("LoadLevel Level40"));
		Assert.False(CritterEscape.Player.HasDied);
	}
	
	[Fact]
	public void WelkGuardDropsAnEscapeeSalutesADisguiseAndIsStunnedByGas()
	{
		NPC_WelkGuard guard = null;
		Level(() => { Player(0, 8); guard = Enemy<NPC_WelkGuard>(0, 0); });
		Host.Run(0.4f);
		Assert.Same(CritterEscape.Player, guard.Target);
		// Moving the player 40 units away lets the guard drop its target and log the deaggro
		// event.
		CritterEscape.Player.CachedTransform.position = new Vector3(0, 0, 40);
		Host.Run(0.8f);
		Assert.Null(guard.Target);
		Assert.True(Logged("TrackEvent Total Welk Guard Deaggros"));
		
		Level(() => { Player(0, 8); guard = Enemy<NPC_WelkGuard>(0, 0); });
		// With the uniform on, the guard salutes the player within a second and never chimes.
		CritterEscape.Player.ActivateInfiniWelkUniform();
		Host.Run(1);
		Assert.True(Logged("PlayClipAtPoint guard_salute"));
		Assert.False(Logged("PlayClipAtPoint discovery chime"));
		
		Level(() => { Player(0, 4); guard = Enemy<NPC_WelkGuard>(0, 0); });
		// Gas mode stuns the guard into its dazed animation; over the following 3.5 seconds the
		// gas sound is counted twice, the player survives and no guard KO is recorded.
		CritterEscape.Player.GaseousMode = true;
		Host.Run(0.4f);
		Assert.True(guard.Stunned && guard.animation.IsPlaying("dazed"));
		Host.Run(3.5f);
		Assert.Equal(2, Count("PlayClipAtPoint gaseous"));
		Assert.False(CritterEscape.Player.HasDied);
		Assert.Equal(0, CritterEscape.KOdByWelkGuard);
	}
	
	[Fact]
	public void WelkGuardIsKnockedOutByRampageAndOnceByBurnAndMelt()
	{
		NPC_WelkGuard guard = null, other = null;
		Level(() => { Player(0, 2); guard = Enemy<NPC_WelkGuard>(0, 0); other = Enemy<NPC_WelkGuard>(30, 0); });
		// A rampaging player 2 units away knocks the nearer guard down within 0.4 seconds and
		// plays the attack sound.
		CritterEscape.Player.ActivateInfiniHulk();
		Host.Run(0.4f);
		Assert.True(guard.HasDied && guard.animation.IsPlaying("knockdown"));
		Assert.True(Logged("PlayClipAtPoint critter_attack"));
		Assert.Equal(1, CritterEscape.WelkGuardsKOd);
		other.Burn();
		// Burn then Melt on the same guard add one KO, taking the total from 1 to 2 rather than 3,
		// and the melt death sound is not played.
		other.Melt();
		Assert.Equal(2, CritterEscape.WelkGuardsKOd);
		Assert.False(Logged("PlayClipAtPoint ce_bubbly_death"));
		Host.Run(2);
		// Unity's overloaded == reports destroyed objects as null, so this checks that both
		// knocked-out guards are removed within two seconds.
		Assert.True(guard == null && other == null);
	}
	
	[Fact]
	public void GuardamatonSpotsChasesAndSplattersThePlayer()
	{
		// The player stands 9 units in front; within 1.5 seconds it is spotted, chased and
		// splattered, with one chime.
		Level(() => { Player(0, 9); Enemy<NPC_Guardamaton>(0, 0); });
		Host.Run(1.5f);
		Assert.True(CritterEscape.Player.HasDied);
		Assert.Equal(1, CritterEscape.KOdByGuardamaton);
		Assert.Equal(1, Count("PlayClipAtPoint discovery chime"));
		Assert.False(CritterEscape.GameplayActive);
	}
	
	[Fact]
	public void GuardamatonIsKnockedOutByRampageMeltAndSliceOnce()
	{
		NPC_Guardamaton guard = null, other = null;
		Level(() => { Player(0, 2); guard = Enemy<NPC_Guardamaton>(0, 0); other = Enemy<NPC_Guardamaton>(30, 0); });
		CritterEscape.Player.ActivateMightyMuck();
		Host.Run(0.4f);
		Assert.True(guard.HasDied);
		Assert.Equal(1, CritterEscape.GuardamatonsKOd);
		other.Melt();
		// Melt then Slice add one KO, which with the rampage KO makes 2 Guardamaton KOs and 2
		// enemies defeated.
		other.Slice();
		Assert.Equal(2, CritterEscape.GuardamatonsKOd);
		Assert.Equal(2, CritterEscape.EnemiesDefeated);
		Assert.False(CritterEscape.Player.HasDied);
	}
	
	[Fact]
	public void RadarRobotTurnsAndBlastsThePlayerInItsCone()
	{
		NPC_TCB3 radar = null;
		Level(() => { Player(6, 0); radar = Enemy<NPC_TCB3>(0, 0); });
		Host.Run(0.5f);
		// The player stands at (6, 0, 0); after 0.5 seconds the heading is expected 0.5 × 80 = 40
		// degrees from forward, compared to whole degrees.
		Assert.Equal(0.5f * 80, Vector3.Angle(Vector3.forward, radar.CachedTransform.forward), 0);
		Assert.False(CritterEscape.Player.HasDied);
		Host.Run(0.4f);
		// By 0.9 seconds the player is blasted and counted once.
		Assert.True(CritterEscape.Player.HasDied);
		Assert.Equal(1, CritterEscape.KOdByTCB);
		LaserBlast blast = UnityEngine.Object.FindObjectOfType<LaserBlast>();
		// The spawned blast aims at the player's transform and is gone half a second later.
		Assert.Same(CritterEscape.Player.CachedTransform, blast.Target);
		Host.Run(0.5f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LaserBlast>());
	}
	
	[Fact]
	public void RadarRobotSparesAMuckedPlayerKillsCrittersAndCannotSeeThroughWalls()
	{
		Level(() => { Player(6, 0); Enemy<NPC_TCB3>(0, 0); });
		CritterEscape.Player.ActivateMightyMuck();
		Host.Run(1);
		Assert.False(CritterEscape.Player.HasDied);
		// The player survives the robot under Mighty Muck while KOdByTCB still reads 1.
		Assert.Equal(1, CritterEscape.KOdByTCB);
		
		NPC_RescuedCritter critter = null;		
		Level(() => { Player(-30, 0); Enemy<NPC_TCB3>(0, 0); critter = Rescued(6, 0); });
		// ActionDelay(5) holds the critter in place at (6, 0, 0) through the one second run.
		critter.ActionDelay(5);
		Host.Run(1);
		Assert.True(critter.HasDied);
		// The one dead critter is counted both as sacrificed and as lost.
		Assert.Equal(1, CritterEscape.CrittersSacrificed);
		Assert.Equal(1, CritterEscape.LostCritters);
		
		// A wall at x 3, scaled to 3 high and 4 deep, stands between robot and player, who
		// survives 1.5 seconds.
		Level(() => { Player(6, 0); Enemy<NPC_TCB3>(0, 0); Body("Wall", 3, 0).transform.localScale = new Vector3(1, 3, 4); });
		Host.Run(1.5f);
		Assert.False(CritterEscape.Player.HasDied);
	}
	
	[Fact]
	public void EscapingCritterRunsToTheFinishPointAndIsRemovedThere()
	{
		NPC_EscapingCritter critter = null;
		// The finish lies 20 units along x; after one second the critter is between x 7 and 9,
		// roughly 8 units per second, and playing its run animation.
		Level(() => { Player(-30, 0); Finish(20, 0); critter = Escapee(0, 0); });
		Host.Run(1);
		Assert.InRange(critter.CachedTransform.position.x, 7f, 9f);
		Assert.True(critter.CachedModel.animation.IsPlaying("run"));
		Host.Run(1.5f);
		// Reaching the finish trigger removes the critter without ending gameplay.
		Assert.True(critter == null);
		Assert.True(CritterEscape.GameplayActive);
	}
	
	[Fact]
	public void EscapingCritterDiesOnlyOnce()
	{
		NPC_EscapingCritter critter = null;
		Level(() => { Player(-30, 0); Finish(20, 0); critter = Escapee(0, 0); });
		// One step runs the scene before the deaths are called.
		Host.Step();
		critter.Burn();
		critter.Melt();
		critter.Slice();
		critter.Die();
		// Only the first death, the burn, plays its sound; the later slice and plain death play
		// none, and the renderer stays on for the burned animation.
		Assert.Equal(1, Count("PlayClipAtPoint critter_burned"));
		Assert.False(Logged("PlayClipAtPoint critter_sliced") || Logged("PlayClipAtPoint critter_death"));
		Assert.True(critter.CachedCritterRenderer.enabled);
		Host.Run(0.5f);
		Assert.True(critter.CachedModel.animation.IsPlaying("burned"));
	}
	
	[Fact]
	public void RescuedCritterFollowsAtThePlayersSpeedAndIsLostOnlyWithoutMightyMuck()
	{
		NPC_RescuedCritter critter = null;
		Level(() => { Player(10, 0); critter = Rescued(0, 0); });
		CritterEscape.Player.ActivateInfiniLightning();
		Host.Run(0.5f);
		// With lightning on, the critter's RunSpeed is expected to equal twice the player's Speed.
		Assert.Equal(CritterEscape.Player.Speed * 2, critter.RunSpeed);
		Host.Run(1);
		// It stops short of the player at x 10 by CompletionLeeway, with 0.3 units of slack.
		Assert.InRange(critter.CachedTransform.position.x, 10 - critter.CompletionLeeway, 10.3f - critter.CompletionLeeway);
		
		CritterEscape.Player.ActivateMightyMuck();
		// Under Mighty Muck neither Die nor Burn kills it; once the muck is off, Melt kills it and
		// the later Die adds no second lost critter.
		critter.Die();
		critter.Burn();
		Assert.False(critter.HasDied);
		CritterEscape.Player.MightyMuckActive = false;
		critter.Melt();
		critter.Die();
		Assert.Equal(1, CritterEscape.LostCritters);
		Assert.True(critter.HasDied);
		
		// Dead, it stays put in its death animation until it is removed.
		CritterEscape.Player.CachedTransform.position = new Vector3(30, 0, 0);
		Host.Run(0.5f);
		Assert.Equal(0f, critter.Speed);
		Assert.True(critter.CachedModel.animation.IsPlaying("sink"));
	}
	
	[Fact]
	public void TrapTurnsOnAndOffAndHitsWhatEnteredWhileOffOnce()
	{
		CETrap playerTrap = null;
		NPC_WelkGuard spared = null, hit = null;
		Level(() =>
		{
			Player(0, 0);
			spared = Enemy<NPC_WelkGuard>(2, 0);
			// Both guards face +x.
			spared.CachedTransform.rotation = Quaternion.LookRotation(Vector3.right);
			hit = Enemy<NPC_WelkGuard>(40, 0);
			hit.CachedTransform.rotation = Quaternion.LookRotation(Vector3.right);
			playerTrap = Trap(1, 0, 4, true, false);
			Trap(40, 0, 2, false, true);
		});
		// Traps start off and are on by 0.7 seconds, past the 0.5 second delay.
		Assert.False(playerTrap.IsActive);
		Host.Run(0.7f);
		Assert.True(playerTrap.IsActive);
		// The player trap kills the player and the enemy trap at x 40 kills the guard inside it,
		// while the guard at x 2 stands in the player trap, which does not affect enemies, and is
		// spared.
		Assert.True(CritterEscape.Player.HasDied);
		Assert.True(hit.HasDied);
		Assert.False(spared.HasDied);
		// The trap then cycles off and on in half-second phases, while each KO counter stays at 1
		// through the second on phase.
		Host.Run(0.5f);
		Assert.False(playerTrap.IsActive);
		Host.Run(0.5f);
		Assert.True(playerTrap.IsActive);
		Assert.Equal(1, CritterEscape.KOdByTraps);
		Assert.Equal(1, CritterEscape.KOdEnemiesWithTraps);
	}
	
	[Fact]
	public void SwitchFiresOnlyForThePlayerWhileActiveAndActivatesItsTargets()
	{
		CESwitch button = null;
		CETrap door = null;
		Level(() =>
		{
			// The player starts 20 units from the switch at x 0, and the escapee at x -5 runs past
			// it toward the finish at x 40.
			Player(-20, 0);
			Finish(40, 0);
			Escapee(-5, 0);
			door = Trap(60, 0, 1, false, false);
			// A delay of 100 keeps the door from turning on by itself during the test.
			door.ActivationDelay = 100;
			button = Body("Switch", 0, 0, true).AddComponent<CESwitch>();
			button.IsActive = true;
			button.Targets = new REActor[] { door };
		});
		Host.Run(1);
		// After a second with only the escapee moving, the switch is still active and the door
		// still off.
		Assert.True(button.IsActive && !door.IsActive);
		CritterEscape.Player.CachedTransform.position = Vector3.zero;
		Host.Step();
		// The player stepping onto it turns the switch off and the door on.
		Assert.True(!button.IsActive && door.IsActive);
		CritterEscape.Player.CachedTransform.position = new Vector3(-20, 0, 0);
		// Leaving and stepping back onto the now inactive switch fires nothing more, so
		// SwitchesHit stays at 1.
		Host.Step();
		CritterEscape.Player.CachedTransform.position = Vector3.zero;
		Host.Step();
		Assert.True(door.IsActive);
		Assert.Equal(1, CritterEscape.SwitchesHit);
	}
	
	[Fact]
	public void TargetDummyTakesARampagingPlayersHitThenRests()
	{
		GameObject dummy = null;
		Level(() =>
		{
			Player(0, 5);
			// The dummy sits at the origin with the player 5 units away along z.
			dummy = new GameObject("Dummy");
			dummy.AddComponent<Animation>();
			dummy.AddComponent<TargetDummyScript>();
		});
		Host.Run(1);
		// A second near it without rampage gives no hit.
		Assert.False(Logged("PlayClipAtPoint ce_dummy_hit"));
		CritterEscape.Player.ActivateInfiniHulk();
		// Rampaging 2 units away, the player hits once, plays the attack sound once and ends up
		// facing negative z, toward the dummy, which plays its hit animation.
		CritterEscape.Player.CachedTransform.position = new Vector3(0, 0, 2);
		Host.Run(1.5f);
		Assert.Equal(1, Count("PlayClipAtPoint ce_dummy_hit"));
		Assert.Equal(1, Count("PlayClipAtPoint critter_attack"));
		Assert.True(dummy.animation.IsPlaying("Take 001"));
		Assert.True(CritterEscape.Player.CachedTransform.forward.z < 0);
		Host.Run(1);
		// A second later the dummy is hit again, bringing the count to 2.
		Assert.Equal(2, Count("PlayClipAtPoint ce_dummy_hit"));
	}
	
	[Fact]
	public void UnitsKeepToFactionRadiusAndWallsAndStayPutWhileEncumbered()
	{
		NPC_WelkGuard guard = null, ally = null;
		NPC_RescuedCritter near = null;
		Level(() =>
		{
			Player(0, 8);
			// The guard's one waypoint is at z 20; the ally stands at x 1, a rescued critter at z
			// 6, and the wall at z 3 spans x -2 to 2 between the guard and the player at z 8.
			guard = Enemy<NPC_WelkGuard>(0, 0, 20);
			ally = Enemy<NPC_WelkGuard>(1, 0);
			near = Rescued(0, 6);
			Body("Wall", 0, 3).transform.localScale = new Vector3(4, 3, 1);
		});
		// ActionDelay(1) keeps the guard at z 0 for 0.9 seconds; half a second more and it has
		// started toward its waypoint.
		guard.ActionDelay(1);
		Host.Run(0.9f);
		Assert.Equal(0f, guard.CachedTransform.position.z);
		// The critter, 6 away, is the nearest Team1 unit within 10 but not within 5, and the ally
		// finds the guard as its nearest Team2 unit.
		Assert.Same(near, guard.GetNearestUnit("Team1", 10));
		Assert.Null(guard.GetNearestUnit("Team1", 5));
		Assert.Same(guard, ally.GetNearestUnit("Team2", 10));
		// The wall blocks the line to the player, so the player is out of view and never becomes
		// the target.
		Assert.True(guard.BlockedByWall(CritterEscape.Player.CachedTransform));
		Assert.False(guard.ObjectInFieldOfView(CritterEscape.Player.CachedTransform));
		Assert.Null(guard.Target);
		Host.Run(0.5f);
		Assert.True(guard.CachedTransform.position.z > 0);
	}
}
