/*
 * Builds small scenes around single enemy scripts, spawners and scene helpers, calls Load, then
 * steps frames and checks positions, animator flags, which sound plays and what got destroyed.
 * Sound prefabs and projectile templates are made inactive, so object searches find only the
 * copies made while the scene runs. Collisions are faked by sending trigger messages with a
 * collider. Sight is steered by putting targets on layer 9 and blockers on layer 8 and toggling
 * them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using Xunit;
using LB = LetterboxCamera;
using Area = BossArenaAreaManager.BossArenaAreaIdentifier;

/// <summary>Enemies, projectiles, scene helpers and the side-scrolling runner.</summary>
public class EnemyAndSceneTests : SceneTest
{
	/// <summary>
	/// One 60 Hz frame, the step used for single-frame checks.
	/// </summary>
	const float Frame = 1f / 60;

	/// <summary>A sound prefab (inactive) whose clip lasts the given seconds.</summary>
	GameObject Sfx(string name, float seconds = 1)
	{
		// A mono clip of 44100 * seconds samples at 44100 Hz lasts exactly that many seconds; for
		// example, 0.5 gives 22050 samples.
		GameObject sfx = Make(name, typeof(AudioSource));
		sfx.GetComponent<AudioSource>().clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
		// Kept inactive so Playing, which finds only active objects, never returns the prefab
		// itself.
		sfx.SetActive(false);
		return sfx;
	}

	GameObject At(string name, float x, params System.Type[] components)
	{
		GameObject go = Make(name, components);
		go.transform.position = new Vector3(x, 0, 0);
		return go;
	}

	/// <summary>The first sound playing in the scene.</summary>
	static AudioSource Playing() => Object.FindObjectOfType<AudioSource>();

	/// <summary>
	/// Fakes a trigger entry. The collider passed is the BoxCollider2D of other.
	/// </summary>
	static void Hit(Component trigger, GameObject other) => trigger.gameObject.SendMessage("OnTriggerEnter2D", other.GetComponent<BoxCollider2D>());

	/// <summary>A walking enemy that dashes at what it sees on layer 9.</summary>
	AIDashOnSight DashEnemy()
	{
		AIDashOnSight sight = Make("Enemy", typeof(Character), typeof(CorgiController), typeof(AIWalk), typeof(CharacterHorizontalMovement),
			typeof(CharacterDash), typeof(AIDashOnSight), typeof(BoxCollider2D)).GetComponent<AIDashOnSight>();
		// Sees only layer 9, where the tests put the player.
		sight.TargetLayerMask = 1 << 9;
		return sight;
	}

	/// <summary>
	/// The phases are a 0.5 s start, a 0.5 s loop and a 0.25 s end, and the rock flies to a target
	/// at x = 3. Load runs here, so callers only start spawning.
	/// </summary>
	RockProjectileSpawner Rock(bool animated)
	{
		GameObject prefab = Make("Projectile", typeof(SpriteRenderer), typeof(PathedProjectile));
		prefab.GetComponent<PathedProjectile>().loopSfx = Sfx("Whoosh");
		prefab.SetActive(false);
		RockProjectileSpawner rock = (animated ? Make("Rock", typeof(Animator), typeof(SpriteRenderer)) : Make("Rock")).AddComponent<RockProjectileSpawner>();
		rock.startDuration = rock.loopDuration = 0.5f;
		rock.endDuration = 0.25f;
		rock.destroySfx = Sfx("Boom");
		rock.rockSpawner = Make<CustomManualProjectileSpawner>();
		rock.rockSpawner.Projectile = prefab.GetComponent<PathedProjectile>();
		rock.rockSpawner.Destination = At("Target", 3).transform;
		Load();
		return rock;
	}

	[Fact]
	public void RockLaunchedAfterPhasesFliesToTargetAndIsDestroyed()
	{
		RockProjectileSpawner rock = Rock(true);
		Animator animator = rock.GetComponent<Animator>();
		SpriteRenderer visuals = rock.GetComponent<SpriteRenderer>();
		Assert.False(visuals.enabled);

		rock.startRockSpawning();
		// At 0.9 s the start and loop phases, 1.0 s together, are not over, so the rock shows
		// looping and nothing has launched yet.
		Run(0.9f);
		Assert.True(visuals.enabled && animator.GetBool("Loop"));
		Assert.False(animator.GetBool("End"));
		Assert.Null(Object.FindObjectOfType<PathedProjectile>());

		// By 1.2 s the end phase is on, and a launched rock lies between x = 0.5 and 2.5 on its
		// way to 3, flipped and playing its whoosh.
		Run(0.3f);
		PathedProjectile rockShot = Object.FindObjectOfType<PathedProjectile>();
		Assert.True(animator.GetBool("End") && rockShot.GetComponent<SpriteRenderer>().flipX);
		Assert.InRange(rockShot.transform.position.x, 0.5f, 2.5f);
		Assert.Equal("Whoosh", Playing().clip.name);

		// By 1.8 s the rock is destroyed, the boom plays at the target's x = 3, and the spawner's
		// sprite is hidden again.
		Run(0.6f);
		Assert.True(rockShot == null);
		Assert.False(visuals.enabled);
		Assert.Equal("Boom", Playing().clip.name);
		Assert.Equal(3f, Playing().transform.position.x, 3);
	}

	[Fact]
	public void RockSpawner_WithoutAnimatorLaunchesAtOnce()
	{
		RockProjectileSpawner rock = Rock(false);
		// With no Animator, the projectile exists right after the call, and within 1 s it is gone
		// and has boomed.
		rock.startRockSpawning();
		Assert.NotNull(Object.FindObjectOfType<PathedProjectile>());
		Run(1);
		Assert.Null(Object.FindObjectOfType<PathedProjectile>());
		Assert.Equal("Boom", Playing().clip.name);
	}

	[Fact]
	public void PathFollowerMovesAlongPathFallingOnlyWhileVertical()
	{
		PathFollowAI ghost = Make("Ghost", typeof(Animator), typeof(PathFollowAI)).GetComponent<PathFollowAI>();
		// The path goes down 2 units and then right 3, at 2 units per second.
		ghost.PathElements = new List<Vector3> { Vector3.zero, new Vector3(0, -2, 0), new Vector3(3, -2, 0) };
		ghost.MovementSpeed = 2;
		ghost.MinDistanceToGoal = 0.01f;
		ghost.loopSfx = Sfx("Hum");
		Animator animator = ghost.GetComponent<Animator>();
		Load();
		// At 0.5 s the ghost has moved 2 * 0.5 = 1 unit down, so y = -1 and it is falling.
		Run(0.5f);
		Assert.True(animator.GetBool("Falling"));
		Assert.Equal(-1f, ghost.transform.position.y, 1);
		Assert.True(Playing().isPlaying);

		// At 1.5 s the corner was reached at 1.0 s, and 0.5 s more moves it about 1 unit right.
		// Falling is off on the level leg.
		Run(1);
		Assert.False(animator.GetBool("Falling"));
		Assert.Equal(-2f, ghost.transform.position.y, 3);
		Assert.InRange(ghost.transform.position.x, 0.5f, 1.5f);

		// Disabling the follower leaves no playing sound to find on the next frame.
		ghost.gameObject.SetActive(false);
		Host.Step(Frame);
		Assert.Null(Playing());
	}

	[Fact]
	public void DashesAtSeenPlayerUnlessBlockedAndStoppersEndIt()
	{
		AIDashOnSight sight = DashEnemy();
		GameObject enemy = sight.gameObject;
		// The wall at x = 2 on layer 8 sits between the enemy and the player at x = 5, so there is
		// no dash until the wall is disabled.
		sight.BlockingMask = 1 << 8;
		At("Player", 5, typeof(BoxCollider2D)).layer = 9;
		GameObject wall = At("Wall", 2, typeof(BoxCollider2D));
		wall.layer = 8;
		RalvavoDashStopper bossStopper = Make<RalvavoDashStopper>();
		DashStopper dashStopper = Make<DashStopper>();
		AIStopper walkStopper = Make<AIStopper>();
		CharacterDash dash = enemy.GetComponent<CharacterDash>();
		Character character = enemy.GetComponent<Character>();
		Load();
		Assert.False(dash.isDashing());

		wall.SetActive(false);
		Host.Step(Frame);
		Assert.True(dash.isDashing());
		// The enemy dashes right at speed 40.
		Assert.Equal(40f, enemy.GetComponent<CorgiController>().Speed.x);

		// The boss stopper ignores the untagged enemy and stops the BossEnemy one. A frame later
		// the enemy dashes right again.
		Hit(bossStopper, enemy);
		Assert.True(dash.isDashing());
		enemy.tag = "BossEnemy";
		Hit(bossStopper, enemy);
		Assert.False(dash.isDashing());
		Host.Step(Frame);
		Assert.True(character.IsFacingRight && dash.isDashing());

		// The plain dash stopper ends the dash and turns the enemy left at a speed of -8. The walk
		// stopper turns it right again.
		Hit(dashStopper, enemy);
		Assert.False(dash.isDashing());
		Host.Step(Frame);
		Assert.False(character.IsFacingRight || dash.isDashing());
		Assert.Equal(-8f, enemy.GetComponent<CorgiController>().Speed.x);

		Hit(walkStopper, enemy);
		Host.Step(Frame);
		Assert.True(character.IsFacingRight);
	}

	[Fact]
	public void AIDashOnSight_NoDashTooCloseOrUnseenAndStopsOnHit()
	{
		AIDashOnSight sight = DashEnemy();
		GameObject enemy = sight.gameObject;
		// With MinDistance 3, a player exactly 3 away draws no dash.
		sight.MinDistance = 3;
		sight.stopDashingOnHit = true;
		GameObject player = At("Player", 3, typeof(BoxCollider2D));
		player.layer = 9;
		CharacterDash dash = enemy.GetComponent<CharacterDash>();
		Load();
		Assert.False(dash.isDashing());

		// While the enemy is invisible, even a player at 5 draws no dash. Once it is visible
		// again, the dash starts.
		enemy.SendMessage("OnBecameInvisible");
		player.transform.position = new Vector3(5, 0, 0);
		Host.Step(Frame);
		Assert.False(dash.isDashing());
		enemy.SendMessage("OnBecameVisible");
		Host.Step(Frame);
		Assert.True(dash.isDashing());

		// With stopDashingOnHit set, touching a crate ends the dash and turns the enemy left.
		Hit(sight, At("Crate", 1, typeof(BoxCollider2D)));
		Host.Step(Frame);
		Assert.False(dash.isDashing() || enemy.GetComponent<Character>().IsFacingRight);
	}

	[Fact]
	public void ShooterFiresOnIntervalNearCameraAndCrowdCheers()
	{
		// The camera sits at x = 50.
		At("Camera", 50).tag = "MainCamera";
		Weapon bottle = Make<Weapon>("Bottle");
		Weapon glass = Make<Weapon>("Glass");
		ShootDown shooter = Make("Shooter", typeof(Character), typeof(ShootDown)).GetComponent<ShootDown>();
		shooter.throwInterval = 1;
		shooter.WeaponPool = new[] { bottle, glass };
		WineThrowers crowd = Make<WineThrowers>();
		crowd.throwers = new[] { Make("Fan1", typeof(Animator), typeof(CharacterHandleWeapon)), Make("Fan2", typeof(Animator), typeof(CharacterHandleWeapon)) };
		int Cheering() => crowd.throwers.Count(fan => fan.GetComponent<Animator>().GetBool("cheer"));
		Random.InitState(1);
		Load();
		// With a 1 s interval there are 4 throws in 4.5 s, and seed 1 uses both weapons. Moved to
		// x = 200, 150 from the camera, the shooter throws no more.
		Run(4.5f);
		Assert.Equal(4, bottle.ShotsFired + glass.ShotsFired);
		Assert.True(bottle.ShotsFired > 0 && glass.ShotsFired > 0);
		shooter.transform.position = new Vector3(200, 0, 0);
		Run(1);
		Assert.Equal(4, bottle.ShotsFired + glass.ShotsFired);

		// One fan cheers between 0.9 s and 1.1 s after the start and stops by 2.6 s. After
		// stopThrowing, no fan cheers for 3 s.
		crowd.startThrowing();
		Run(0.9f);
		Assert.Equal(0, Cheering());
		Run(0.2f);
		Assert.Equal(1, Cheering());
		Run(1.5f);
		Assert.Equal(0, Cheering());
		crowd.stopThrowing();
		Run(3);
		Assert.Equal(0, Cheering());
	}

	[Fact]
	public void SchatzluziRunsAtSightStopsAtStopperAndPortalsAway()
	{
		GameObject luzi = Make("Luzi", typeof(Animator), typeof(Character), typeof(CorgiController), typeof(CharacterHorizontalMovement),
			typeof(Schatzluzi), typeof(BoxCollider2D));
		CharacterHorizontalMovement movement = luzi.GetComponent<CharacterHorizontalMovement>();
		// Movement is disabled so that the run starts only when it is switched on again.
		movement.enabled = false;
		Schatzluzi schatzluzi = luzi.GetComponent<Schatzluzi>();
		schatzluzi.MoveOnSightLayer = 1 << 9;
		schatzluzi.MoveOnSightObstaclesLayer = 1 << 8;
		schatzluzi.startRunningSfx = Sfx("Go");
		// The player is at x = -5 on layer 9, and a wall at x = -2 on layer 8 blocks the view.
		At("Player", -5, typeof(BoxCollider2D)).layer = 9;
		GameObject wall = At("Wall", -2, typeof(BoxCollider2D));
		wall.layer = 8;
		Schatzluzi_Stopper stopper = Make<Schatzluzi_Stopper>();
		Animator animator = luzi.GetComponent<Animator>();
		Load();
		Assert.False(movement.enabled || animator.GetBool("Running"));

		wall.SetActive(false);
		Host.Step(Frame);
		Assert.True(movement.enabled && animator.GetBool("Running"));
		Assert.Equal("Go", Playing().clip.name);

		// After the stopper, casting starts at once, the idle before the port comes at 1 s, and
		// the jump through the portal comes at 2 s while the object still exists. By 2.5 s it is
		// destroyed, and a destroyed Unity object compares equal to null.
		Hit(stopper, luzi);
		Host.Step(Frame);
		Assert.False(movement.enabled || animator.GetBool("Running"));
		Assert.True(animator.GetBool("CastingPortal"));
		Run(1);
		Assert.True(animator.GetBool("IdleBeforePort") && !animator.GetBool("CastingPortal"));
		Run(1);
		Assert.True(animator.GetBool("JumpThroughPortal") && luzi);
		Run(0.5f);
		Assert.True(luzi == null);
	}

	[Fact]
	public void SceneHelpersDoWhatTheirNamesSay()
	{
		// 1024 by 768 is 4:3, and the scaler ends up with fourToThreeScale.
		Host.SetScreen(1024, 768);
		Make("Camera", typeof(Camera)).tag = "MainCamera";
		AspectRatioScaleChanger scaler = Make<AspectRatioScaleChanger>();
		scaler.fourToThreeScale = new Vector3(0.5f, 0.5f, 1);
		Rotate spinner = Make<Rotate>();
		AnimationDestroyer explosion = Make<AnimationDestroyer>();
		explosion.aliveTime = 0.5f;
		CountdownActivator countdown = Make<CountdownActivator>();
		countdown.countdownObjects = new[] { Make("3"), Make("2"), Make("1") };
		countdown.shortBeepSfx = Sfx("Beep", 0.5f);
		countdown.longBeepSfx = Sfx("LongBeep");
		string Shown() => string.Concat(countdown.countdownObjects.Where(o => o.activeSelf).Select(o => o.name));
		ObjectActivator activator = Make<ObjectActivator>();
		GameObject sleeper = Make("Sleeper");
		sleeper.SetActive(false);
		GameObject killed = Make("Killed", typeof(Health));
		activator.objectsToActivate = new[] { sleeper, killed };
		BossEnvironment environment = Make<BossEnvironment>();
		GameObject gate = At("Gate", 4);
		gate.SetActive(false);
		environment.bossObjects = new[] { gate };
		environment.effect = At("Smoke", -9, typeof(Rigidbody2D));
		BossPosition positions = Make<BossPosition>();
		positions.firstPosition = At("Left", 0);
		positions.secondPosition = At("Right", 10);
		BossArenaAreaManager arena = Make<BossArenaAreaManager>();
		BossArenaArea bottom = Make<BossArenaArea>();
		bottom.transform.SetParent(arena.transform);
		bottom.setAreaOnEnter = Area.BOTTOM;
		GameObject player = Make("Player", typeof(BoxCollider2D));
		player.tag = "Player";
		Load();
		Assert.Equal(new Vector3(0.5f, 0.5f, 1), scaler.transform.localScale);
		// With the boss at x = 2, between Left at 0 and Right at 10, the expected result is
		// secondPosition.
		Assert.Same(positions.secondPosition, positions.getNearestPosition(At("Boss", 2)));
		// An untagged crate leaves the arena at its starting TOP, while the Player-tagged object
		// sets BOTTOM.
		Hit(bottom, At("Crate", 0, typeof(BoxCollider2D)));
		Assert.Equal(Area.TOP, arena.currentArea);
		Hit(bottom, player);
		Assert.Equal(Area.BOTTOM, arena.currentArea);

		// killed is switched off before the activator runs and stays off, unlike sleeper.
		killed.SetActive(false);
		countdown.startCountdown();
		activator.gameObject.SendMessage("OnBecameVisible");
		environment.setBossObjectsActive(true);
		Assert.Equal("3", Shown());
		Assert.Equal("Beep", Playing().clip.name);
		Run(0.4f);
		// The spinner's y angle is expected to equal 100 degrees per second of elapsed time.
		Assert.Equal(Time.time * 100, spinner.transform.eulerAngles.y, 1);
		Assert.True(explosion && sleeper.activeSelf);
		Assert.False(killed.activeSelf || gate.activeSelf);

		// At 1.1 s the explosion is gone after its 0.5 s, the countdown shows 2 and the gate is
		// active. With the effect template disabled, the only active Rigidbody2D is a copy at the
		// gate's x = 4.
		Run(0.7f);
		Assert.True(explosion == null);
		Assert.Equal("2", Shown());
		Assert.True(gate.activeSelf);
		environment.effect.SetActive(false);
		Assert.Equal(4f, Object.FindObjectOfType<Rigidbody2D>().transform.position.x);
		// Each number shows for 1 s: 1 with the long beep at 2.1 s, then nothing at 3.1 s.
		Run(1);
		Assert.Equal("1", Shown());
		Assert.Equal("LongBeep", Playing().clip.name);
		Run(1);
		Assert.Equal("", Shown());
	}

	[Fact]
	public void RunnerShowsFoodLogsWinScrollsTeleportsAndLoops()
	{
		GameObject dragonObject = Make("Dragon", typeof(LB.DragonClass), typeof(LB.PlayerScrollScript), typeof(BoxCollider2D));
		LB.DragonClass dragon = dragonObject.GetComponent<LB.DragonClass>();
		// fruit + meat = 2 is the number both texts show first.
		dragon.fruit = dragon.meat = 1;
		dragonObject.GetComponent<LB.PlayerScrollScript>().speed = 0.1f;
		GameObject cam = Make("Camera");
		cam.transform.SetParent(dragonObject.transform);
		LB.FoodTracker tracker = Make<LB.FoodTracker>();
		tracker.dragon = dragon;
		tracker.textPieces = new[] { Make<Text>(), Make<Text>() };
		Make<LB.GameManager>().player = dragon;
		LB.Parralax hills = At("Hills", 5, typeof(LB.Parralax)).GetComponent<LB.Parralax>();
		hills.cameraTransform = cam.transform;
		LB.TeleportPlayer teleport = Make<LB.TeleportPlayer>();
		teleport.parralaxObjects = new[] { hills };
		LB.LoopingTerrain terrain = Make<LB.LoopingTerrain>();
		terrain.upperTerrainDummy = cam;
		// The lower dummy at x = 0.45 moves with the terrain as its child, and the upper dummy is
		// the camera.
		terrain.lowerTerrainDummy = At("Edge", 0.45f);
		terrain.lowerTerrainDummy.transform.SetParent(terrain.transform);
		terrain.jumpPosition = new Vector3(10, 0, 0);
		// Console output is captured so the win message can be checked, and it is restored in
		// finally for later tests.
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try
		{
			Load();
			Run(9 * Frame);
			// After the opening frames the dragon, with its child camera, is at x = 1, and the
			// hills have moved half that, from 5 to 5.5. The terrain has jumped to x = 10.
			Assert.Equal(1f, dragonObject.transform.position.x, 3);
			Assert.Equal(5.5f, hills.transform.position.x, 3);
			Assert.Equal(10f, terrain.transform.position.x, 3);
			Assert.All(tracker.textPieces, text => Assert.Equal("2", text.text));
			Assert.DoesNotContain("Won", log.ToString());

			// Raising fruit to 3 makes the total 4 and logs the win with both counts.
			dragon.fruit = 3;
			Host.Step(Frame);
			Assert.Equal("4", tracker.textPieces[1].text);
			Assert.Contains("You've Won Meat 1 Fruit 3", log.ToString());

			float gap = hills.transform.position.x - dragonObject.transform.position.x;
			// The teleport puts the dragon at x = -12.98 and shifts the hills by the same amount,
			// keeping their gap.
			Hit(teleport, dragonObject);
			Assert.Equal(-12.98f, dragonObject.transform.position.x, 3);
			Assert.Equal(gap, hills.transform.position.x - dragonObject.transform.position.x, 3);
			Host.Step(Frame);
			Assert.Equal(gap - 12.98f, hills.transform.position.x, 3);
			// On the second frame the hills move by 0.05, and the terrain stays at 10.
			Host.Step(Frame);
			Assert.Equal(gap - 12.93f, hills.transform.position.x, 3);
			Assert.Equal(10f, terrain.transform.position.x, 3);
		}
		finally
		{
			System.Console.SetOut(console);
		}
	}
}
