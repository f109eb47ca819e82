/*
 * Drives the player through a barrel level. It waits for the init scene's events, is shot from
 * barrel to barrel, collects coins and stars by trigger tag, and either ends the level in a well
 * or dies on kill objects. Update acts only after StartGame and before death or game over: it
 * shoots from the current barrel, or kills the player after three seconds outside one. Scale
 * animations run one at a time through animCoroutine, each new one stopping the last. Progress
 * goes to SaveGameMgr and to static events, which OnDestroy clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [Header("Audio")]
    public GameObject starSFX;
    public GameObject coinSFX;
    public GameObject outSFX;
    public GameObject inSFX;
    public GameObject crashSFX;
    public GameObject wellSFX;
    public AudioClip[] charaterSFX;
    public AudioSource audioSource;

    [Header("Particles")]
    public GameObject m_coinParticles;
    public GameObject m_destroyParticles;
    public GameObject m_starParticles;
    public GameObject m_inParticles;
    public GameObject m_outParticles;
    public GameObject m_wellParticles;
    public GameObject m_levelEndParticles;
    public GameObject m_ringParticles;

    [Header(" ")]
    public Barrel m_currentBarrel;
    public Barrel m_lastBarrel;
    public Rigidbody m_rigidbody;
	public int m_coins;
    public int m_level;
	public int m_coinsInThisLevel;
    public float m_launchSpeed = 16f;
    public int m_lives = 3;
    public Animator m_animator;
    public GameObject m_pawn;
    public Vector3 m_finalRotation;
    public static PlayerController Instance { get; set; }
    public bool m_tutorial = false;

    /// <summary>
    /// Time of the last shot; Update kills the player once this is more than three seconds old
    /// while no barrel holds it.
    /// </summary>
    private float m_timeLeftBarrel;
	/// <summary>
	/// Set only in Awake, so the time SaveScoreIfBetter compares also counts the init scene and
	/// every checkpoint restart.
	/// </summary>
	private float m_timeStartedLevel;
    public string m_menuLevel = "MainMenu";
	private bool isGameStarted = false;
    private bool isGameOver = false;
    private bool isPlayerDead = false;
    private bool inputEnabled;
    private Vector3 m_initialLocalScale;
    private Vector3 m_initGlobalScale;
    private Barrel m_checkPointBarrel;
    private int m_totalCoinsInThisLevel;
    /// <summary>
    /// One flag per star id 0 to 2, marking stars taken this time that were not already saved;
    /// StarLogic saves them.
    /// </summary>
    private bool[] m_starsGot;
    private int m_stars;
    private IEnumerator animCoroutine;

    public static event Action<int> OnStarsChange;
    public static event Action<int> OnCoinsChange;
    public static event Action<int> OnLivesChange;
    public static event Action<int> OnGetLife;
    public static event Action<int> OnLoseLife;
    public static event Action OnLevelComplete;
    public static event Action OnGameStart;
    public static event Action OnGameOver;

	//object pools
	private GameObjectPool goCoinsParticlesPool;
	private GameObjectPool goStarParticlesPool;
	private GameObjectPool goDieParticlesPool;
	private GameObjectPool goInParticlesPool;
	private GameObjectPool goOutParticlesPool;
    private GameObjectPool coinSFXPool;
    private GameObjectPool starSFXPool;
    private GameObjectPool dieSFXPool;
    private GameObjectPool inSFXPool;
    private GameObjectPool outSFXPool;

    /// <summary>
    /// Write-only: clamps negatives to 0, saves the count and raises OnLivesChange. PlayerDie and
    /// GotLife change m_lives directly instead.
    /// </summary>
    public int Lives
    {
        set
        {
            if (value < 0)
                value = 0;

            m_lives = value;
            SaveGameMgr.SaveTotalLives(m_lives);
            if (OnLivesChange != null)
            {
                OnLivesChange(m_lives);
            }

        }
    }

    public void StartGame()
    {
        isGameStarted = true;
        isPlayerDead = false;
        isGameOver = false;
		int totLives = SaveGameMgr.GetTotalLives();
       	Lives = totLives;   // This should call the setter for Lives

        if (OnGameStart != null)
        {
            OnGameStart();
        }
    }

    /// <summary>
    /// Static events outlive this object, so they are emptied here to drop handlers from the scene
    /// being destroyed.
    /// </summary>
    void OnDestroy()
    {
        OnCoinsChange = null;
        OnStarsChange = null;
        OnLivesChange = null;
        OnGetLife = null;
        OnLoseLife = null;
        OnLevelComplete = null;
        OnGameOver = null;
        OnGameStart = null;
        InitSceneController.ClearEvents();
    }

    void Awake()
    {
        Instance = this;
        inputEnabled = true;

        // Player is deactivated and hided inside the barrel until init scene ends/
        isGameStarted = false;
        m_pawn.SetActive(false);
        m_ringParticles.SetActive(false);
        // This handler is added before m_initialLocalScale is recorded below, which works because
        // it reads the field only when the event fires after Awake.
        InitSceneController.OnInitSceneEnd += () => 
        {
            transform.localScale = m_initialLocalScale;
            m_pawn.SetActive(true);
            m_ringParticles.SetActive(true);
        };
        InitSceneController.OnGameCanStart += StartGame;

        // Recorded before any animation changes the scale; every grow and restore goes back to
        // these values.
        m_initialLocalScale = transform.localScale;
        m_initGlobalScale = transform.lossyScale;
        m_timeStartedLevel = Time.time;
        m_level = LevelSelectionManager.CurrentLevel();
        m_coins = SaveGameMgr.GetTotalCoins();
        m_stars = SaveGameMgr.GetTotalStars();
        SaveGameMgr.SaveLevelUnlocked(m_level);
        m_starsGot = new bool[3];

		//instantiate object pools
		goCoinsParticlesPool = FFPoolUtils.NewParticlesPool (5, m_coinParticles);
		goStarParticlesPool = FFPoolUtils.NewParticlesPool (1, m_starParticles);
		goDieParticlesPool = FFPoolUtils.NewParticlesPool (1, m_destroyParticles);
		goInParticlesPool = FFPoolUtils.NewParticlesPool (2, m_inParticles);
		goOutParticlesPool = FFPoolUtils.NewParticlesPool (2, m_outParticles);

        coinSFXPool = FFPoolUtils.NewSFXPool(5, coinSFX);
        starSFXPool = FFPoolUtils.NewSFXPool(1, starSFX);
        dieSFXPool = FFPoolUtils.NewSFXPool(1, crashSFX);
        inSFXPool = FFPoolUtils.NewSFXPool(2, inSFX);
        outSFXPool = FFPoolUtils.NewSFXPool(2, outSFX);
    }

    void Start()
    {
        // Counted once in Start, after every Awake (where CoinGenerator lays its coins) and before
        // any coin is collected and disabled, so it is the level's full coin count used by CoinLogic.
        m_totalCoinsInThisLevel = GameObject.FindGameObjectsWithTag("Coin").Length;
    }

    public void LaunchOutCanonParticles(Vector3 canonDirection)
    {
		// The reset action is replaced on every launch: the pool's particle reset, then this
		// launch's direction.
		goOutParticlesPool.OnResetAction = (GameObject go) =>
		{
			FFPoolUtils.ResetParticles(go);
			go.transform.LookAt(go.transform.position + canonDirection);
		};
		FFPoolUtils.NewGO (this.transform, goOutParticlesPool, 2);
    }

    public void LaunchInCanonParticles(Vector3 canonDirection)
    {
        goInParticlesPool.OnResetAction = (GameObject go) =>
        {
            FFPoolUtils.ResetParticles(go);
            go.transform.LookAt(go.transform.position + canonDirection);
        };
        FFPoolUtils.NewGO(this.transform, goInParticlesPool, 2);
    }

    public void LaunchInSFX()
    {
        FFPoolUtils.NewGO(this.transform, inSFXPool, inSFX.GetComponent<AudioSource>().clip.length);
    }

    public void LaunchOutSFX()
    {
        FFPoolUtils.NewGO(this.transform, outSFXPool, outSFX.GetComponent<AudioSource>().clip.length);
    }

    /// <summary>
    /// Grows the player from zero to its original scale after a shot while the last barrel's
    /// adjacent colliders stay off, then turns them back on once t passes 1. Clamp01 keeps the
    /// overshooting final step at the end scale.
    /// </summary>
    public IEnumerator StartShootAnim()
    {
        float t = 0;
        float scaleSpeed = RALNEZO.MotionEqHelp.Speed(1, 0.1f);
        Vector3 initScaleAnim = Vector3.zero;
        Vector3 endScaleAnim = m_initialLocalScale;
        m_pawn.SetActive(true);
        gameObject.GetComponent<Collider>().enabled = true;
        // If EnterBarrel stops this coroutine early, these colliders stay off until
        // StartEnterBarrelAnim turns the same barrel's set back on.
        Collider[] colliders = m_lastBarrel.GetAdjacentColliders();
        foreach(Collider collider in colliders)
        {
            collider.enabled = false;
        }
        m_animator.SetBool("fire", true);
        this.transform.localScale = Vector3.zero;
        this.transform.parent = null;
        while (t <= 1)
        {
            t += scaleSpeed * Time.deltaTime;
            this.transform.localScale = Vector3.Lerp(initScaleAnim, endScaleAnim, Mathf.Clamp01(t));
            yield return null;
        }
        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }
    }

    /// <summary>
    /// Shrinks the player to zero over the time it needs to reach the barrel at its current speed,
    /// then parks it inside.
    /// </summary>
    public IEnumerator StartEnterBarrelAnim(Barrel barrel)
    {
        Collider[] colliders = m_lastBarrel.GetAdjacentColliders();
        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }
        float t = 0;
        float distToBarrel = Vector3.Distance(barrel.transform.position, this.transform.position);
        float time = RALNEZO.MotionEqHelp.Time(distToBarrel, m_rigidbody.velocity.magnitude);
        float scaleSpeed = RALNEZO.MotionEqHelp.Speed(1, time);

        // Set before the shrink, so Update drops the three-second timeout and starts reading input
        // at once.
        m_currentBarrel = barrel;
		m_currentBarrel.EnterBarrel (this, true, true);
        Vector3 initScaleAnim = m_initialLocalScale;
        Vector3 endScaleAnim = Vector3.zero;
        while (t <= 1)
        {
            t += scaleSpeed * Time.deltaTime;
            this.transform.localScale = Vector3.Lerp(initScaleAnim, endScaleAnim, Mathf.Clamp01(t));
            yield return null;
        }

        // Restored here, then SetPlayerInBarrel applies the half scale used while inside.
        this.transform.localScale = initScaleAnim;
        m_rigidbody.isKinematic = true;
		m_pawn.SetActive (false);

        SetPlayerInBarrel();
    }

    /// <summary>
    /// The same shrink as barrel entry, timed by distance to the well and current speed; afterwards
    /// the well sound plays and LevelComplete starts.
    /// </summary>
    public IEnumerator StartEnterWellAnim(GameObject wellGO)
    {
        float t = 0;
        float dist = Vector3.Distance(wellGO.transform.position, this.transform.position);
        float time = RALNEZO.MotionEqHelp.Time(dist, m_rigidbody.velocity.magnitude);
        float scaleSpeed = RALNEZO.MotionEqHelp.Speed(1, time);
        Vector3 initScaleAnim = m_initGlobalScale;
        Vector3 endScaleAnim = Vector3.zero;
        while (t <= 1)
        {
            t += scaleSpeed * Time.deltaTime;
            this.transform.localScale = Vector3.Lerp(initScaleAnim, endScaleAnim, Mathf.Clamp01(t));
            yield return null;
        }

        m_pawn.SetActive(false);
        Instantiate(wellSFX, this.transform.position, Quaternion.identity);
        StartCoroutine(LevelComplete());
    }

    public void SayAy()
    {
        // charaterSFX needs at least three clips: 0 for this one, 1 for SayWee and 2 for SayBuya.
        audioSource.clip = charaterSFX[0];
        audioSource.PlayDelayed(1.2f);
    }

    public void SayWee()
    {
        audioSource.clip = charaterSFX[1];
        audioSource.Play();
    }

    public void SayBuya()
    {
        audioSource.clip = charaterSFX[2];
        audioSource.Play();
    }

    /// <summary>
    /// Saves stars, coin percentage, coins, lives and best time first. It then sets isGameOver and
    /// freezes the player, so Update and OnTriggerEnter ignore it during the one- and two-second
    /// waits before the reward screen.
    /// </summary>
    private IEnumerator LevelComplete()
    {
        StarLogic();
		CoinLogic();
        SayAy();
        SaveGameMgr.SaveTotalCoins(m_coins);
        SaveGameMgr.SaveTotalLives(m_lives);
        SaveScoreIfBetter();

		Instantiate(m_levelEndParticles, transform.position, m_levelEndParticles.transform.rotation);
        Instantiate(m_wellParticles, transform.position, m_wellParticles.transform.rotation);
        CamaraParticles cameraParticles = Camera.main.GetComponent<CamaraParticles>();
        if (cameraParticles && cameraParticles.m_celebrationParticles)
        {
            cameraParticles.m_celebrationParticles.SetActive(true);
            cameraParticles.m_celebrationParticles.transform.parent = null;
        }
        
        if (OnLevelComplete != null)
        {
            OnLevelComplete();
        }
        isGameOver = true;
        gameObject.GetComponent<Collider>().enabled = false;
        m_rigidbody.isKinematic = true;

        yield return new WaitForSeconds(1);
        transform.localScale = m_initialLocalScale;
        m_pawn.SetActive(true);
        PlayWinAnimation();
        yield return new WaitForSeconds(2);
        ScreenManager screenManager = Camera.main.GetComponent<ScreenManager>();
        screenManager.endImage.GetComponent<RewardScreen>().FillValues();
        screenManager.FadeOutEndImage(1, null);
        m_pawn.SetActive(false);
    }

    public void PlayWinAnimation()
    {
        transform.localEulerAngles = m_finalRotation;
		m_animator.SetBool("win", true);
    }

	/// <summary>
	/// Share of the level's coins taken: 7 of 20 gives 35. A level with no coins counts as 100.
	/// </summary>
	private void CoinLogic()
	{
		float percCoins = 0;
		if (m_totalCoinsInThisLevel != 0) {
			percCoins = ((float)m_coinsInThisLevel / m_totalCoinsInThisLevel) * 100.0f;
		} else {
			percCoins = 100.0f;
		}
		SaveGameMgr.SaveCoinsPerc (m_level, percCoins);
	}

    /// <summary>
    /// Only stars not saved before reach m_starsGot, so each star is added to the saved totals
    /// once. A level saved with 1 star where two new ones are taken ends with 3.
    /// </summary>
    private void StarLogic()
    {
        int totStars = SaveGameMgr.GetTotalStars();
        int levelStars = SaveGameMgr.GetLevelStars(m_level);
        for(int i = 0; i < m_starsGot.Length; i++)
        {
            if (m_starsGot[i])
            {
                SaveGameMgr.SaveStar(m_level, i);
                totStars++;
                levelStars++;
            }
        }
        SaveGameMgr.SaveTotalStars(totStars);
        SaveGameMgr.SaveLevelStars(m_level, levelStars);
    }

	/// <summary>
	/// A negative saved score means none yet. Otherwise the shorter time wins, so 38 s replaces
	/// 42.5 s.
	/// </summary>
	private void SaveScoreIfBetter()
	{
		float previousScore = SaveGameMgr.GetTopScore (m_level);
		float elapsedTime = GetElapsedTime ();
		if(previousScore < 0 || elapsedTime < previousScore)
			SaveGameMgr.SaveTopScore (m_level, elapsedTime);
	}
		
    /// <summary>
    /// Effects and voice play for every star touched, but counting and the flag apply only to a
    /// star not already saved. m_id must be 0 to 2 to fit m_starsGot.
    /// </summary>
    public void GotStar(Star star)
    {
		FFPoolUtils.NewGO(this.transform, goStarParticlesPool, 0.4f);
        FFPoolUtils.NewGO(this.transform, starSFXPool, starSFX.GetComponent<AudioSource>().clip.length);
        SayWee();
        if (star && !star.m_alreadyGot)
        {
            GotStar();
            m_starsGot[star.m_id] = true;
        }
    }

    /// <summary>
    /// m_stars starts from the saved total in Awake, so listeners get the running total, not a
    /// per-level count.
    /// </summary>
    public void GotStar()
    {
        m_stars++;

        if (OnStarsChange != null)
        {
            OnStarsChange(m_stars);
        }
    }

	private float GetElapsedTime()
	{
		return Time.time - m_timeStartedLevel;
	}
		
    /// <summary>
    /// m_coins is the saved running total. At 100 it resets to 0 and grants a life, so 99 plus one
    /// coin shows 0 and adds a life. m_coinsInThisLevel keeps counting for CoinLogic.
    /// </summary>
    private void GotCoin()
    {
		m_coins++;
        m_coinsInThisLevel++;
        FFPoolUtils.NewGO(this.transform, coinSFXPool, coinSFX.GetComponent<AudioSource>().clip.length);

        if (m_coins == 100)
        {
            m_coins = 0;
            GotLife();
        }

        if(OnCoinsChange != null)
        {
            OnCoinsChange(m_coins);
        }
    }

    /// <summary>
    /// The raised count is not saved here; PlayerDie, LevelComplete and the Lives setter write
    /// m_lives to the save.
    /// </summary>
    public void GotLife()
    {
        m_lives++;
        if (OnLivesChange != null)
        {
            OnLivesChange(m_lives);
        }
        if (OnGetLife != null)
        {
            OnGetLife(m_lives);
        }
    }

    void Update()
    {
        if (!isGameStarted || isGameOver || isPlayerDead)
        {
            return;
        }

        if (m_currentBarrel != null)
        {
            ProcessInput();
        }
        else if (!isGameOver && (Time.time - m_timeLeftBarrel) > 3)
        {
            PlayerDie(0);
        }
    }

    public void EnableInput()
    {
        inputEnabled = true;
    }

    public void DisableInput()
    {
        inputEnabled = false;
    }

    void ProcessInput()
    {
        if (!inputEnabled)
            return;

        // A mouse press, the Fire1 button or a GvrController click release all count as a shot.
        bool shootButn = Input.GetMouseButtonDown(0) || Input.GetButtonDown("Fire1") || GvrController.ClickButtonUp;

		if(shootButn) 
		{
            Shoot();
		} 
    }

	/// <summary>
	/// CanShoot lets the barrel refuse. On success, the shot time and m_lastBarrel are recorded for
	/// the timeout, the restart and the re-entry check.
	/// </summary>
	void Shoot() {
		if(m_currentBarrel.CanShoot()) {
			m_timeLeftBarrel = Time.time;
			m_lastBarrel = m_currentBarrel;
			this.transform.parent = null;
			this.transform.localScale = m_initialLocalScale;
			m_rigidbody.isKinematic = false;
			// Velocity follows the barrel's up axis at m_launchSpeed (16 by default), and the
			// player turns to face the same way.
			m_rigidbody.velocity = m_currentBarrel.transform.up * m_launchSpeed;
			this.transform.LookAt(this.transform.position + m_currentBarrel.transform.up);
            if (m_currentBarrel.m_playVoice)
            {
                SayWee();
            }
            m_currentBarrel.Shoot();
            m_currentBarrel = null;
            if (animCoroutine != null)
            {
                StopCoroutine(animCoroutine);
            }
            animCoroutine = StartShootAnim();
            StartCoroutine(animCoroutine);
		}
	}

    void EnterBarrel(Barrel barrel)
    {
        m_animator.SetBool("fire", false);
        m_animator.SetBool("arrive", true);
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
        }
        animCoroutine = StartEnterBarrelAnim(barrel);
        StartCoroutine(animCoroutine);
    }

    void EnterWell(GameObject wellGO)
    {
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
        }
        animCoroutine = StartEnterWellAnim(wellGO);
        StartCoroutine(animCoroutine);
    }

    /// <summary>
    /// Lives drop by one and never go below zero, with the same event and save as the Lives setter
    /// plus OnLoseLife. delay reaches only the fail-screen fade; a checkpoint restart ignores it.
    /// </summary>
    void PlayerDie(float delay)
    {
        isPlayerDead = true;
        
        m_lives--;
        if (m_lives < 0)
            m_lives = 0;
		if (OnLivesChange != null)
		{
            OnLivesChange(m_lives);
		}
        if (OnLoseLife != null)
        {
            OnLoseLife(m_lives);
        }
        SaveGameMgr.SaveTotalLives(m_lives);
        DieAndWait(delay);
    }

    void DieAndWait(float delay)
    {
        Deactivate();
        if (m_destroyParticles)
		{
			FFPoolUtils.NewGO(this.transform, goDieParticlesPool, 0.4f);
        }
        if (m_lives <= 0)
        {
            GameOver(delay);
        }
        else
        {
            RestartLevelFromCheckpoint();
        }
    }

    /// <summary>
    /// Timeline: 0.5 s wait, then a 0.25 s fade out. While the screen is covered, the barrel is
    /// restored and the blocks are reset. After a 0.25 s wait and a 0.5 s fade in, StartGame clears
    /// the death flag and reloads the lives PlayerDie just saved. The optional callback runs and
    /// physics returns.
    /// </summary>
    public void RestartLevelFromCheckpoint(Action OnRestartLevelAction = null)
    {
        ScreenManager screenManager = Camera.main.GetComponent<ScreenManager>();
        StartCoroutine(RALNEZO.TimeHelp.DelayAction(() =>
        {
            screenManager.FadeOutBetweenImage(0.25f, () =>
            {
                RestoreLastBarrel();
                // We need to reset the blockmover because all the pushable blocks moved
                if (m_checkPointBarrel)
                {
                    m_checkPointBarrel.ResetBlockMover();
                }
                else if (!m_currentBarrel && m_lastBarrel)
                {
                    m_lastBarrel.ResetBlockMover();
                }
                StartCoroutine(RALNEZO.TimeHelp.DelayAction(() =>
                {
                    screenManager.FadeInBetweenImage(0.5f, () =>
                    {
                        StartGame();
                        if (OnRestartLevelAction != null) { OnRestartLevelAction(); }
                        Activate();
                    });
                }, 0.25f));
            });
        }, 0.5f));
    }

    public void SetPlayerInBarrel()
    {
        this.transform.parent = m_currentBarrel.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        this.transform.LookAt(this.transform.position + m_currentBarrel.transform.up);
    }

    public void DeactivatePhysics()
    {
        m_rigidbody.isKinematic = true;
    }

    public void HideAndDeactivate()
    {
        DeactivatePhysics();
        m_pawn.SetActive(false);
    }

    public void Deactivate()
    {
        HideAndDeactivate();
    }

    /// <summary>
    /// Turns the collider and physics back on and shows the ring particles; the pawn is left as it
    /// is.
    /// </summary>
    public void Activate()
    {
        gameObject.GetComponent<Collider>().enabled = true;
        m_rigidbody.isKinematic = false;
        m_ringParticles.SetActive(true);
    }

    /// <summary>
    /// The checkpoint barrel has priority, and arrows on a different current barrel are hidden.
    /// Without a checkpoint, the last barrel is re-entered only when no barrel holds the player;
    /// otherwise the player stays where it is.
    /// </summary>
    void RestoreLastBarrel()
    {
        if(m_checkPointBarrel)
        {
            if (m_currentBarrel && m_currentBarrel != m_checkPointBarrel)
            {
                m_currentBarrel.HideArrows();
            }
            m_checkPointBarrel.EnterBarrel(this, false, false);
        }
        else if (!m_currentBarrel && m_lastBarrel)
        {
            m_lastBarrel.EnterBarrel(this, false, false);
        }
    }

    public void CheckPoint(Barrel b)
    {
        m_checkPointBarrel = b;
    }

    void OnTriggerEnter(Collider other)
    {
        if (isGameOver || isPlayerDead)
        {
            return;
        }

        // The barrel just left is excluded, since the player overlaps it when launched from its
        // center.
        if (!m_currentBarrel && m_lastBarrel.gameObject != other.gameObject && other.gameObject.tag.CompareTo("Barrel") == 0)
        {
            EnterBarrel(other.GetComponent<Barrel>());
            return;
        }

        if (other.gameObject.tag.CompareTo("Well") == 0)
        {
            // The level ends when you fall down into a well
            EnterWell(other.gameObject);
            return;
        }
		else if (other.gameObject.tag.CompareTo("Coin") == 0)
		{
			FFPoolUtils.NewGO(this.transform, goCoinsParticlesPool, 0.25f);
			GotCoin();
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.tag.CompareTo("Kill") == 0 && m_currentBarrel && !m_currentBarrel.IsEntering && !m_currentBarrel.IsShooting && m_currentBarrel.acceptCollisions)
        {
            Die();
            return;
        }
        else if (other.gameObject.tag.CompareTo("Kill") == 0 && !m_currentBarrel)
        {
            Die();
            return;
        }
		else if (other.gameObject.tag.CompareTo("Star") == 0)
		{
            other.gameObject.SetActive(false);
			Star star = other.gameObject.GetComponent<Star>();
			GotStar(star);
        }
        else if (other.gameObject.tag.CompareTo("K2") == 0)
        {
            other.gameObject.SetActive(false);
            PlayerDie(2);
        }
    }

    public void Die()
    {
        FFPoolUtils.NewGO(this.transform, dieSFXPool, 2);
		PlayerDie(2);
    }

    /// <summary>
    /// Freezes the player, records the death in the save, and hands the fail screen this controller
    /// before passing delay to its fade.
    /// </summary>
    void GameOver(float delay)
    {
        isGameOver = true;
        Deactivate();

        if (OnGameOver != null)
        {
            OnGameOver();
        }
        SaveGameMgr.SetPlayerDead();
        ScreenManager screenManager = Camera.main.GetComponent<ScreenManager>();
        var failImageComponent = screenManager.failImage.GetComponent<FailScreen>();
		failImageComponent.PlayerController = this;
        screenManager.FadeOutFailImage(delay, null);
    }
}
