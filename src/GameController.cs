/*
 * Runs one play session. It turns the camera view into world bounds and spawns waves of coloured
 * enemies just above or below the view on a fixed-step timer. It counts kills to raise the wave
 * size, the wave interval and the odds of medium and large enemies. Killed normal enemies pay one
 * credit, while medium and large ones burst into normal-sized copies. Other scripts reach it
 * through the static instance to spend credit, report kills and read or set the game-over,
 * player-moving and placement flags. Game over freezes the clock, stops spawning and inserts the
 * survived time into a high-score table kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum EnemyColours {Red, Green, Blue, Yello, Pink, Purple, Turquoise, LightGreen }
public enum EnemySize {Normal, Medium, Large }

public class GameController : MonoBehaviour {
    /// <summary>
    /// Set by the first controller to wake; the placement and movement scripts call through it.
    /// </summary>
    public static GameController instance;
    /// <summary>
    /// Once true, the clock, credit gain, the quit-menu key and player movement stop; only GameOver
    /// sets it.
    /// </summary>
    [HideInInspector]
    public bool IsGameOver = false;

    public Camera mainCamera;
    public int MaxSpawn;

    public GameObject EnemyBlock;
    /// <summary>
    /// Seconds between waves, compared with spwnTime in FixedUpdate; difficulty levels 3 and 25
    /// each add two seconds.
    /// </summary>
    public float SpawnTime;
    public int startSpwn;
    public int spwnIncrease;
    /// <summary>
    /// Compared with the kill counter increase, not with elapsed time.
    /// </summary>
    public int timeBeforeIncrease;

    /// <summary>
    /// Chances out of a 1..99 roll for large and medium sizes; they only rise while below MaxMSpawn
    /// and MaxLSpawn, so the last rise can carry them past the cap by up to one increase.
    /// </summary>
    public int ChanceToSpawnMBase;
    public int ChanceToSpawnLBase;
    public int MaxMSpawn;
    public int MaxLSpawn;

    public int MIncreaseBy;
    public int LIncreaseBy;
    /// <summary>
    /// The value _currentM or _currentL must reach before the matching chance rises by MIncreaseBy
    /// or LIncreaseBy.
    /// </summary>
    public int MIncreaseBracket;
    public int LIncreaseBracket;

    /// <summary>
    /// Checked in Start and FixedUpdate; when true, both the opening wave and later waves are
    /// skipped.
    /// </summary>
    public bool StopSpawn = false;
    /// <summary>
    /// Written every fixed step by the movement script: true while the player's velocity is
    /// non-zero.
    /// </summary>
    [HideInInspector]
    public bool PlayerMoving = false;

    // enemys
    public GameObject BlueEnemy;
    public GameObject RedEnemy;
    public GameObject GreenEnemy;
    public GameObject PinkEnemy;
    public GameObject PurpleEnemy;
    public GameObject TurquoiseEnemy;
    public GameObject YellowEnemy;
    public GameObject LightGreenEnemy;

    public GameObject NonSplitYellowEnemy;

    //UI SECTION
    public Text TimeText;
    public Text CreditText;
    public Text GameOverTimeText;
    public GameObject GameOverBG;

    public Image TurretImg;
    public Image TurretImgBG;
    /// <summary>
    /// Used here only to grey the icons; the placing script charges its own fixed 40 for a turret
    /// and 20 for a trap.
    /// </summary>
    public int TurretCost;

    public Image TrapImg;
    public Image TrapImgBG;
    public int TrapCost;

    // Quit Menu
    public GameObject QuitMenu;
    /// <summary>
    /// Mirrors whether QuitMenu is shown so Cancel can toggle it.
    /// </summary>
    private bool quitVis;
    /// <summary>
    /// Width in world units of the off-screen band where enemies spawn.
    /// </summary>
    public float spawnBound = 100f;
    /// <summary>
    /// Set true and false as the player enters and leaves a PlaceBound trigger; the placing script
    /// only offsets placement while it is true.
    /// </summary>
    [HideInInspector]
    public bool PlaceBounds = true;

    //private
    private float _gameTime;
    private float xMin, xMax, yMin, yMax;
    private float actualSpwn;
    private int spawnLowerBound;
    /// <summary>
    /// Kills since the last difficulty step; EnemyKilled adds one for every size.
    /// </summary>
    private float increase;

    private int credit;
    private float spwnTime;

    /// <summary>
    /// Each level from 8 adds 0.5 to the medium accumulator, and each level from 14 adds 0.3 to the
    /// large one.
    /// </summary>
    private float _currentM;
    private float _currentL;

    //LETs DEAL WITH HIGH SCORE PLAYER PREFS
    private List<float> _scores;
    private int _dLvl;

	// Use this for initialization
	void Start () {
        
        // Viewport corners (0,0) and (1,1) give the bottom-left and top-right of the view in world
        // space.
        Vector3 upperCorner = mainCamera.ViewportToWorldPoint(new Vector3(1, 1, mainCamera.transform.position.z));
        Vector3 lowerCorner = mainCamera.ViewportToWorldPoint(new Vector3(0, 0, mainCamera.transform.position.z));
        
        xMin = lowerCorner.x;
        xMax = upperCorner.x;
        yMin = lowerCorner.y;
        yMax = upperCorner.y;

        // Integer division happens first, so startSpwn 5 gives 2.
        spawnLowerBound = Mathf.RoundToInt((startSpwn / 2));
        actualSpwn = startSpwn;

        _scores = new List<float>();
        GetHighScores();

        // The first wave appears at once instead of after SpawnTime seconds.
        if (!StopSpawn)
        {
            spawnEnemys();
        }


        GetHighScores();

        // Give Starting Credit
        credit = 40;
	}


    private void Awake()
    {
        // Unity's null check treats a destroyed controller as null, so after a scene reload the
        // new controller takes the static reference; a second controller in the same scene
        // destroys its own object.
        if (instance == null)
        {
            instance = this;
        }

        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Runs before Start grants 40 credit, so with non-zero costs both icons start greyed until
        // the first Update.
        UpdateCreditUi();
    }


    /// <summary>
    /// Deducts only when the whole amount is covered and reports whether it did; spending exactly
    /// the balance leaves zero.
    /// </summary>
    public bool SpendCredit(int amount)
    {
        if (amount <= credit)
        {
            credit -= amount;
            return true;
        }

        return false;
    }

    /// <summary>
    /// A slot never written reads as 0, so on a fresh install any time enters slot 0.
    /// </summary>
    private void GetHighScores()
    {
        _scores.Clear();
        for (int i = 0; i < 10; i++)
        {
            _scores.Add(PlayerPrefs.GetFloat("Score" + i));
        }
    }

    private void ZeroHighScores()
    {
        for (int i = 0; i < (10 + 1); i++)
        {
            WriteHighScore(i, 0);
        }

    }


    /// <summary>
    /// Inserts value at slot key and shifts older entries down one place: the recursive call first
    /// moves key's current value into key+1, and that call moves key+1 into key+2, and so on; only
    /// then is key overwritten. Past slot 10 the recursion stops, so slot 10's old value is lost.
    /// Example: slots 50, 30, 20 with 40 inserted at 1 become 50, 40, 30, 20.
    /// </summary>
    private void WriteHighScore(int key, float value)
    {
        if (key < 0 || key > 10)
        {
            return;
        }

        WriteHighScore(key + 1, PlayerPrefs.GetFloat("Score" + key));
        PlayerPrefs.DeleteKey("Score" + key);
        PlayerPrefs.SetFloat("Score" + key, value);
    }


    private void CheckHighScore()
    {
        // All ten slots are compared. The first slot the time equals or beats receives it,
        // so the list stays in descending order.
        for (int i = 0; i < _scores.Count; i++)
        {
            if (_gameTime >= _scores[i])
            {
                WriteHighScore(i, _gameTime);
                break;
            }
        }
    }


    /// <summary>
    /// DeleteAll removes every stored PlayerPrefs key, not only scores, before slots 0..10 are
    /// written as 0.
    /// </summary>
    private void ClearHighScores()
    {
        PlayerPrefs.DeleteAll();
        ZeroHighScores();
    }
	
	// Update is called once per frame
	void Update () {

        // After game over the clock and the quit-menu key stop, but the difficulty check below
        // still runs.
        if (!IsGameOver)
        {
            // time
            _gameTime += Time.deltaTime;

            if (Input.GetButtonDown("Cancel"))
            {
                if (!quitVis)
                {
                    QuitMenu.SetActive(true);
                    quitVis = true;
                }
                else
                {
                    QuitMenu.SetActive(false);
                    quitVis = false;
                }
            }
        }



        // At most one step per frame; kills above the threshold are discarded when the counter
        // resets to 0.
        if (increase >= timeBeforeIncrease)
        {
            // Level 3 still grows by the old spwnIncrease before it is decremented; for example, 1
            // becomes 0, and waves stop growing after that.
            actualSpwn = Mathf.Clamp(actualSpwn + spwnIncrease, 0f, MaxSpawn);
            spawnLowerBound = Mathf.Clamp(spawnLowerBound + spwnIncrease, 0, MaxSpawn);
            increase = 0;
            _dLvl++;

            // Difficulty increases
            if (_dLvl == 3)
            {
                // Decrease spawn rate of enemys
                spwnIncrease--;
                // Spawn enemys less frequently
                SpawnTime += 2f;
            }

            if (_dLvl == 25)
            {
                // Spawn new batch of enemys less frequently
                SpawnTime += 2f;
            }

            if (_dLvl >= 14)
            {
                _currentL += 0.3f;
            }

            if (_dLvl >= 8)
            {
                _currentM += 0.5f;
            }

            

            // Increase chance to spawn medium or large enemy sizes
            // Medium
            if (ChanceToSpawnMBase < MaxMSpawn && _currentM >= MIncreaseBracket)
            {
                // With a bracket of 2, levels 8 to 11 add 0.5 each and reach 2.0, raising the
                // medium chance; % 1 keeps only the fractional part.
                _currentM = _currentM % 1;
                ChanceToSpawnMBase += MIncreaseBy;
            }

            // LARGE
            if (ChanceToSpawnLBase < MaxLSpawn && _currentL >= LIncreaseBracket)
            {
                // With a bracket of 1, four levels reach 1.2, so about 0.2 carries over.
                _currentL = _currentL % 1;
                ChanceToSpawnLBase += LIncreaseBy;
            }

        }

        TimeText.text = "Time: " + _gameTime.ToString("0.00");

        UpdateCreditUi();
	}

    /// <summary>
    /// Backgrounds keep alpha 0.76 whether greyed or not.
    /// </summary>
    private void UpdateCreditUi()
    {
        if (credit < TurretCost)
        {
            TurretImg.color = new Color(0.5f, 0.5f, 0.5f);
            TurretImgBG.color = new Color(0.6f, 0.6f, 0.6f, 0.76f);
        }
        else
        {
            TurretImg.color = new Color(1, 1, 1);
            TurretImgBG.color = new Color(1, 1, 1, 0.76f);
        }

        if (credit < TrapCost)
        {
            TrapImg.color = new Color(0.5f, 0.5f, 0.5f);
            TrapImgBG.color = new Color(0.6f, 0.6f, 0.6f, 0.76f);
        }
        else
        {
            TrapImg.color = Color.white;
            TrapImgBG.color = new Color(1, 1, 1, 0.76f);
        }

        // "0000" pads to four digits, so 40 shows as $0040.
        CreditText.text = "$" + credit.ToString("0000");
    }


    /// <summary>
    /// Four pieces sit at the diagonal corners 0.6 units away, so (2,3) gives (2.6,3.6), (1.4,3.6),
    /// (2.6,2.4) and (1.4,2.4), with z dropped.
    /// </summary>
    public void SpawnYelloEnemies(Vector3 position)
    {

        float offset = 0.6f;

        Vector2 spawn1 = new Vector2(position.x + offset, position.y + offset);
        Vector2 spawn2 = new Vector2(position.x - offset, position.y + offset);
        Vector2 spawn3 = new Vector2(position.x + offset, position.y - offset);
        Vector2 spawn4 = new Vector2(position.x - offset, position.y - offset);

        Instantiate(NonSplitYellowEnemy, spawn1, Quaternion.identity);
        Instantiate(NonSplitYellowEnemy, spawn2, Quaternion.identity);
        Instantiate(NonSplitYellowEnemy, spawn4, Quaternion.identity);
        Instantiate(NonSplitYellowEnemy, spawn3, Quaternion.identity);


    }

    void FixedUpdate ()
    {
        if (!StopSpawn && spwnTime >= SpawnTime)
        {
            // StartCoroutine runs SpawnWave up to its yield at once, so the wave spawns and
            // spwnTime resets before the increment below; this keeps a second wave off the next
            // step.
            StartCoroutine(SpawnWave());
        }

        spwnTime += Time.deltaTime;
    }

    IEnumerator SpawnWave()
    {
        spawnEnemys();
        spwnTime = 0f;
        yield return null;
    }

    /// <summary>
    /// Only normal kills pay credit; medium and large kills are replaced by normal enemies of the
    /// same colour at pos.
    /// </summary>
    public void EnemyKilled(EnemyColours col, Vector2 pos, EnemySize eSize)
    {
        

        if (eSize == EnemySize.Normal)
        {
            increase += 1;
            IncreaseCredit();
        }

        else if (eSize == EnemySize.Medium)
        {
            increase += 1;
            SpawnMultiple(col, pos, eSize);

        }

        else if (eSize == EnemySize.Large)
        {
            increase += 1;
            SpawnMultiple(col, pos, eSize);
        }


    }

    /// <summary>
    /// Uses a 3x3 grid with spacing 0.7 for large, 0.4 for medium and 0.5 otherwise; only large
    /// fills all nine cells, the rest get the four corners. Every child is spawned at normal size.
    /// </summary>
    public void SpawnMultiple(EnemyColours col, Vector2 pos, EnemySize eSize)
    {
        float offset = 0.5f;

        if (eSize == EnemySize.Large)
        {
            offset = 0.7f;
        }

        else if (eSize == EnemySize.Medium)
        {
            offset = 0.4f;

        }

        Vector2 spawn1 = new Vector2(pos.x + offset, pos.y + offset);
        Vector2 spawn2 = new Vector2(pos.x, pos.y + offset);
        Vector2 spawn3 = new Vector2(pos.x - offset, pos.y + offset);

        Vector2 spawn4 = new Vector2(pos.x + offset, pos.y);
        Vector2 spawn5 = new Vector2(pos.x, pos.y);
        Vector2 spawn6 = new Vector2(pos.x - offset, pos.y);

        Vector2 spawn7 = new Vector2(pos.x + offset, pos.y - offset);
        Vector2 spawn8 = new Vector2(pos.x, pos.y - offset);
        Vector2 spawn9 = new Vector2(pos.x - offset, pos.y - offset);

        // Always Spawn Normal Size Enemys
        SpawnColouredEnemy(col, EnemySize.Normal, spawn1);
        SpawnColouredEnemy(col, EnemySize.Normal, spawn3);
        SpawnColouredEnemy(col, EnemySize.Normal, spawn7);
        SpawnColouredEnemy(col, EnemySize.Normal, spawn9);

        if (eSize == EnemySize.Large)
        {
            SpawnColouredEnemy(col, EnemySize.Normal, spawn2);
            SpawnColouredEnemy(col, EnemySize.Normal, spawn8);
            SpawnColouredEnemy(col, EnemySize.Normal, spawn4);
            SpawnColouredEnemy(col, EnemySize.Normal, spawn6);
            SpawnColouredEnemy(col, EnemySize.Normal, spawn5);



        }



    }


    public void IncreaseCredit()
    {
        if (!IsGameOver)
        {
            credit += 1;
        }
    }

    /// <summary>
    /// x covers the view widened by spawnBound on each side, and y lies in a band above the top or
    /// below the bottom edge, so no spawn falls inside the view's vertical range.
    /// </summary>
    private void spawnEnemys()
    { 
        for (int i = 0; i < actualSpwn; i++)
        {
            float x = Random.Range(xMin - spawnBound, xMax + spawnBound);
            float y; 

            // Integer Random.Range excludes its maximum, so z is 1 or 2.
            int z = Random.Range(1, 3);
            if (z == 1)
            {
                y = Random.Range(yMax, yMax + spawnBound);
            }
            else 
            {
                y = Random.Range(yMin - spawnBound, yMin);
            }
            
            Vector2 spawnPosition = new Vector2(x, y);

            // Yields 0..8 while the enum defines 0..7; 8 matches no case and spawns red through
            // the default branch.
            EnemyColours colour = (EnemyColours)Random.Range(0, 9);
            EnemySize size = EnemySize.Normal;

            // Large is rolled first and medium only if that fails: large 10 and medium 20 give
            // 10/99 and (89/99)*(20/99).
            if (colour != EnemyColours.Yello)
            {
                if (Random.Range(1, 100) <= ChanceToSpawnLBase)
                {
                    size = EnemySize.Large;
                }
                else if (Random.Range(1, 100) <= ChanceToSpawnMBase)
                {
                    size = EnemySize.Medium;
                }
            }

            SpawnColouredEnemy(colour, size, spawnPosition);
        }
    }

    /// <summary>
    /// Appending -M or -L to the tag throws unless that tag is defined in Unity's tag list, so each
    /// prefab tag needs both variants. Yellow keeps its 1.5 scale at normal size.
    /// </summary>
    private void SpawnColouredEnemy(EnemyColours colour, EnemySize size, Vector2 pos)
    {
        GameObject temp;

        switch (colour)
        {
            case EnemyColours.Blue:
                temp = Instantiate(BlueEnemy, pos, Quaternion.identity);
                break;

            case EnemyColours.Green:
                temp = Instantiate(GreenEnemy, pos, Quaternion.identity);
                break;

            case EnemyColours.LightGreen:
                temp = Instantiate(LightGreenEnemy, pos, Quaternion.identity);
                break;

            case EnemyColours.Pink:
                temp = Instantiate(PinkEnemy, pos, Quaternion.identity);
                break;

            case EnemyColours.Purple:
                temp = Instantiate(PurpleEnemy, pos, Quaternion.identity);
                break;

            case EnemyColours.Red:
                temp = Instantiate(RedEnemy, pos, Quaternion.identity);
                break;

            case EnemyColours.Turquoise:
                temp = Instantiate(TurquoiseEnemy, pos, Quaternion.identity);
                break;

            case EnemyColours.Yello:
                temp = Instantiate(YellowEnemy, pos, Quaternion.identity);
                temp.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                break;

            default:
                temp = Instantiate(RedEnemy, pos, Quaternion.identity);
                break;
        }


        // Scale Item
        if (temp != null)
        {
            switch (size)
            {
                case EnemySize.Medium:
                    temp.transform.localScale = new Vector3(2f, 2f, 1f);
                    temp.tag = temp.tag + "-M";
                    break;

                case EnemySize.Large:
                    temp.transform.localScale = new Vector3(3f, 3f, 1f);
                    temp.tag = temp.tag + "-L";
                    break;
            }
        }


    }

    /// <summary>
    /// Resetting quitVis lets the next Cancel press show the menu again.
    /// </summary>
    public void ContinueGame()
    {
        QuitMenu.SetActive(false);
        quitVis = false;
    }

    // Game Over
    public void GameOver()
    {
        // Kill The Menu
        QuitMenu.SetActive(false);

        // Set Game State To Over
        IsGameOver = true;
        StopSpawn = true;
        CheckHighScore();

        // The time is printed unformatted, unlike the two-decimal timer.
        GameOverTimeText.text = "You Survived: " + _gameTime + " Seconds";
        GameOverBG.SetActive(true);
    }

}
