using UnityEngine;
using System.Collections;

/// <summary>
/// helper functions for initiliazing pools: 
///     1 initiliazed with SFX returning a Pool with Reset and Store 
///         as ResetSFX and DeactivateGO resp. 
///     2 initiliazed for ParticlesGO 
///     both functions return a new pool object
///     ResetParticles set transform rotation as quaternion.identity
///     and sets the GO active
///     DeactivateGO only deactivate the GO
/// </summary>
public static class FFPoolUtils 
{
    /// <summary>
    /// Reused SFX objects are reactivated and replayed, and stored ones are only deactivated.
    /// </summary>
    public static GameObjectPool NewSFXPool(int initCount, GameObject sfxGO)
    {
        GameObjectPool newPool = new GameObjectPool(initCount, sfxGO);
        newPool.OnResetAction = ResetSFX;
        newPool.OnStoreAction = DeactivateGO;
        return newPool;
    }

    public static GameObjectPool NewParticlesPool(int initCount, GameObject particlesGO)
    {
        GameObjectPool newPool = new GameObjectPool(initCount, particlesGO);
        newPool.OnResetAction = ResetParticles;
        newPool.OnStoreAction = DeactivateGO;
        return newPool;
    }

    public static void ResetParticles(GameObject particlesGO)
    {
        // Pooled objects keep their last rotation, so it is cleared on every reuse.
        particlesGO.transform.rotation = Quaternion.identity;
        particlesGO.SetActive(true);        
    }

    public static void DeactivateGO(GameObject go)
    {
        go.SetActive(false);
    }

    public static void ResetSFX(GameObject sfxGO)
    {
        // Activation must come first, because AudioSource.Play on an inactive GameObject does not
        // play.
        sfxGO.SetActive(true);
        sfxGO.GetComponent<AudioSource>().Play();
    }

    public static GameObject NewGO(Transform launcher, GameObjectPool pool, float timeToDissapear)
    {
        // Reset actions run inside New, before the object is moved to the launcher.
        GameObject newEffect = pool.New();
        newEffect.transform.position = launcher.position;
        // The return timer runs on the launcher's first MonoBehaviour, so the launcher needs one.
        // If that component is disabled or destroyed first, the object is never stored.
        MonoBehaviour mb = launcher.GetComponent<MonoBehaviour>();   
        mb.StartCoroutine(StoreAfterTime(timeToDissapear, newEffect, pool));
        return newEffect;
    }

    public static GameObject NewGO(Transform launcher, GameObjectPool pool)
    {
        // There is no timer here, so the caller must call Store itself.
        GameObject newEffect = pool.New();
        newEffect.transform.position = launcher.position;
        return newEffect;
    }

    public static IEnumerator StoreAfterTime(float time, GameObject go, GameObjectPool pool)
    {
        yield return new WaitForSeconds(time);
        pool.Store(go);
    }
}
