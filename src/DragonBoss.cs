/*
 * Runs a boss fight: the dragon flies to a spot, pauses, fires a pooled fireball at the player
 * with an aim marker, then picks another spot from the set matching its remaining lives. Being
 * struck by a PK-tagged object costs a life, sends it to m_centralTarget, switches the spot set
 * and makes it faster and less patient. At zero lives a death sequence carries a star to its final
 * spot. Movement waits for the init scene's game-can-start event.
 */
using UnityEngine;
using System.Collections;
using System;

public class DragonBoss : MonoBehaviour {

    public float m_speed = 15f;
    public int m_lives = 4;
    public float m_waitingTime = 4f;
    public float m_randomWaitingRange = 4f;
    public float m_waitingDecrease = 0.5f;
    public float m_starSpeed = 5f;

    private bool isGameStarted;

    public Transform[] m_spots2;
    public Transform[] m_spots;
    public Transform[] m_spots3;

    /// <summary>
    /// Spot set currently chosen from; ChooseSpots swaps it as lives fall.
    /// </summary>
    private Transform[] m_currentSpots;


    /// <summary>
    /// True while ChooseSpotLogic runs for the current spot, so Update does not restart it every
    /// frame.
    /// </summary>
    private bool m_chosen;

    public Transform m_target;
    public Transform m_transform;
    public Transform m_player;
    public GameObject m_bullet;
    public Transform m_bulletStartPoint;

    public AudioSource dragonVO;
    public AudioClip[] audioClip;

    public Animation m_animation;

    public GameObject m_aimParticles;

    public Transform m_centralTarget;

    public GameObject[] m_objects;

    public GameObject[] m_showAfterDeath;

    public GameObject m_destroyParticles;
    
    public GameObject m_deathParticles;

    public GameObject m_starPrefab;

    public Transform m_starFinalDest;

    private System.Collections.IEnumerator chooseSpotCoroutine;
    private GameObject bulletGO;
    private GameObject aimGO;

    /// <summary>
    /// Cleared on level complete or game over and set on game start; checked before the fire
    /// animation and again before Shoot.
    /// </summary>
    private bool canShoot;


    public void StartGame() {
        isGameStarted = true;
    }

    private void Awake() {
        InitSceneController.OnGameCanStart += StartGame;
        // On a lost life, any live fireball and aim marker go back to their pools.
        PlayerController.OnLoseLife += ( obj ) => {
            if( bulletGO ) {
                fireballParticlePool.Store( bulletGO );
            }
            if( aimGO != null ) {
                aimPool.Store( aimGO );
            }
        };
        PlayerController.OnLevelComplete += () => canShoot = false;
        PlayerController.OnGameOver += () => canShoot = false;
        PlayerController.OnGameStart += () => canShoot = true;

        // Two fireballs are pooled; the hooks activate, sound and detach one on reuse and hide it
        // on return.
        fireballParticlePool = new GameObjectPool( 2, m_bullet, null, null, null );

        fireballParticlePool.OnResetAction += ResetFireBall;
        fireballParticlePool.OnStoreAction += DeactivateFireBall;

        aimPool = FFPoolUtils.NewParticlesPool( 1, m_aimParticles );
    }


    // Use this for initialization
    void Start () {
        // ChooseSpots handles only 3, 2 and 1 lives, so with the default of 4 the m_spots set is
        // assigned directly.
        if( m_lives==3 ) {
            ChooseSpots();
        }
        else {
            m_currentSpots = m_spots;
        }

        isGameStarted = false;
    }

    IEnumerator ChooseSpotLogic() {
        m_chosen = true;
        m_transform.LookAt( m_player.position );
        yield return new WaitForSeconds( 0.5f );
        Vector3 dir = (m_target.position - m_transform.position);
 		// Fires only if it really reached the spot (within 1 unit), is alive and shooting is
 		// allowed.
 		if( dir.magnitude < 1f && m_lives > 0 && canShoot){
            m_animation.CrossFadeQueued("Fire", 0.3F, QueueMode.PlayNow);
            yield return new WaitForSeconds(1f);
            if( canShoot ) {
                Shoot();
            }
        }
        // Pause length, e.g. 4 + 0.5 × 4 = 6 s with the defaults; Fly is replayed whenever the
        // animation has stopped.
        float waitTime = m_waitingTime + UnityEngine.Random.value * m_randomWaitingRange;
        float currentTime = 0;
        while( currentTime < waitTime ) {
            if(!m_animation.isPlaying) {
                m_animation.CrossFadeQueued("Fly", 0.3F, QueueMode.PlayNow);
            }
            currentTime += Time.deltaTime;
            yield return null;
        }
        if( m_lives > 0 ) {
            if(!m_animation.isPlaying) {
                m_animation.CrossFadeQueued("Fly", 0.3F, QueueMode.PlayNow);
            }
            m_chosen = false;
            dir = (m_target.position - m_transform.position);
            // A new random spot is picked only if it is still at this one; if GotHit changed the
            // target meanwhile, that target stands and Update flies there.
            if( dir.magnitude < 1f ) {
                m_target = m_currentSpots[ UnityEngine.Random.Range( 0, m_currentSpots.Length ) ];
            }
        }
    }


    private void ResetFireBall( GameObject bulletGO ) {
        bulletGO.SetActive( true );
        bulletGO.GetComponent<AudioSource>().Play();
        // Zeroing the local position before detaching puts the fireball at its current parent's
        // origin, and detaching keeps that world position.
        bulletGO.transform.localPosition = Vector3.zero;
        bulletGO.transform.parent = null;
    }

