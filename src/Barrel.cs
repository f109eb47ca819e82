using UnityEngine;
using System.Collections;

/// <summary>
/// The cannon the player sits in: it takes the player in, shoots it along its up, and moves the block mover
/// or pushable block that it stands on.
/// </summary>
public class Barrel : MonoBehaviour
{
    public bool m_checkPoint;
    public bool m_playVoice;
    public bool acceptCollisions = true;
    public float m_animationTime = 0.25f;
    public GameObject m_arrows;
    public Collider[] m_adjacentColliders = new Collider[0];
    // Boss levels only: the bullet, tagged PK, that each shot fires along the barrel.
    public GameObject m_bullet;
    public float m_bulletLifeTime = 3f;
    public PlayerController m_currentPlayer;

    public bool IsEntering { get; private set; }
    public bool IsShooting { get; private set; }

    private BlockMover m_blockMover;
    private AngleChanger m_angleChanger;
    private PushableBlock m_pushableBlock;
    private GameObjectPool m_bulletPool;

    void Awake()
    {
        m_blockMover = GetComponentInParent<BlockMover>();
        m_angleChanger = GetComponent<AngleChanger>();
        m_pushableBlock = GetComponentInParent<PushableBlock>();
        if (m_bullet)
        {
            m_bulletPool = FFPoolUtils.NewParticlesPool(2, m_bullet);
        }
    }

    public bool CanShoot()
    {
        return !IsEntering && !IsShooting && !(m_angleChanger && m_angleChanger.IsRotating);
    }

    /// <summary>
    /// With effects the player flies in and the barrel plays its entering animation; without them (a restore
    /// at the checkpoint) the player is seated at once.
    /// </summary>
    public void EnterBarrel(PlayerController player, bool playEffects, bool animate)
    {
        // A restore can seat the player here straight from another barrel, which is then empty.
        if (player.m_currentBarrel && player.m_currentBarrel != this)
        {
            player.m_currentBarrel.m_currentPlayer = null;
        }
        m_currentPlayer = player;
        player.m_currentBarrel = this;
        if (m_checkPoint)
        {
            player.CheckPoint(this);
        }
        if (m_arrows)
        {
            m_arrows.SetActive(true);
        }
        if (m_blockMover)
        {
            // A restore leaves the mover stopped until the game starts again and resumes it.
            if (playEffects)
            {
                m_blockMover.Move();
            }
            else
            {
                m_blockMover.m_activated = true;
            }
        }
        if (playEffects)
        {
            player.LaunchInCanonParticles(transform.up);
            player.LaunchInSFX();
        }
        if (animate)
        {
            StartCoroutine(EnteringAnim());
        }
        else
        {
            player.SetPlayerInBarrel();
        }
    }

    public void Shoot()
    {
        m_currentPlayer.LaunchOutCanonParticles(transform.up);
        m_currentPlayer.LaunchOutSFX();
        m_currentPlayer = null;
        HideArrows();
        if (m_blockMover)
        {
            m_blockMover.Stopped();
        }
        if (m_pushableBlock)
        {
            // The block recoils: PushBlock moves it against the shot.
            m_pushableBlock.PushBlock(transform.up);
        }
        if (m_bulletPool != null)
        {
            GameObject bulletGO = FFPoolUtils.NewGO(transform, m_bulletPool);
            Bullet bullet = bulletGO.GetComponent<Bullet>();
            bullet.m_direction = transform.up;
            bullet.StartWaitingToStoreCoroutine(m_bulletPool, m_bulletLifeTime);
        }
        StartCoroutine(ShootingAnim());
    }

    public Collider[] GetAdjacentColliders()
    {
        return m_adjacentColliders;
    }

    public void HideArrows()
    {
        if (m_arrows)
        {
            m_arrows.SetActive(false);
        }
    }

    public void ResetBlockMover()
    {
        if (m_blockMover)
        {
            m_blockMover.Reset();
        }
    }

    IEnumerator EnteringAnim()
    {
        IsEntering = true;
        yield return new WaitForSeconds(m_animationTime);
        IsEntering = false;
    }

    IEnumerator ShootingAnim()
    {
        IsShooting = true;
        yield return new WaitForSeconds(m_animationTime);
        IsShooting = false;
    }
}
