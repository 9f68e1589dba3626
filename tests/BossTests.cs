/*
 * Drives each boss through a scripted timeline and checks its animator flags, condition state,
 * speed, position and shot counts at set times. Helpers build the scene from tagged objects such
 * as spawners, teleport spots, the camera and the arena manager, and each test calls Load only
 * after all of them exist. Projectile templates are kept inactive and given their own tags, so
 * counting the active objects with a tag gives the shots in flight. Until and Stay step the host
 * one frame at a time where a test waits on a flag or must feed trigger messages.
 */
using System.Linq;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Xunit;
using Area = BossArenaAreaManager.BossArenaAreaIdentifier;
using Cond = MoreMountains.CorgiEngine.CharacterStates.CharacterConditions;
using Facing = MoreMountains.CorgiEngine.Character.FacingDirections;

/// <summary>The bosses. Shots carry a tag of their own, so the ones in flight can be counted.</summary>
public class BossTests : SceneTest
{
	/// <summary>
	/// Set by Arena. Tests that change the player's area later call setCurrentArea on this field
	/// directly.
	/// </summary>
	BossArenaAreaManager area;

	GameObject Tagged(string tag, params System.Type[] components)
	{
		GameObject go = Make(tag, components);
		go.tag = tag;
		return go;
	}

	/// <summary>
	/// Returns an inactive object. Launcher uses it for projectile templates so that tag lookups,
	/// which return active objects only, never count the template itself.
	/// </summary>
	GameObject Off(string name)
	{
		GameObject go = Make(name);
		go.SetActive(false);
		return go;
	}

	GameObject Player(float x)
	{
		GameObject player = Tagged("Player", typeof(BoxCollider2D));
		player.transform.position = new Vector3(x, 0, 0);
		return player;
	}

	CameraController Cam() => Tagged("MainCamera", typeof(CameraController)).GetComponent<CameraController>();

	void Arena(Area current)
	{
		area = Tagged("BossArenaAreaManager", typeof(BossArenaAreaManager)).GetComponent<BossArenaAreaManager>();
		area.setCurrentArea(current);
	}

	/// <summary>A launcher on go whose projectiles, tagged shot, fly towards a far destination.</summary>
	CustomManualProjectileSpawner Launcher(GameObject go, string shot)
	{
		// The tag goes on the inactive template so every copy made from it carries the tag, and
		// Shots(shot) counts only those copies.
		GameObject prefab = Off(shot);
		prefab.tag = shot;
		CustomManualProjectileSpawner launcher = go.AddComponent<CustomManualProjectileSpawner>();
		launcher.Projectile = prefab.AddComponent<PathedProjectile>();
		launcher.Destination = Make("Far").transform;
		launcher.Destination.position = new Vector3(-1000, 0, 0);
		return launcher;
	}

	/// <summary>A rock spawner without animation phases: its rock leaves at once.</summary>
	RockProjectileSpawner Rock(string tag, string shot)
	{
		GameObject go = Tagged(tag, typeof(RockProjectileSpawner));
		RockProjectileSpawner rock = go.GetComponent<RockProjectileSpawner>();
		rock.rockSpawner = Launcher(go, shot);
		return rock;
	}

	/// <summary>
	/// Peggy passes each spot's id. The Alea spots all keep the default 0.
	/// </summary>
	TeleportPosition Spot(string tag, float x, float y, Facing facing, int id = 0)
	{
		TeleportPosition spot = Tagged(tag, typeof(TeleportPosition)).GetComponent<TeleportPosition>();
		spot.transform.position = new Vector3(x, y, 0);
		spot.facingDirection = facing;
		spot.id = id;
		return spot;
	}

	/// <summary>
	/// Every boss gets Character, CorgiController and Animator first, followed by the extra
	/// abilities and the boss script in the order given.
	/// </summary>
	GameObject Boss(string name, params System.Type[] components) =>
		Make(name, new[] { typeof(Character), typeof(CorgiController), typeof(Animator) }.Concat(components).ToArray());