    private void DeactivateFireBall( GameObject bulletGO ) {
        bulletGO.SetActive( false );
    }

    private GameObjectPool fireballParticlePool;
    private GameObjectPool aimPool;
    void Shoot() {
        if( aimGO != null ) {
            aimPool.Store( aimGO );
        }
        
        dragonVO.clip = audioClip[0];
        dragonVO.Play();

        // The fireball returns itself to the pool after 12 s unless OnTriggerEnter cancels that
        // timer first.
        bulletGO = FFPoolUtils.NewGO( m_bulletStartPoint, fireballParticlePool );

        Bullet bullet = bulletGO.GetComponent< Bullet >();
        bullet.StartWaitingToStoreCoroutine(fireballParticlePool, 12f);

        Vector3 diff = (m_player.position - m_bulletStartPoint.position);
        bullet.m_direction = diff.normalized;

        aimGO = FFPoolUtils.NewGO( m_player.transform, aimPool );
    }

    public void GotHit() {
        m_animation.CrossFadeQueued("GetHitInTheAir", 0.3F, QueueMode.PlayNow);
        m_animation.CrossFadeQueued("Fly", 0.3F, QueueMode.CompleteOthers);

        dragonVO.clip = audioClip[1];
        dragonVO.Play();
        m_lives--;
        if (bulletGO != null){
            fireballParticlePool.Store(bulletGO);
        }
        if (aimGO != null){
            aimPool.Store(aimGO);
        }
        // Lives drop before ChooseSpots, so 4→3 switches to m_spots2, 3→2 to m_spots3 and 2→1 to
        // m_spots.
        ChooseSpots();
        m_target = m_centralTarget;
        if( m_lives == 0 ) {
            Died();
        }
        // Each hit adds 2.5 speed and cuts the base pause: from the defaults, 15 → 17.5 and 4 →
        // 3.5 s after the first hit.
        m_speed += 2.5f;
        m_waitingTime -= m_waitingDecrease;
    }

    void ChooseSpots() {
        if( m_lives == 3 ) {
            m_currentSpots = m_spots2;
        }
        else if( m_lives == 2 ) {
            m_currentSpots = m_spots3;
        }
        else if( m_lives == 1 ) {
            m_currentSpots = m_spots;
        }
    }

    void Died() {
        m_animation.CrossFadeQueued( "DieOnGround", 0.3F, QueueMode.PlayNow );
        // Stopping the spot routine keeps it from firing or retargeting during the death sequence.
        if( chooseSpotCoroutine != null ) {
            StopCoroutine( chooseSpotCoroutine );
        }
        StartCoroutine( TakeStarToSpot() );
    }

    // Update is called once per frame
    void Update() {
        if( !isGameStarted ) {
            return;
        }
        if( m_lives > 0 ) {
            Vector3 diff = (m_target.position - m_transform.position);
            // Flies straight at m_speed until within 0.5 units, then starts the pause-and-shoot
            // routine once, replacing any earlier one.
            if( diff.magnitude > 0.5f ) {
                transform.LookAt( m_target.position );
                m_transform.position += diff.normalized * m_speed * Time.deltaTime;
            }
            else {
                if( !m_chosen ) {
                    if( chooseSpotCoroutine != null ) {
                        StopCoroutine( chooseSpotCoroutine );
                    }
                    chooseSpotCoroutine = ChooseSpotLogic();
                    StartCoroutine( chooseSpotCoroutine );
                }
            }
        }
    }

    IEnumerator TakeStarToSpot() {
        yield return new WaitForSeconds(1f);
        foreach(GameObject go in m_objects) {
            go.SetActive(false);
        }
        GameObject got = Instantiate(m_deathParticles, m_transform.position, Quaternion.identity);
        Destroy(got, 4f);
        yield return new WaitForSeconds(1f);
        foreach( GameObject go in m_showAfterDeath ) {
            go.SetActive( true );
        }
        got = Instantiate( m_starPrefab, m_transform.position, Quaternion.identity );
        Transform star = got.transform;
        SinMovement sinMover = got.GetComponent<SinMovement>();
        sinMover.Disable();

        yield return new WaitForSeconds( 2f );
        float perc = 0f;
        Vector3 initPos = star.position;
        Vector3 endPos = m_starFinalDest.position;
        while( perc < 1f ) {
            // Progress rises by m_starSpeed per second, so at 5 the star reaches its destination
            // in about 0.2 s.
            perc += m_starSpeed * Time.deltaTime;
            got.transform.position = Vector3.Lerp( initPos, endPos, Mathf.Clamp01(perc));
            Debug.Log( perc );
            yield return null;
        }
        sinMover.m_amplitude.y = 1f;
        sinMover.Reset(true);

        // Deactivating the dragon comes last because it also ends this coroutine.
        gameObject.SetActive( false );
    }

    void OnTriggerEnter(Collider other) {
        // A PK-tagged Bullet goes back to the pool recorded on it, with its timed return
        // cancelled, before the hit is counted.
        if (other.gameObject.tag.CompareTo("PK") == 0){            
            GameObject got = Instantiate(m_destroyParticles, m_transform.position, Quaternion.identity);
            Destroy (got, 4f);
            Bullet bullet = other.gameObject.GetComponent<Bullet>();
            bullet.StopCoroutine();
            bullet.BulletPool.Store(other.gameObject);
            GotHit();
        }
    }
}
