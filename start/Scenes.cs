// The four scenes that the scripts load, built in code as Unity's scene files would: the objects,
// their inspector values and the buttons wired to the scripts' public methods. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A button as Game.Command sees it: it is clickable only while Panel is active. After OnClick, a
/// Panel that compares equal to null shows that a scene load destroyed it, which earns one extra
/// frame.
/// </summary>
public record Button(string Name, GameObject Panel, Action OnClick);

public static class Scenes
{
	/// <summary>
	/// Each scene builder replaces the whole list, so only the buttons of the scene built last can
	/// be clicked.
	/// </summary>
	public static List<Button> buttons = new List<Button>();

	/// <summary>
	/// SceneManager.LoadPending looks the pending name up here, so this must run before the first
	/// frame that loads a scene. An unregistered name throws from the dictionary.
	/// </summary>
	public static void Register()
	{
		SceneManager.builders["Menu"] = Menu;
		SceneManager.builders["HighScoresScreen"] = HighScores;
		SceneManager.builders["Credits"] = Credits;
		SceneManager.builders["Main"] = MainScene;
	}

	/// <summary>
	/// Only x and y take the scale, and Physics2D scales collider sizes by it: the Player's 1 x 1
	/// box at scale 0.5 has half sizes of 0.25.
	/// </summary>
	static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", float scale = 1)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.position = new Vector3(x, y, 0);
		g.transform.localScale = new Vector3(scale, scale, 1);
		return g;
	}

	// Prefabs stay inactive in the scene; Instantiate makes active copies.
	static GameObject Prefab(string name, string tag, Color color)
	{
		// Being inactive, the prefab is left out of GameObject.Live: it gets no messages and no
		// collisions, and FindObjectsOfType does not find it.
		var g = Make(name, tag: tag);
		g.SetActive(false);
		g.AddComponent<SpriteRenderer>().color = color;
		return g;
	}

	static AudioSource Source(GameObject g, string clip)
	{
		var source = g.AddComponent<AudioSource>();
		// A null name leaves the source without a clip, which is how SfxSource and MusicSource
		// start.
		source.clip = clip == null ? null : new AudioClip(clip);
		return source;
	}

	static void Box(GameObject g, float width, float height, bool trigger = false)
	{
		// The size is before scaling. A trigger box makes each overlap it starts arrive as
		// OnTriggerEnter2D, and its end as OnTriggerExit2D, instead of as OnCollisionEnter2D.
		var box = g.AddComponent<BoxCollider2D>();
		box.isTrigger = trigger;
		box.size = new Vector2(width, height);
	}

	// Every scene holds one, so the game can start in any of them.
	static GameObject Canvas()
	{
		// The sound sources sit on the SoundManager object. The empty Canvas object that is
		// returned is where each builder adds its scene script.
		var g = Make("SoundManager");
		var sound = g.AddComponent<SoundManager>();
		sound.SfxSource = Source(g, null);
		sound.MusicSource = Source(g, null);
		sound.AlarmSound = Source(g, "alarm");
		sound.TurretFire = Source(g, "turret fire");
		sound.PlaceSound = Source(g, "place");
		sound.ClickSound = new AudioClip("click");
		return Make("Canvas");
	}

	static void Menu()
	{
		var menu = Canvas().AddComponent<MenuBehavior>();
		menu.StartSelect = new AudioClip("start select");
		buttons = new List<Button> { new("Start", menu.gameObject, menu.LoadGame), new("High scores", menu.gameObject, menu.LoadHighScores),
			new("Credits", menu.gameObject, menu.LoadCredits), new("Quit", menu.gameObject, menu.QuitGame) };
	}

	static void HighScores()
	{
		var scores = Canvas().AddComponent<DisplayScores>();
		// Reflection gives every public Text field of DisplayScores its own Text on the same
		// object, so the builder need not name the fields.
		foreach (var field in typeof(DisplayScores).GetFields().Where(f => f.FieldType == typeof(Text)))
			field.SetValue(scores, scores.gameObject.AddComponent<Text>());
		buttons = new List<Button> { new("Back", scores.gameObject, scores.GoBack) };
	}

	static void Credits()
	{
		var credits = Canvas().AddComponent<CreditBehavior>();
		buttons = new List<Button> { new("Back", credits.gameObject, credits.GoBack) };
	}

	static GameObject Enemy(string colour, EnemyColours kind, Color color, ParticleSystem explosion, string tag = null)
	{
		// The tag is the colour plus "Enemy", such as "RedEnemy", unless one is given. The
		// Rigidbody2D lets the enemy meet colliders without a body, such as the borders and the
		// block.
		var g = Prefab(colour + "Enemy", tag ?? colour + "Enemy", color);
		g.AddComponent<Rigidbody2D>();
		Box(g, 0.4f, 0.4f);
		var enemy = g.AddComponent<EnemyBehavior>();
		enemy.Speed = 50;
		enemy.EnemyColour = kind;
		enemy.ExplosionEffect = explosion;
		enemy.OnCollisionSound = new AudioClip("enemy hit");
		return g;
	}

	static void MainScene()
	{
		var canvas = Canvas();
		var cam = Make("Main Camera").AddComponent<Camera>();
		// With the camera's default size of 5 and aspect of 16/9, the view spans x ±8.89 and y ±5
		// around this position.
		cam.transform.position = new Vector3(0, 0, -10);

		// One inactive explosion serves the enemies, turret, trap and block. Its DestroyWhenDone
		// is what the tests count to find live copies.
		var effect = Prefab("Explosion", "Untagged", Color.white);
		var explosion = effect.AddComponent<ParticleSystem>();
		effect.AddComponent<DestroyWhenDone>();

		var game = Make("GameController").AddComponent<GameController>();
		game.mainCamera = cam;
		// The tests show several of these values: a first wave of 4, a wave every 8 seconds and
		// ten kills per level. From the round's $0040, a turret at 40 leaves $0000 and a trap at
		// 20 leaves $0020.
		game.MaxSpawn = 30;
		game.SpawnTime = 8;
		game.startSpwn = 4;
		game.spwnIncrease = 2;
		game.timeBeforeIncrease = 10;
		game.ChanceToSpawnMBase = 10;
		game.ChanceToSpawnLBase = 5;
		game.MaxMSpawn = 50;
		game.MaxLSpawn = 30;
		game.MIncreaseBy = 5;
		game.LIncreaseBy = 5;
		game.MIncreaseBracket = 2;
		game.LIncreaseBracket = 2;
		game.spawnBound = 3;
		game.TurretCost = 40;
		game.TrapCost = 20;
		game.RedEnemy = Enemy("Red", EnemyColours.Red, new Color(1, 0, 0), explosion);
		game.GreenEnemy = Enemy("Green", EnemyColours.Green, new Color(0, 1, 0), explosion);
		game.BlueEnemy = Enemy("Blue", EnemyColours.Blue, new Color(0, 0, 1), explosion);
		game.YellowEnemy = Enemy("Yellow", EnemyColours.Yello, new Color(1, 1, 0), explosion);
		game.PinkEnemy = Enemy("Pink", EnemyColours.Pink, new Color(1, 0.4f, 0.7f), explosion);
		game.PurpleEnemy = Enemy("Purple", EnemyColours.Purple, new Color(0.5f, 0, 0.5f), explosion);
		game.TurquoiseEnemy = Enemy("Turquoise", EnemyColours.Turquoise, new Color(0.25f, 0.88f, 0.82f), explosion);
		game.LightGreenEnemy = Enemy("LightGreen", EnemyColours.LightGreen, new Color(0.6f, 1, 0.6f), explosion);
		game.NonSplitYellowEnemy = Enemy("NonSplitYellow", EnemyColours.Yello, new Color(1, 1, 0), explosion, "YelloEnemy");

		var hud = Make("HUD");
		game.TimeText = hud.AddComponent<Text>();
		game.CreditText = hud.AddComponent<Text>();
		game.TurretImg = Make("TurretIcon").AddComponent<Image>();
		game.TurretImgBG = Make("TurretIconBG").AddComponent<Image>();
		game.TrapImg = Make("TrapIcon").AddComponent<Image>();
		game.TrapImgBG = Make("TrapIconBG").AddComponent<Image>();
		// The quit menu and the game-over panel start hidden, which hides their buttons until the
		// scripts show the panels.
		game.QuitMenu = Make("QuitMenu");
		game.QuitMenu.SetActive(false);
		game.GameOverBG = Make("GameOverPanel");
		game.GameOverBG.SetActive(false);
		game.GameOverTimeText = game.GameOverBG.AddComponent<Text>();
		var over = canvas.AddComponent<GameOver>();
		// Names repeat across the two panels, and Command takes the first whose panel is active.
		buttons = new List<Button> { new("Continue", game.QuitMenu, over.ContinueGame), new("Main menu", game.QuitMenu, over.ReturnToMainMenu),
			new("Quit", game.QuitMenu, over.QuitGame), new("Restart", game.GameOverBG, over.ReloadLevel),
			new("Main menu", game.GameOverBG, over.ReturnToMainMenu), new("Quit", game.GameOverBG, over.QuitGame) };

		var bullet = Prefab("Bullet", "Projectile", Color.white);
		bullet.AddComponent<Rigidbody2D>();
		bullet.AddComponent<CircleCollider2D>().radius = 0.05f;
		var shot = bullet.AddComponent<BulletBehavior>();
		shot.speed = 250;
		shot.LifeTime = 2;
		// The turret has a box but no Rigidbody2D, so Physics2D pairs it only with objects that
		// have one, such as enemies and bullets.
		var turretObject = Prefab("Turret", "Turret", new Color(0.3f, 0.3f, 1));
		Box(turretObject, 0.4f, 0.4f);
		var turret = turretObject.AddComponent<TurretBehavior>();
		turret.Health = 3;
		turret.projectile = bullet;
		turret.TimeBetweenFire = 1;
		turret.DestroyEffect = explosion;
		var trap = Prefab("BlockTrap", "BlockTrap", new Color(0.5f, 0.5f, 0.5f));
		Box(trap, 0.5f, 0.5f);
		trap.AddComponent<BlockTrapBehavior>().DestroyEffect = explosion;

		var player = Make("Player", 3, -2, "Player", 0.5f);
		player.AddComponent<SpriteRenderer>();
		player.AddComponent<Rigidbody2D>();
		Box(player, 1, 1);
		var move = player.AddComponent<PlayerMove>();
		move.Speed = 5;
		move.mainCamera = cam;
		var place = player.AddComponent<PlaceObj>();
		place.BlockTrap = trap;
		place.Turret = turretObject;

		// The solid 1 x 1 box and the 1.5 trigger circle share one object, so they never meet each
		// other. An enemy's 0.4 box reaches the circle once its centre is within 1.7 of the origin
		// along an axis.
		var blockObject = Make("DefendBlock");
		blockObject.AddComponent<SpriteRenderer>();
		blockObject.AddComponent<Animator>();
		Box(blockObject, 1, 1);
		var field = blockObject.AddComponent<CircleCollider2D>();
		field.isTrigger = true;
		field.radius = 1.5f;
		var block = blockObject.AddComponent<DefendBlockBehavior>();
		block.BGRythmLoop = new AudioClip("rhythm loop");
		block.BGRythmLoopFast = new AudioClip("rhythm loop fast");
		block.ExplosionSound = Source(blockObject, "block explosion");
		block.AbsorbSound = Source(blockObject, "absorb");
		block.ExplosionEffect = explosion;
		block.DamageOneEffect = Make("DamageOneEffect").AddComponent<ParticleSystem>();
		block.DamageTwoEffect = Make("DamageTwoEffect").AddComponent<ParticleSystem>();
		// An infinite duration keeps isStopped false from Play until Stop.
		block.DamageOneEffect.duration = block.DamageTwoEffect.duration = float.PositiveInfinity;

		var bound = Make("PlaceBound");
		// The trigger spans x ±8 and y ±4 around the origin.
		Box(bound, 16, 8, true);
		bound.AddComponent<PlaceBound>();
		// Each tuple is centre x, centre y, width and height. The top border covers y 10 to 12,
		// and the side borders cover x 14 to 16 and -16 to -14.
		foreach (var (x, y, w, h) in new[] { (0, 11, 32, 2), (0, -11, 32, 2), (15, 0, 2, 24), (-15, 0, 2, 24) })
		{
			var border = Make("Border", x, y);
			Box(border, w, h);
			border.AddComponent<DestroyOnEntry>();
		}
	}
}