	/// <summary>
	/// Counts the active objects with the tag, so inactive templates are left out.
	/// </summary>
	static int Shots(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

	/// <summary>
	/// Counts tag + 0 up to tag + (count - 1). For example, Shots("Top", 4) gives the counts for
	/// Top0, Top1, Top2 and Top3, in that order.
	/// </summary>
	static int[] Shots(string tag, int count) => Enumerable.Range(0, count).Select(i => Shots(tag + i)).ToArray();

	/// <summary>
	/// Steps at most 6000 frames of 1/60 s, which is 100 s of scene time, and stops early once done
	/// is true. It never fails by itself, so the asserts after it catch a flag that never came.
	/// </summary>
	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 6000 && !done(); i++)
		{
			Host.Step(1f / 60);
		}
	}

	[Fact]
	public void MartinCrashesIntoWallShakesDropsRocksFreezesAndTurns()
	{
		CameraController cam = Cam();
		// Both bottom spawners share the tag Fixed, so their shots are counted together. The four
		// top spawners each get their own tag, Top0 to Top3.
		Rock("BossBottomSpawner", "Fixed");
		Rock("BossBottomSpawner", "Fixed");
		for (int i = 0; i < 4; i++)
		{
			Rock("BossTopSpawner", "Top" + i);
		}
		GameObject martin = Boss("Martin", typeof(CharacterHorizontalMovement), typeof(MartinMechanic), typeof(MartinAIWalk));
		// Three rocks to spawn over four top spawners leave one top spawner idle, which gives the
		// sorted counts 0, 1, 1, 1 below.
		martin.GetComponent<MartinMechanic>().rocksToSpawn = 3;
		martin.GetComponent<MartinAIWalk>().freezeDurationOnWallHit = 1f;
		Character character = martin.GetComponent<Character>();
		CorgiController controller = martin.GetComponent<CorgiController>();
		Load();
		// One frame after load, Martin is already walking right.
		Host.Step(1f / 60);
		Assert.True(controller.Speed.x > 0);

		// Setting the flag by hand stands for a wall on the right. It is never cleared, yet no
		// second crash follows, as the final Fixed count of 2 shows.
		controller.State.IsCollidingRight = true;
		Run(0.5f);
		Assert.True(cam.ShakeDuration > 0);
		Assert.Equal(2, Shots("Fixed"));
		Assert.Equal(new[] { 0, 1, 1, 1 }, Shots("Top", 4).OrderBy(n => n));
		Assert.Equal(Cond.Frozen, character.ConditionState.CurrentState);
		Assert.Equal(0f, controller.Speed.x);

		// This is 0.5 + 0.6 = 1.1 s after the crash, past the 1 s freeze, so Martin is normal
		// again, faces left and walks left.
		Run(0.6f);
		Assert.Equal(Cond.Normal, character.ConditionState.CurrentState);
		Assert.False(character.IsFacingRight);
		Assert.True(controller.Speed.x < 0);
		Assert.Equal(2, Shots("Fixed"));
	}

	[Fact]
	public void AleaShootsAtWallAndOnBottomLevelTeleportsToGongAndBack()
	{
		Cam();
		// The player stands at x = -4, next to the spot at x = -5, yet the test expects Alea to
		// come back on the other spot, at x = 5.
		Player(-4);
		Arena(Area.TOP);
		// The test expects Alea on this spot at (0, 10) while the gong is hit.
		TeleportPosition gong = Spot("BossTeleportPosition", 0, 10, Facing.Right);
		Spot("BossTeleportPosition_2", -5, 0, Facing.Right);
		TeleportPosition free = Spot("BossTeleportPosition_2", 5, 0, Facing.Left);
		GameObject gongObject = Tagged("BossHorizontalSpawner", typeof(AleaGong), typeof(Animator));
		// The gong's only spawner launches shots tagged Rock. One of them in flight is the gong
		// output checked below.
		gongObject.GetComponent<AleaGong>().spawners = new[] { Rock("Untagged", "Rock") };
		GameObject fire = Make("Fire", typeof(BoxCollider2D), typeof(Animator));
		Weapon gun = Make<Weapon>();
		GameObject alea = Boss("Alea", typeof(CharacterHorizontalMovement), typeof(CharacterHandleWeapon), typeof(DamageOnTouch), typeof(Stompable), typeof(AleaAIWalk));
		alea.GetComponent<AleaAIWalk>().redFire = fire;
		alea.GetComponent<CharacterHandleWeapon>().CurrentWeapon = gun;
		Character character = alea.GetComponent<Character>();
		CorgiController controller = alea.GetComponent<CorgiController>();
		Load();

		// Away from the bottom level: a shot, no teleport, and it walks away from the wall.
		controller.State.IsCollidingRight = true;
		// 0.5 s after the right wall hit, the red fire burns and touch damage is off. By 1.1 s one
		// shot has been fired and Alea is frozen.
		Run(0.5f);
		Assert.True(fire.GetComponent<Animator>().GetBool("Burning"));
		Assert.False(alea.GetComponent<DamageOnTouch>().enabled);
		Run(0.6f);
		Assert.Equal(1, gun.ShotsFired);
		Assert.Equal(Cond.Frozen, character.ConditionState.CurrentState);
		// At 1.8 s she is free again but still at the origin: away from the bottom level there is
		// no teleport, and she walks left.
		Run(0.7f);
		Assert.Equal(Cond.Normal, character.ConditionState.CurrentState);
		Assert.Equal(Vector3.zero, alea.transform.position);
		Assert.True(controller.Speed.x < 0);
		// Another second with the right-wall flag still set brings no second shot.
		Run(1f);
		Assert.Equal(1, gun.ShotsFired);
		controller.State.IsCollidingRight = false;

		// In the bottom area, after a left wall hit, a second shot comes within 1.1 s. At 2.1 s
		// Alea stands on the gong spot and the fire's collider is off.
		area.setCurrentArea(Area.BOTTOM);
		controller.State.IsCollidingLeft = true;
		Run(1.1f);
		controller.State.IsCollidingLeft = false;
		Assert.Equal(2, gun.ShotsFired);
		Run(1f);
		Assert.Equal(gong.transform.position, alea.transform.position);
		Assert.False(fire.GetComponent<BoxCollider2D>().enabled);
		// At 3.6 s the gong has been hit and one rock has launched. At 5.4 s Alea is on the x = 5
		// spot, normal, attackable again and walking left, and there are still only two shots.
		Run(1.5f);
		Assert.Equal(1, Shots("Rock"));
		Assert.True(gongObject.GetComponent<Animator>().GetBool("GongHit"));
		Run(1.8f);
		Assert.Equal(free.transform.position, alea.transform.position);
		Assert.Equal(Cond.Normal, character.ConditionState.CurrentState);
		Assert.True(alea.GetComponent<DamageOnTouch>().enabled && alea.GetComponent<Stompable>().enabled);
		Assert.True(controller.Speed.x < 0);
		Assert.Equal(2, gun.ShotsFired);
	}

	ArrowPortal Portal(float x, float y)
	{
		GameObject go = Tagged("BossTopSpawner", typeof(ArrowPortal), typeof(Animator));
		go.transform.position = new Vector3(x, y, 0);
		ArrowPortal portal = go.GetComponent<ArrowPortal>();
		portal.damageCollider = Off("Arrows");
		return portal;
	}

	[Fact]
	public void HengesTurnsAtWallAndFiresArrowsFromPortalNearestPlayer()
	{
		Cam();
		// With the player at x = 8, the portal at (6, 20) is 2 units away in x but about 20.1 in a
		// straight line, while the portal at (-2, 0) is 10 away either way. The test expects the
		// first portal to fire, so nearness here follows x alone.
		Player(8);
		ArrowPortal far = Portal(-2, 0);
		ArrowPortal near = Portal(6, 20);
		GameObject henges = Boss("Henges", typeof(CharacterHorizontalMovement), typeof(CharacterDash), typeof(HengesAIWalk));
		Character character = henges.GetComponent<Character>();
		CorgiController controller = henges.GetComponent<CorgiController>();
		Load();

		// A single frame after the right-wall flag is set, Henges has turned left and is frozen.
		controller.State.IsCollidingRight = true;
		Host.Step(1f / 60);
		Assert.False(character.IsFacingRight);
		Assert.Equal(Cond.Frozen, character.ConditionState.CurrentState);
		// At 0.6 s only the near portal is active. At 1.6 s Henges walks left again. At 2.4 s only
		// the near portal's arrows collider is on.
		Run(0.6f);
		Assert.True(near.GetComponent<Animator>().GetBool("isActive"));
		Assert.False(far.GetComponent<Animator>().GetBool("isActive"));
		Run(1f);
		Assert.Equal(Cond.Normal, character.ConditionState.CurrentState);
		Assert.True(controller.Speed.x < 0);
		Run(0.8f);
		Assert.True(near.damageCollider.activeSelf);
		Assert.False(far.damageCollider.activeSelf);
	}

	[Fact]
	public void HauptmannFlagsAlternateEveryFiveSecondsThrowersThenLauncher()
	{
		// Each pass adds one met thrower, whose inactive damage collider is kept in mets, and one
		// rock spawner shooting Cat0 or Cat1.
		GameObject[] mets = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			Tagged("BossTopSpawner", typeof(MetThrower), typeof(Animator)).GetComponent<MetThrower>().DamageCollider = mets[i] = Off("Met");
			Rock("BossHorizontalSpawner", "Cat" + i);
		}
		Animator flags = Make("Hauptmann", typeof(Animator), typeof(HauptmannFlagMechanic)).GetComponent<Animator>();
		Load();

		// The left flag rises between 4.9 s and 5.1 s. At 7.6 s both throwers' colliders are on
		// and no cat has been launched.
		Run(4.9f);
		Assert.False(flags.GetBool("RaiseLeftFlag"));
		Run(0.2f);
		Assert.True(flags.GetBool("RaiseLeftFlag"));
		Run(2.5f);
		Assert.All(mets, met => Assert.True(met.activeSelf));
		Assert.Equal(new[] { 0, 0 }, Shots("Cat", 2));
		// At 10.1 s the right flag is up and the met colliders are off. By 12.1 s exactly one of
		// the two launchers has fired, and by 15.1 s the left flag is up again.
		Run(2.5f);
		Assert.True(flags.GetBool("RaiseRightFlag"));
		Assert.All(mets, met => Assert.False(met.activeSelf));
		Run(2f);
		Assert.Equal(1, Shots("Cat", 2).Sum());
		Run(3f);
		Assert.True(flags.GetBool("RaiseLeftFlag"));
	}

	[Fact]
	public void HorrisThrowsThreeCoinsThenDrinksAlternatingAndOnlyDrinksAfterThirtyCoins()
	{
		Weapon coin = Make<Weapon>("Coin"), beer = Make<Weapon>("Beer"), wine = Make<Weapon>("Wine");
		HorrisMechanic horris = Make("Horris", typeof(Character), typeof(CharacterHandleWeapon), typeof(HorrisMechanic)).GetComponent<HorrisMechanic>();
		horris.coinWeapon = coin;
		horris.beerWeapon = beer;
		horris.wineWeapon = wine;
		Load();

		// The trace runs 3 coins by 6.8 s, a beer by 9.05 s, 6 coins by 15.8 s and a wine by 18.05
		// s, so each three coins are followed by a drink, alternating beer and wine.
		Run(6.8f);
		Assert.Equal((3, 0, 0), (coin.ShotsFired, beer.ShotsFired, wine.ShotsFired));
		Run(2.25f);
		Assert.Equal((3, 1, 0), (coin.ShotsFired, beer.ShotsFired, wine.ShotsFired));
		Run(6.75f);
		Assert.Equal((6, 1, 0), (coin.ShotsFired, beer.ShotsFired, wine.ShotsFired));
		Run(2.25f);
		Assert.Equal((6, 1, 1), (coin.ShotsFired, beer.ShotsFired, wine.ShotsFired));
		// After 120 s more, the coins stop at 30 and beer leads wine by at most one, so the
		// alternation has held.
		Run(120f);
		Assert.Equal(30, coin.ShotsFired);
		Assert.InRange(beer.ShotsFired - wine.ShotsFired, 0, 1);
		int drinks = beer.ShotsFired + wine.ShotsFired;
		// With the coins used up, 9 s bring two drinks and no coin.
		Run(9f);
		Assert.Equal(30, coin.ShotsFired);
		Assert.Equal(drinks + 2, beer.ShotsFired + wine.ShotsFired);
	}

	[Fact]
	public void KnutLaughsThenChangesWeaponAndJumpsAndLaughsAfterFive()
	{
		// Seeds Unity's random generator so the weapon picks repeat from run to run. The assert
		// only checks that each pick is one of the two weapons.
		Random.InitState(3);
		Weapon[] weapons = { Make<Weapon>("Axe"), Make<Weapon>("Mug") };
		GameObject knut = Boss("Knut", typeof(CharacterJump), typeof(CharacterHandleWeapon), typeof(AIShootOnSight), typeof(KnutMechanic));
		knut.GetComponent<KnutMechanic>().randomWeapons = weapons;
		Animator animator = knut.GetComponent<Animator>();
		AIShootOnSight shooting = knut.GetComponent<AIShootOnSight>();
		CorgiController controller = knut.GetComponent<CorgiController>();
		Load();
		Assert.True(animator.GetBool("Whahaha"));
		Assert.False(shooting.ShootingEnabled);
		Run(4.5f);
		Assert.False(animator.GetBool("Whahaha"));
		Assert.True(shooting.ShootingEnabled);

		// Zeroing the force before each 3 s window means a positive vertical speed at its end
		// comes from a jump inside that window. Passes 0 to 4 jump and shoot, and pass 5 laughs
		// with shooting off and no jump. Throughout, the weapon is one of the two and reload stays
		// on.
		for (int i = 0; i < 6; i++)
		{
			controller.SetForce(Vector2.zero);
			Run(3f);
			Assert.Equal(i < 5, controller.Speed.y > 0);
			Assert.Equal(i == 5, animator.GetBool("Whahaha"));
			Assert.Equal(i < 5, shooting.ShootingEnabled);
			Assert.Contains(knut.GetComponent<CharacterHandleWeapon>().CurrentWeapon, weapons);
			Assert.True(shooting.ReloadEnabled);
		}
		// Three seconds after the laugh, Knut shoots and jumps again.
		Run(3f);
		Assert.False(animator.GetBool("Whahaha"));
		Assert.True(shooting.ShootingEnabled);
		Assert.True(controller.Speed.y > 0);
	}

	/// <summary>Peggy with four cannons (ids out of order), five spots and the player's area.</summary>
	GameObject Peggy(Area playerArea)
	{
		// The player stands at x = 0, with the arena set to the given area.
		Player(0);
		Arena(playerArea);
		// Cannons are made in id order 3, 1, 0, 2, and each shoots its own tag, Shot0 to Shot3. A
		// count by id therefore does not depend on creation order.
		foreach (int id in new[] { 3, 1, 0, 2 })
		{
			GameObject go = Tagged("BossHorizontalSpawner", typeof(Cannon));
			go.GetComponent<Cannon>().id = id;
			go.GetComponent<Cannon>().projectileSpawner = Launcher(go, "Shot" + id);
		}
		// Spots are made from id 4 down to 0 at x = id * 3, y = 5, so spot 2 stands at (6, 5).
		for (int id = 4; id >= 0; id--)
		{
			Spot("BossTeleportPosition", id * 3, 5, Facing.Left, id);
		}
		GameObject peggy = Boss("Peggy", typeof(DamageOnTouch), typeof(Stompable), typeof(PeggyMechanic));
		peggy.GetComponent<PeggyMechanic>().superCommandDamageCollider = Off("Super");
		return peggy;
	}

	/// <summary>Waits for the next whirl and gives the id of the spot it ends on.</summary>
	static int Whirl(GameObject peggy)
	{
		// Waits for the whirl flag to rise and then to fall, checks that Peggy is at spot height
		// 5, and turns x back into the id: x = 9 gives 9 / 3 = 3.
		Animator animator = peggy.GetComponent<Animator>();
		Until(() => animator.GetBool("whirl"));
		Until(() => !animator.GetBool("whirl"));
		Assert.Equal(5f, peggy.transform.position.y);
		return (int)System.Math.Round(peggy.transform.position.x / 3);
	}

	[Fact]
	public void PeggyCommandsCannonsSupercommandsAfterThreeAndWhirlsOnDamage()
	{
		GameObject peggy = Peggy(Area.TOPLEFT);
		Animator animator = peggy.GetComponent<Animator>();
		GameObject super = peggy.GetComponent<PeggyMechanic>().superCommandDamageCollider;
		Load();

		// There is no shot by 4.4 s. By 4.6 s one pair has fired once each, either cannons 0 and 1
		// or cannons 2 and 3.
		Run(4.4f);
		Assert.Equal(0, Shots("Shot", 4).Sum());
		Run(0.2f);
		int[] shots = Shots("Shot", 4);
		Assert.True(shots.SequenceEqual(new[] { 1, 1, 0, 0 }) || shots.SequenceEqual(new[] { 0, 0, 1, 1 }));

		Run(1.4f);
		// The damage event starts a whirl within one frame and turns stomping off. In the TOPLEFT
		// area the whirl ends on spot 1, 2 or 4.
		MMEventManager.TriggerEvent(new MMBossDamagedEvent());
		Host.Step(1f / 60);
		Assert.True(animator.GetBool("whirl"));
		Assert.False(peggy.GetComponent<Stompable>().enabled);
		Assert.Contains(Whirl(peggy), new[] { 1, 2, 4 });
		// 2.1 s later a second pair has fired, for 4 shots in all.
		Run(2.1f);
		Assert.Equal(4, Shots("Shot", 4).Sum());

		// When the supercommand starts, 6 shots have fired, equal within each pair, and the super
		// damage collider is on. 1.6 s later every cannon has fired once more and the collider is
		// off.
		Until(() => animator.GetBool("supercommand"));
		shots = Shots("Shot", 4);
		Assert.Equal(6, shots.Sum());
		Assert.True(shots[0] == shots[1] && shots[2] == shots[3]);
		Assert.True(super.activeSelf);
		Run(1.6f);
		Assert.Equal(shots.Select(n => n + 1), Shots("Shot", 4));
		Assert.False(super.activeSelf);
	}

	[Fact]
	public void PeggyWhirlsToEverySpotButHerLastOrThePlayersArea()
	{
		// The seed makes the 48 spot choices repeat from run to run.
		Random.InitState(7);
		GameObject peggy = Peggy(Area.TOP);
		Load();
		// last starts at 0, so the first whirl may not end on spot 0 either.
		int last = 0;
		var seen = new System.Collections.Generic.HashSet<int>();
		for (int i = 0; i < 48; i++)
		{
			// The player's area cycles through the values 0 to 5, eight times over the 48 whirls.
			int player = i % 6;
			area.setCurrentArea((Area)player);
			int spot = Whirl(peggy);
			Assert.NotEqual(last, spot);
			// The barred spot depends on the area: areas 0 and 1 bar spot 0, and areas 2 to 5 bar
			// spot 5 - area. So area 2 bars spot 3 and area 5 bars spot 0.
			Assert.NotEqual(player < 2 ? 0 : 5 - player, spot);
			last = spot;
			seen.Add(spot);
		}
		// All five spots must turn up over the 48 whirls.
		Assert.Equal(5, seen.Count);
	}

	[Fact]
	public void PeggyStartsOverWhenEnabledAgainDuringHerDelayOrAWhirl()
	{
		GameObject peggy = Peggy(Area.TOP);
		Load();
		// Disabling and enabling Peggy 1 s in restarts her delay, so the first pair fires within
		// 4.6 s after re-enabling.
		Run(1f);
		peggy.SetActive(false);
		peggy.SetActive(true);
		Run(4.6f);
		Assert.Equal(2, Shots("Shot", 4).Sum());

		// Re-enabled in the middle of a whirl, she is stompable and harmful again at once, and 5 s
		// later a second pair has fired.
		Until(() => peggy.GetComponent<Animator>().GetBool("whirl"));
		peggy.SetActive(false);
		peggy.SetActive(true);
		Assert.True(peggy.GetComponent<Stompable>().enabled && peggy.GetComponent<DamageOnTouch>().enabled);
		Run(5f);
		Assert.Equal(4, Shots("Shot", 4).Sum());
	}

	[Fact]
	public void PeggyIgnoresDamageWhileHerInstantSequenceRuns()
	{
		GameObject peggy = Peggy(Area.TOP);
		Load();
		// The first damage, at 2.1 s, whirls her to a spot whose position is kept in spot.
		Run(2.1f);
		MMEventManager.TriggerEvent(new MMBossDamagedEvent());
		Whirl(peggy);
		Vector3 spot = peggy.transform.position;
		Run(1.2f);
		// Damaged again while the sequence commands: no second whirl.
		MMEventManager.TriggerEvent(new MMBossDamagedEvent());
		Run(1f);
		// Only the first pair has fired, and she has not moved from that spot.
		Assert.Equal(2, Shots("Shot", 4).Sum());
		Assert.Equal(spot, peggy.transform.position);
	}

	/// <summary>
	/// Sends OnTriggerStay2D before each frame for round(seconds * 60) frames, so 3.5 s is 210
	/// messages.
	/// </summary>
	static void Stay(GameObject zone, Collider2D who, float seconds)
	{
		for (int i = 0; i < System.Math.Round(seconds * 60); i++)
		{
			zone.SendMessage("OnTriggerStay2D", who);
			Host.Step(1f / 60);
		}
	}

	[Fact]
	public void RalvavoDogsFireAlternatelyGuardDogBitesAfterStayAndStompOnStopper()
	{
		Collider2D player = Player(0).GetComponent<BoxCollider2D>();
		GameObject[] lights = new GameObject[2];
		// Two horizontal dogs, each with an inactive light and a rock spawner shooting Dog0 or
		// Dog1.
		for (int i = 0; i < 2; i++)
		{
			GameObject go = Tagged("BossHorizontalSpawner", typeof(RalvavoHorizontalDog), typeof(Animator));
			RalvavoHorizontalDog dog = go.GetComponent<RalvavoHorizontalDog>();
			dog._dogAnimator = go.GetComponent<Animator>();
			dog.lightObject = lights[i] = Off("Light");
			dog.projectileSpawner = Rock("Untagged", "Dog" + i);
		}
		GameObject guard = Tagged("BossTopSpawner", typeof(RalvavoVerticalDog), typeof(Animator));
		RalvavoVerticalDog guardDog = guard.GetComponent<RalvavoVerticalDog>();
		guardDog._dogAnimator = guard.GetComponent<Animator>();
		guardDog.lightObject = Off("GuardLight");
		guardDog.damageColliderObject = Off("Bite");
		GameObject ralvavo = Boss("Ralvavo", typeof(CharacterHorizontalMovement), typeof(CharacterDash), typeof(AIWalk), typeof(Stompable), typeof(BoxCollider2D), typeof(RalvavoMechanic));
		// The dash test in EnemyAndSceneTests shows the dash stopper ignoring an untagged enemy
		// and stopping one tagged BossEnemy.
		ralvavo.tag = "BossEnemy";
		ralvavo.GetComponent<CharacterDash>().DashDistance = 40f;
		GameObject stopper = Make("Stopper", typeof(BoxCollider2D), typeof(RalvavoDashStopper));
		Load();

		// By 8.1 s the second dog's light is on and the first dog's light is off.
		Run(8.1f);
		Assert.Equal(new[] { false, true }, lights.Select(l => l.activeSelf));
		// Stopping the guard dog leaves the other dogs' sequences running.
		guardDog.stopAllCoroutines();
		// Shots then alternate about every 8 s: Dog1 by 10.4 s, Dog0 by 18.4 s, and Dog1 again by
		// 26.4 s.
		Run(2.3f);
		Assert.Equal(new[] { 0, 1 }, Shots("Dog", 2));
		Run(8f);
		Assert.Equal(new[] { 1, 1 }, Shots("Dog", 2));
		Run(8f);
		Assert.Equal(new[] { 1, 2 }, Shots("Dog", 2));

		// A 3.5 s stay, an exit and a new 3.5 s stay leave the guard light off, so the two stays
		// do not add up. 3 s more, 6.5 s unbroken, turn on both the light and the bite collider.
		guard.SendMessage("OnTriggerEnter2D", player);
		Stay(guard, player, 3.5f);
		guard.SendMessage("OnTriggerExit2D", player);
		guard.SendMessage("OnTriggerEnter2D", player);
		Stay(guard, player, 3.5f);
		Assert.False(guardDog.lightObject.activeSelf);
		Stay(guard, player, 3f);
		Assert.True(guardDog.lightObject.activeSelf);
		Assert.True(guardDog.damageColliderObject.activeSelf);

		// Reaching the stopper makes Ralvavo angry, freezes him and stops his walk at once.
		// Stomping starts by 1.1 s, and by 3.1 s he walks and dashes again.
		stopper.SendMessage("OnTriggerEnter2D", ralvavo.GetComponent<BoxCollider2D>());
		Animator animator = ralvavo.GetComponent<Animator>();
		Character character = ralvavo.GetComponent<Character>();
		Assert.True(animator.GetBool("Angry"));
		Assert.Equal(Cond.Frozen, character.ConditionState.CurrentState);
		Assert.False(ralvavo.GetComponent<AIWalk>().enabled);
		Run(1.1f);
		Assert.True(animator.GetBool("Stomping"));
		Run(2f);
		Assert.False(animator.GetBool("Stomping"));
		Assert.Equal(Cond.Normal, character.ConditionState.CurrentState);
		Assert.True(ralvavo.GetComponent<AIWalk>().enabled);
		Assert.True(ralvavo.GetComponent<CharacterDash>().isDashing());

		// Disabled mid-bite and enabled again, as on a respawn: the dogs bite and fire again.
		Stay(guard, player, 4.1f);
		Assert.True(guardDog.lightObject.activeSelf);
		// Disabling Ralvavo turns the guard light off right away. After re-enabling, a new 4.1 s
		// stay lights it again, and the horizontal dogs add one shot within 6.5 s.
		int fired = Shots("Dog", 2).Sum();
		ralvavo.SetActive(false);
		Assert.False(guardDog.lightObject.activeSelf);
		ralvavo.SetActive(true);
		Stay(guard, player, 4.1f);
		Assert.True(guardDog.lightObject.activeSelf);
		Run(6.5f);
		Assert.Equal(fired + 1, Shots("Dog", 2).Sum());
	}

	[Fact]
	public void WilliamShootsTwiceAndBurnsWhenPlayerAheadAndStompCancels()
	{
		GameObject player = Player(5);
		// Layer 9 matches TargetLayerMask 1 << 9, which is 512.
		player.layer = 9;
		Weapon gun = Make<Weapon>();
		GameObject william = Boss("William", typeof(CharacterHandleWeapon), typeof(CharacterDash), typeof(CharacterHorizontalMovement), typeof(AIWalk), typeof(WilliamMechanic));
		WilliamMechanic mechanic = william.GetComponent<WilliamMechanic>();
		mechanic.TargetLayerMask = 1 << 9;
		mechanic.MinDistance = 1f;
		mechanic.startCooldown = 1f;
		mechanic.shootCooldown = 10f;
		william.GetComponent<CharacterHandleWeapon>().CurrentWeapon = gun;
		william.GetComponent<Character>().IsFacingRight = false;
		Animator animator = william.GetComponent<Animator>();
		AIWalk walk = william.GetComponent<AIWalk>();
		Load();

		// For 1.5 s the player is at x = 5, behind William, who faces left, and no attack starts.
		// Once the player is moved to x = -5, an attack starts on the next frame and stops the
		// walk.
		Run(1.5f);
		Assert.False(animator.GetBool("ShootDelay"));
		player.transform.position = new Vector3(-5, 0, 0);
		Host.Step(1f / 60);
		Assert.True(animator.GetBool("ShootDelay"));
		Assert.False(walk.enabled);
		// One attack in time: the first shot by 1.6 s, the second by 2.8 s, burning by 3.8 s, and
		// walking again by 6.3 s.
		Run(1.6f);
		Assert.Equal(1, gun.ShotsFired);
		Run(1.2f);
		Assert.Equal(2, gun.ShotsFired);
		Run(1f);
		Assert.True(animator.GetBool("Burning"));
		Run(2.5f);
		Assert.False(animator.GetBool("Burning"));
		Assert.True(walk.enabled);

		// 3.8 s later, 10.1 s after the first attack began and so past the 10 s cooldown, a new
		// attack starts. The stomp event ends it at once, and no shot follows.
		Run(3.8f);
		Assert.True(animator.GetBool("ShootDelay"));
		MMEventManager.TriggerEvent(new MMBossStomped());
		Assert.False(animator.GetBool("ShootDelay"));
		Assert.True(walk.enabled);
		Run(2f);
		Assert.Equal(2, gun.ShotsFired);

		// A cooldown shorter than the attack starts no second attack before the first ends.
		mechanic.shootCooldown = 5f;
		// 8.1 s later a third attack is on. 5.2 s after that it has ended with its two shots (4 in
		// all) and burning, and no new ShootDelay has started despite the 5 s cooldown.
		Run(8.1f);
		Assert.True(animator.GetBool("ShootDelay"));
		Run(5.2f);
		Assert.False(animator.GetBool("ShootDelay"));
		Assert.True(animator.GetBool("Burning"));
		Assert.Equal(4, gun.ShotsFired);
	}
}
