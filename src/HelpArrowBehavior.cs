/*
 * Turns this object toward the player every frame and fades two arrow sprites in and out without
 * end. If no target is assigned, Start looks up an object named "Player" and then starts the fade.
 */
using UnityEngine;
using System.Collections;

using RALNEZO;

public class HelpArrowBehavior : MonoBehaviour 
{
    public SpriteRenderer arrowRenderer, arrow2Renderer;
    public Transform mainCharacter;
    public float flickingTime;

    Transform m_myTrans;
    float m_currentPerc, m_speed;

    IEnumerator flickCoroutine;

    // Use this for initialization
    void Start () 
    {
        m_speed = MotionEqHelp.Speed(1f, flickingTime);

        if(mainCharacter == null)
        {
            GameObject mainCharGO = GameObject.Find("Player");
            if(mainCharGO)
            {
                mainCharacter = mainCharGO.transform;
            }
        }
        m_myTrans = transform;

        LaunchFlickering();
    }

    public void LaunchFlickering()
    {
        // Stopping the stored enumerator first keeps two fades from writing the colors at once. A
        // restart carries on from the current m_currentPerc, because the field is not cleared.
        if(flickCoroutine != null) 
        {
            StopCoroutine(flickCoroutine);
        }
        flickCoroutine = FlickAlpha();
        StartCoroutine(flickCoroutine);
    }

    // Update is called once per frame
    void Update () 
    {
        if(!mainCharacter)
        {
            return;
        }
        // If no player was found, Update returns early and the arrow keeps its last rotation.
        Vector3 heading = mainCharacter.position - m_myTrans.position;
        m_myTrans.rotation = Quaternion.LookRotation(heading);
    }

    IEnumerator FlickAlpha()
    {        
        float initAlpha = 0f, endAlpha = 1f;
        while(true)
        {            
            do
            {
                m_currentPerc += m_speed * Time.deltaTime;
                // Clamp01 stops the last step of a pass from going past the end alpha when
                // m_currentPerc passes 1. Both renderers get the first arrow's color with only its
                // alpha changed.
                float currentAlpha = Mathf.Lerp(initAlpha, endAlpha, Mathf.Clamp01(m_currentPerc));
                Color arrowColor = arrowRenderer.color;
                arrowColor.a = currentAlpha;
                arrowRenderer.color = arrowColor;
                arrow2Renderer.color = arrowColor;                
                yield return null;
            }while(m_currentPerc < 1f);

            // After a pass from 0 to 1 the ends swap, so the next pass fades from 1 to 0, and the
            // cycle repeats.
            Utils.Swap(ref initAlpha, ref endAlpha);            
            m_currentPerc = 0f;
        }       
    }
}
