/*
 * Pooled projectile that adds m_acceleration to m_direction each frame without renormalizing it,
 * so acceleration also changes travel speed. StartWaitingToStoreCoroutine returns it to its pool
 * after a delay, and StopCoroutine cancels that.
 */
using UnityEngine;


public class Bullet : MonoBehaviour {

    public Vector3 m_direction;
    public float m_speed;

    public GameObjectPool BulletPool { get; set; }

    public Transform m_transform;
    public Vector3 m_acceleration;

    private Coroutine storeCoroutine;

    public void StartWaitingToStoreCoroutine(GameObjectPool bulletPool, float waitingTime) {
        BulletPool = bulletPool;
        storeCoroutine = StartCoroutine(FFPoolUtils.StoreAfterTime(waitingTime, gameObject, BulletPool));
    }

    public void StopCoroutine() {
        StopCoroutine(storeCoroutine);
    }

    void Update () {
        m_direction += m_acceleration * Time.deltaTime;
        m_transform.position += m_direction * m_speed * Time.deltaTime;
	}
}
