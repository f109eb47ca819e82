/*
 * Highlights a selected object. It scales the object up, then pulses a _Scale value between 0 and
 * 1 on its BrightOutline materials until it is deselected, then eases both back. Only one
 * coroutine runs at a time: each start or stop cancels the running one. The current scale and
 * _Scale are tracked, so a stop begins from wherever the effect was interrupted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectionEffect : MonoBehaviour {

	public float selectionEffectTime = 0.5f;
    public float scaleEffectTime = 0.3f;
    public float stopEffectTime = 0.2f;
    /// <summary>
    /// This single handle is what lets StopEffect cancel the pulse loop, which never ends on its
    /// own.
    /// </summary>
    IEnumerator selectionCoroutine;
    Vector3 originalLocalScale;

    /// <summary>
    /// These values are updated every frame, so StartDeselectionEffect can ease back from the live
    /// values, not from the endpoints.
    /// </summary>
    Vector3 currentScale;
    float currentFresnelScale;

	// Use this for initialization
	void Awake () {
        originalLocalScale = transform.localScale;
        currentScale = originalLocalScale;
	}
	
    public void StartEffect()
    {
        if (selectionCoroutine != null)
            StopCoroutine(selectionCoroutine);

        selectionCoroutine = StartSelectionEffect();
        StartCoroutine(selectionCoroutine);
	}

    public void StopEffect()
    {
        if (selectionCoroutine != null)
            StopCoroutine(selectionCoroutine);

        selectionCoroutine = StartDeselectionEffect();
        StartCoroutine(selectionCoroutine);
	}

    IEnumerator StartSelectionEffect()
    {
        List<Material> materialList = GetMaterialList();

        // perc advances by speed * Time.deltaTime each frame. Once perc passes 1 it is clamped to
        // 1, that frame applies the end scale, and then the loop exits.
        float speed = RALNEZO.MotionEqHelp.Speed(1, scaleEffectTime);
        Vector3 initScale = originalLocalScale;
        // The selected size is 1.5 times the size recorded in Awake, not the current size.
        Vector3 endScale = originalLocalScale * 1.5f;
        float perc = 0;
        
        while (perc <= 1)
        {
            perc += speed * Time.deltaTime;
            float clampedPerc = Mathf.Clamp01(perc);
            transform.localScale = Vector3.Lerp(initScale, endScale, clampedPerc);
            currentScale = transform.localScale;
            yield return null;
        }

        float initFresnelScale = 0;
        float endFresnelScale = 1;

        // This loop runs forever, pulsing _Scale from 0 to 1 and back, until StopEffect or
        // StartEffect stops the coroutine.
        while (true)
        {
            speed = RALNEZO.MotionEqHelp.Speed(1, selectionEffectTime);
            perc = 0;
            while (perc <= 1)
            {
                perc += speed * Time.deltaTime;
                float clampedPerc = Mathf.Clamp01(perc);

                //Sets the scale of our shader between 0 and 1
                currentFresnelScale = Mathf.Lerp(initFresnelScale, endFresnelScale, clampedPerc);
                foreach (Material m in materialList)
                {
                    m.SetFloat("_Scale", currentFresnelScale);
                }
                yield return null;
            }

            //Invert values
			RALNEZO.Utils.Swap(ref initFresnelScale, ref endFresnelScale);
        }
    }

    IEnumerator StartDeselectionEffect()
    {
        List<Material> materialList = GetMaterialList();

        float speed = RALNEZO.MotionEqHelp.Speed(1, stopEffectTime);
        // The deselection starts from the interrupted scale and _Scale and eases to the original
        // scale and 0 over stopEffectTime.
        Vector3 initScale = currentScale;
        Vector3 endScale = originalLocalScale;

        float initFresnelScale = currentFresnelScale;
        float endFresnelScale = 0;

        float perc = 0;

        while (perc <= 1)
        {
            perc += speed * Time.deltaTime;
            float clampedPerc = Mathf.Clamp01(perc);
            transform.localScale = Vector3.Lerp(initScale, endScale, clampedPerc);
            currentScale = transform.localScale;

            //Sets the scale of our shader between 0 and 1
            currentFresnelScale = Mathf.Lerp(initFresnelScale, endFresnelScale, clampedPerc);
            foreach (Material m in materialList)
            {
                m.SetFloat("_Scale", currentFresnelScale);
            }
            yield return null;
        }

    }

    /// <summary>
    /// Collects only materials whose name contains "BrightOutline", from this object and its
    /// children. Renderer.materials gives per-renderer instances, so _Scale changes affect only
    /// these renderers.
    /// </summary>
    List<Material> GetMaterialList ()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        List<Material> materials = new List<Material>();
        foreach(Renderer r in renderers)
        {
            foreach(Material m in r.materials)
            {
                if( m.name.Contains("BrightOutline"))
                {
                    materials.Add(m);
                }
            }
        }

        return materials;
    }

    

}
