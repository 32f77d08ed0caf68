/*
 * Plays the game without a window under xUnit and checks what a player would see or hear. The
 * constructor gives each test its own prefs file, a fixed random seed and a new start in Menu. The
 * tests then mix typed commands through Game.Command with direct calls on the scripts and with
 * prefab copies placed by hand. Time passes in frames: "wait s" runs round(s / 0.02) frames, so
 * "wait 0.02" is one frame. Engine state is static, which is why parallel runs are off.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as its start program does, with prefs of its own, and plays it
// through the typed commands and the frames that the program runs.
public class GameTests : System.IDisposable
{
	/// <summary>
	/// PlayerPrefs reads its file on every call, so a fresh path keeps each test's scores apart.
	/// Begin clears the objects, time, input and quit flag that the test before left.
	/// </summary>
	public GameTests()
	{
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid() + ".txt");
		UnityEngine.Random.InitState(7);
		Game.Begin();
	}

	public void Dispose() => File.Delete(PlayerPrefs.path);

	/// <summary>
	/// Outputs are joined, so a trailing "show" returns the screen, and error texts come back as
	/// text.
	/// </summary>
	static string Run(string commands) => string.Concat(commands.Split('\n').Select(Game.Command));
	static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>();
	static GameController Round => GameController.instance;
	static Transform Player => All<PlayerMove>().Single().transform;
	static DefendBlockBehavior Block => All<DefendBlockBehavior>().Single();
	/// <summary>
	/// The copy is active at once, but its scripts get Awake and Start only in the next frame.
	/// </summary>
	static GameObject Spawn(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

	// Starts a round and clears its first wave, so that only the enemies a test places take part.
	static void StartRound()
	{
		// The click runs the frame that loads Main, then one more in which Main's objects start,
		// so the first wave already exists. A further frame lets the kills go through.
		Run("click Start");
		foreach (var enemy in All<EnemyBehavior>())
			enemy.Kill();
		Run("wait 0.02");
	}

	// Drops a red enemy onto the defended block, which absorbs it.
	static void Absorb()
	{
		// At y 0.6 the enemy's 0.2 half size and the block's 0.5 half size overlap, since 0.7 >
		// 0.6, in the first physics step. Two frames follow.
		Spawn(Round.RedEnemy, 0, 0.6f);
		Run("wait 0.04");
	}

	[Fact]
	public void StartPlaysItsSoundAndLoadsTheRound()
	{
		string screen = Run("click Start\nshow");
		Assert.Equal("Main", SceneManager.loadedScene);
		Assert.Equal("start select", SoundManager.instance.SfxSource.clip.name);
		Assert.Contains("Text: $0040", screen);
	}

	[Fact]
	public void HighScoresShowTheStoredTimesAndGoBack()
	{
		// Score1 is never written and reads 0, which gives the second line of zeros.
		PlayerPrefs.SetFloat("Score0", 7.5f);
		string screen = Run("click High scores\nshow");
		Assert.Contains("Text: Survived  07.50 Seconds\n  Text: Survived  00.00 Seconds", screen);
		Run("click Back");
		Assert.Equal("Menu", SceneManager.loadedScene);
		Assert.Equal("click", SoundManager.instance.SfxSource.clip.name);
	}

	[Fact]
	public void CreditsGoBackWithAClick()
	{
		Run("click Credits");
		Assert.Equal("Credits", SceneManager.loadedScene);
		// Stopping the sound first means isPlaying afterwards can only come from the Back click.
		SoundManager.instance.SfxSource.Stop();
		Run("click Back");
		Assert.Equal("Menu", SceneManager.loadedScene);
		Assert.True(SoundManager.instance.SfxSource.isPlaying);
	}

	[Fact]
	public void QuitQuitsTheGame()
	{
		Assert.False(Application.quitRequested);
		Run("click Quit");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void ClockCountsAndIconsGreyWhenCreditIsShort()
	{
		StartRound();
		string screen = Run("wait 1.46\nshow");
		Assert.Contains("Text: Time: 1.50", screen);
		Assert.Contains("TurretIcon (0.00, 0.00) scale 1.00 colour (1.00, 1.00, 1.00, 1.00)", screen);
		// 39 is under the turret's cost of 40 but not under the trap's 20, so only the turret icon
		// greys.
		Round.SpendCredit(1);
		screen = Run("wait 0.02\nshow");
		Assert.Contains("Text: $0039", screen);
		Assert.Contains("TurretIcon (0.00, 0.00) scale 1.00 colour (0.50, 0.50, 0.50, 1.00)", screen);
		Assert.Contains("TrapIcon (0.00, 0.00) scale 1.00 colour (1.00, 1.00, 1.00, 1.00)", screen);
	}

	[Fact]
	public void WavesSpawnBeyondTheScreenEverySpawnTime()
	{
		// This test skips StartRound, so the first wave stays. |y| >= 5 puts each enemy beyond the
		// camera's half height of 5, and a -M or -L tag sets its scale.
		Run("click Start");
		var wave = All<EnemyBehavior>();
		Assert.Equal(Round.startSpwn, wave.Length);
		foreach (var enemy in wave)
		{
			Assert.True(System.Math.Abs(enemy.transform.position.y) >= 5);
			float scale = enemy.tag.EndsWith("-M") ? 2 : enemy.tag.EndsWith("-L") ? 3 : enemy.EnemyColour == EnemyColours.Yello ? 1.5f : 1;
			Assert.Equal(scale, enemy.transform.localScale.x);
			enemy.Kill();
		}
		// 7.9 s stays short of the 8 s SpawnTime, and 0.2 s more passes it.
		Run("wait 7.9");
		Assert.Empty(All<EnemyBehavior>());
		Run("wait 0.2");
		Assert.Equal(Round.startSpwn, All<EnemyBehavior>().Length);
	}

	[Fact]
	public void PlayerMovesAtSpeedInsideTheScreen()
	{
		StartRound();
		// At Speed 5 for one second the player goes from x 3 to about 8. The next second it is
		// expected to hold below 8.75, inside the view's half width of 5 × 16/9 ≈ 8.89 and outside
		// PlaceBound's x ±8.
		Run("axis Horizontal 1\nwait 1");
		Assert.InRange(Player.position.x, 7.9f, 8.1f);
		Assert.True(Round.PlayerMoving);
		Run("wait 1");
		Assert.InRange(Player.position.x, 8.6f, 8.75f);
		Assert.False(Round.PlaceBounds);
		Run("axis Horizontal 0\nwait 0.1");
		Assert.False(Round.PlayerMoving);
	}

	[Fact]
	public void PlacingPaysAndIsRefusedWhenShortOrOnTheBlock()
	{
		StartRound();
		// With Fire1 a trap lands half a unit left of the player and leaves 40 - 20 = $0020. Fire2
		// then needs 40 and is refused.
		Run("axis Horizontal 1\npress Fire1\nwait 0.02");
		var trap = All<BlockTrapBehavior>().Single();
		Assert.Equal(Player.position.x - 0.5f, trap.transform.position.x, 3);
		Run("wait 0.02");
		Assert.Equal("$0020", Round.CreditText.text);
		Assert.Equal("place", SoundManager.instance.PlaceSound.clip.name);
		Run("press Fire2\nwait 0.02");
		Assert.Empty(All<TurretBehavior>());
		Assert.Equal("$0020", Round.CreditText.text);
		Run("axis Horizontal 0\nwait 0.02");
		// At x 0.8 the player stands over the defended block, where a second trap is refused.
		Player.position = new Vector3(0.8f, 0, 0);
		Run("wait 0.02\npress Fire1\nwait 0.02");
		Assert.Single(All<BlockTrapBehavior>());
		Assert.Equal("$0020", Round.CreditText.text);
	}

	[Fact]
	public void TurretFiresFourWaysAndBreaksAtZeroHealth()
	{
		StartRound();
		// The turret spends all 40. The player moves to (6, -4) to stay clear of the bullets and
		// enemies that follow.
		Run("press Fire2\nwait 0.04");
		var turret = All<TurretBehavior>().Single();
		Assert.Equal("$0000", Round.CreditText.text);
		Player.position = new Vector3(6, -4, 0);
		Run("wait 1.1");
		// After one TimeBetweenFire the turret has fired one bullet each way. Raising the interval
		// to 100 stops further volleys.
		turret.TimeBetweenFire = 100;
		var directions = All<BulletBehavior>().Select(b => b.transform.position - turret.transform.position)
			.Select(d => System.Math.Abs(d.x) > System.Math.Abs(d.y) ? (d.x > 0 ? 1 : 3) : (d.y > 0 ? 2 : 4));
		Assert.Equal(new[] { 1, 2, 3, 4 }, directions.OrderBy(d => d));
		Assert.True(SoundManager.instance.TurretFire.isPlaying);
		var right = All<BulletBehavior>().Single(b => b.transform.position.x > turret.transform.position.x + 0.1f).transform.position;
		// An enemy 0.3 ahead of the right bullet is met within 0.1 s, leaving three bullets and
		// one credit.
		Spawn(Round.RedEnemy, right.x + 0.3f, right.y);
		Run("wait 0.1");
		Assert.Equal(3, All<BulletBehavior>().Length);
		Assert.Equal("$0001", Round.CreditText.text);
		Run("wait 2");
		Assert.Empty(All<BulletBehavior>());
		// An enemy on the turret costs it one of its 3 health. At 0 the turret breaks, and two
		// explosion copies remain.
		Spawn(Round.RedEnemy, turret.transform.position.x, turret.transform.position.y);
		Run("wait 0.04");
		Assert.Equal(2, turret.Health);
		turret.Health = 0;
		Run("wait 0.02");
		Assert.Empty(All<TurretBehavior>());
		Assert.Equal(2, All<DestroyWhenDone>().Length);
	}

	[Fact]
	public void TrapLosesHealthPerHitAndBreaksAtZero()
	{
		StartRound();
		Run("press Fire1\nwait 0.02");
		var trap = All<BlockTrapBehavior>().Single();
		Player.position = new Vector3(6, -4, 0);
		// The player is moved away so the enemies hit the trap instead. With Health 2, one hit
		// leaves 1 and the second breaks the trap.
		trap.Health = 2;
		Spawn(Round.RedEnemy, 3, -1.8f);
		Run("wait 0.04");
		Assert.Equal(1, trap.Health);
		Spawn(Round.RedEnemy, 3, -1.8f);
		Run("wait 0.06");
		Assert.Empty(All<BlockTrapBehavior>());
		Assert.Empty(All<EnemyBehavior>());
	}

	[Fact]
	public void EnemyHeadsForTheOriginAndDiesOnThePlayerForACredit()
	{
		StartRound();
		var enemy = Spawn(Round.RedEnemy, 6, 0);
		Run("wait 1");
		Assert.InRange(enemy.transform.position.x, 4.9f, 5.1f);
		Assert.Equal(0, enemy.transform.position.y, 3);
		// This enemy starts on the player at (3, -2). It dies, adds one credit ($0041) and leaves
		// a red explosion.
		Spawn(Round.RedEnemy, 3, -2);
		Run("wait 0.04");
		Assert.Single(All<EnemyBehavior>());
		Assert.Equal("$0041", Round.CreditText.text);
		Assert.Equal("enemy hit", SoundManager.instance.SfxSource.clip.name);
		Assert.Equal(1, All<ParticleSystem>().Single(p => p.GetComponent<DestroyWhenDone>() != null).startColor.r);
	}

	[Fact]
	public void EnemyColoursFadeShrinkPulseAndWaitForThePlayer()
	{
		StartRound();
		var purple = Spawn(Round.PurpleEnemy, 0, 5.9f).GetComponent<SpriteRenderer>();
		var pink = Spawn(Round.PinkEnemy, 0, -4.9f).transform;
		var green = Spawn(Round.GreenEnemy, -8, 0).transform;
		var lightGreen = Spawn(Round.LightGreenEnemy, 8, 3).transform;
		// After a second the purple has faded past alpha 0, the pink has shrunk below half scale
		// and the green has moved about 0.75. The light green stays put until the player moves,
		// and it stops again when the player stops.
		Run("wait 1");
		Assert.True(purple.color.a < 0);
		Assert.InRange(pink.localScale.x, 0.4f, 0.5f);
		Assert.InRange(green.position.x, -7.3f, -7.2f);
		Assert.Equal(8, lightGreen.position.x);
		Run("axis Vertical 1\nwait 0.5");
		Assert.True(lightGreen.position.x < 7.6f);
		Run("axis Vertical 0\nwait 0.02");
		float x = lightGreen.position.x;
		Run("wait 0.5");
		Assert.Equal(x, lightGreen.position.x);
	}

	[Fact]
	public void SplittingLeavesFourOrNineNormalsAndNoCredit()
	{
		StartRound();
		// A medium blue killed directly leaves four normal blues 0.4 to either side of x 5, and a
		// large pink leaves nine. Neither adds credit.
		Round.EnemyKilled(EnemyColours.Blue, new Vector2(5, 3), EnemySize.Medium);
		var split = All<EnemyBehavior>();
		Assert.Equal(4, split.Length);
		Assert.All(split, e => Assert.Equal(0.4f, System.Math.Abs(e.transform.position.x - 5), 3));
		Assert.All(split, e => Assert.Equal("BlueEnemy", e.tag));
		Round.EnemyKilled(EnemyColours.Pink, new Vector2(-5, 3), EnemySize.Large);
		Assert.Equal(9, All<EnemyBehavior>().Count(e => e.EnemyColour == EnemyColours.Pink));
		Run("wait 0.02");
		Assert.Equal("$0040", Round.CreditText.text);
	}

	[Fact]
	public void KillsRampTheWavesAndTheSizeChances()
	{
		StartRound();
		void Level()
		{
			// Each level kills timeBeforeIncrease (10) reds far off screen, then runs a frame.
			for (int i = 0; i < Round.timeBeforeIncrease; i++)
				Round.EnemyKilled(EnemyColours.Red, new Vector2(20, 20), EnemySize.Normal);
			Run("wait 0.02");
		}
		Level();
		Run("wait 8");
		// After one level the next wave holds startSpwn + spwnIncrease = 4 + 2 enemies.
		Assert.Equal(Round.startSpwn + 2, All<EnemyBehavior>().Length);
		Level();
		Level();
		// By level 3, spwnIncrease has dropped to 1 and SpawnTime has risen from 8 to 10. By level
		// 11 the medium chance is 10 + 5, and by level 20 the large chance is 5 + 5.
		Assert.Equal(1, Round.spwnIncrease);
		Assert.Equal(10, Round.SpawnTime);
		for (int level = 4; level <= 11; level++)
			Level();
		Assert.Equal(15, Round.ChanceToSpawnMBase);
		Assert.Equal(5, Round.ChanceToSpawnLBase);
		for (int level = 12; level <= 20; level++)
			Level();
		Assert.Equal(10, Round.ChanceToSpawnLBase);
	}

	[Fact]
	public void DefendedBlockAbsorbsEnemiesAndGrows()
	{
		StartRound();
		// At y 1.4 the enemy is already within 1.7 of the origin, so it is inside the field.
		Spawn(Round.RedEnemy, 0, 1.4f);
		Run("wait 1");
		Assert.Equal(1, Block.Health);
		Assert.Empty(All<EnemyBehavior>());
		Assert.True(Block.AbsorbSound.isPlaying);
		// From 99, one absorb reaches 100, where the box grows from 1 to 1.4 and the field from
		// 1.5 to 2.2.
		Block.Health = 99;
		Absorb();
		Assert.Equal("IncreaseOne", Block.Animation.trigger);
		Assert.Equal(1.4f, Block.GetComponent<BoxCollider2D>().size.x);
		Assert.Equal(2.2f, Block.GetComponent<CircleCollider2D>().radius);
	}

	[Fact]
	public void BlockThresholdsSetColourMusicAlarmAndExplosion()
	{
		StartRound();
		var sprite = Block.GetComponent<SpriteRenderer>();
		// Each health is set one short of a threshold, so that one absorb crosses it: 40, 80, 120,
		// 175, 178 and 200.
		Block.Health = 39;
		Absorb();
		Assert.Equal(0.78f, sprite.color.r);
		Block.Health = 79;
		Absorb();
		Assert.Equal(0.494f, sprite.color.g);
		Block.Health = 119;
		Absorb();
		Assert.Equal("rhythm loop", SoundManager.instance.MusicSource.clip.name);
		Assert.False(Block.DamageOneEffect.isStopped);
		Block.Health = 174;
		Absorb();
		Assert.Equal((1f, 0f, 0f), (sprite.color.r, sprite.color.g, sprite.color.b));
		Assert.Equal("rhythm loop fast", SoundManager.instance.MusicSource.clip.name);
		Assert.True(SoundManager.instance.AlarmSound.isPlaying);
		Assert.Equal(2.8f, Block.GetComponent<BoxCollider2D>().size.x);
		Block.Health = 177;
		Absorb();
		Assert.Equal(1, sprite.color.g);
		Block.Health = 199;
		Absorb();
		// At 200 the block explodes and spawning stops, but the game is over only two seconds
		// later.
		Assert.Equal(0, sprite.color.a);
		Assert.True(Block.ExplosionSound.isPlaying);
		Assert.False(SoundManager.instance.AlarmSound.isPlaying);
		Assert.True(Round.StopSpawn);
		Assert.False(Round.IsGameOver);
		Run("wait 2");
		Assert.True(Round.IsGameOver);
	}

	[Fact]
	public void BlockFieldSplitsYellowsLargerEnemiesAndShowsPurples()
	{
		StartRound();
		// At 1.45 a yellow is inside the field at once and splits into four YelloEnemy. A purple
		// there turns fully opaque, and a red tagged -M splits into four normal reds on reaching
		// the field from x -2.
		Spawn(Round.YellowEnemy, 0, 1.45f);
		Run("wait 0.04");
		Assert.Equal(4, All<EnemyBehavior>().Count(e => e.tag == "YelloEnemy"));
		var purple = Spawn(Round.PurpleEnemy, 1.45f, 0).GetComponent<SpriteRenderer>();
		purple.color = new Color(0.5f, 0, 0.5f, 0.2f);
		Run("wait 0.04");
		Assert.Equal(1, purple.color.a);
		Spawn(Round.RedEnemy, -2, 0).tag = "RedEnemy-M";
		Run("wait 0.5");
		Assert.Equal(4, All<EnemyBehavior>().Count(e => e.tag == "RedEnemy"));
	}

	static void EndRoundAfter(string wait)
	{
		StartRound();
		Run(wait);
		Block.Health = 199;
		Absorb();
		Run("wait 2");
	}

	[Fact]
	public void GameOverShowsTheTimeStoresItAtItsRankAndRestarts()
	{
		// With stored times of 500 and 1, the round's time of about 3.1 s takes rank 1. That
		// pushes the 1 down to Score2, and Score3 still reads 0.
		PlayerPrefs.SetFloat("Score0", 500);
		PlayerPrefs.SetFloat("Score1", 1);
		EndRoundAfter("wait 1");
		string screen = Run("show");
		float time = PlayerPrefs.GetFloat("Score1");
		Assert.InRange(time, 3, 3.2f);
		Assert.Contains("Text: You Survived: " + time + " Seconds", screen);
		Assert.Equal((500f, 1f, 0f), (PlayerPrefs.GetFloat("Score0"), PlayerPrefs.GetFloat("Score2"), PlayerPrefs.GetFloat("Score3")));
		// A second later the clock line has not changed. Restart then reloads Main with a new
		// controller.
		Run("wait 1");
		Assert.Equal(screen.Split('\n').Single(l => l.Contains("Time: ")), Run("show").Split('\n').Single(l => l.Contains("Time: ")));
		var ended = Round;
		Run("click Restart");
		Assert.Equal("Main", SceneManager.loadedScene);
		Assert.False(Round.IsGameOver);
		Assert.NotSame(ended, Round);
	}

	[Fact]
	public void ATimeForTheTenthPlaceIsStored()
	{
		// With nine times of 500 and 0.5 in tenth place, a round of about 2.1 s takes Score9 and
		// pushes 0.5 to Score10.
		for (int i = 0; i < 9; i++)
			PlayerPrefs.SetFloat("Score" + i, 500);
		PlayerPrefs.SetFloat("Score9", 0.5f);
		EndRoundAfter("wait 0");
		Assert.InRange(PlayerPrefs.GetFloat("Score9"), 2, 2.2f);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Score10"));
		Run("click Main menu");
		Assert.Equal("Menu", SceneManager.loadedScene);
	}

	[Fact]
	public void EscapeTogglesTheQuitMenuAndItsButtonsWork()
	{
		StartRound();
		// A pressed button is down for one frame only, so each toggle needs its own wait.
		Run("press Cancel\nwait 0.02");
		Assert.True(Round.QuitMenu.activeSelf);
		Run("press Cancel\nwait 0.02");
		Assert.False(Round.QuitMenu.activeSelf);
		Run("press Cancel\nwait 0.02\nclick Continue");
		Assert.False(Round.QuitMenu.activeSelf);
		// The first Escape after Continue shows the menu again.
		Run("press Cancel\nwait 0.02");
		Assert.True(Round.QuitMenu.activeSelf);
		// Quit on the quit menu leaves quitRequested false at first. The flag is expected within
		// 0.5 s.
		Run("click Quit");
		Assert.False(Application.quitRequested);
		Run("wait 0.5");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void OneSoundManagerLivesOnAndPlaysARandomClip()
	{
		var first = SoundManager.instance;
		Run("click Start");
		Assert.Same(first, SoundManager.instance);
		Assert.Single(All<SoundManager>());
		var clips = new[] { new AudioClip("a"), new AudioClip("b") };
		SoundManager.instance.RandomizeSfx(clips);
		Assert.Contains(SoundManager.instance.SfxSource.clip, clips);
	}

	[Fact]
	public void SpentEffectsAndWhatTouchesTheBorderAreRemoved()
	{
		StartRound();
		// The first enemy dies on the player and leaves an explosion. The second, at y 10.5, is
		// inside the top border (y 10 to 12) and is removed. With its 1 s duration, the explosion
		// is gone after 1.1 s in all.
		Spawn(Round.RedEnemy, 3, -2);
		Spawn(Round.RedEnemy, 0, 10.5f);
		Run("wait 0.5");
		Assert.Single(All<DestroyWhenDone>());
		Assert.Empty(All<EnemyBehavior>());
		Run("wait 0.6");
		Assert.Empty(All<DestroyWhenDone>());
	}

	[Fact]
	public void UnknownCommandsAndHiddenButtonsChangeNothing()
	{
		Assert.StartsWith("Unknown command 'jump'", Game.Command("jump"));
		// 2 is outside -1..1, so the axis case does not match and the line falls through to the
		// unknown message. Menu has no Restart button.
		Assert.StartsWith("Unknown command 'axis Horizontal 2'", Game.Command("axis Horizontal 2"));
		Assert.Equal("No button 'Restart' on screen.\n", Game.Command("click Restart"));
		Assert.Equal("Menu", SceneManager.loadedScene);
	}
}
