using UnityEngine;

/// <summary>
/// Bobs its object round its start position by m_amplitude times a sine of time.
/// </summary>
public class SinMovement : MonoBehaviour
{
    public Vector3 m_amplitude = new Vector3(0f, 0.5f, 0f);
    public float m_speed = 2f;

    private Vector3 m_startPos;
    private float m_startTime;
    private bool m_moving = true;

    void Awake()
    {
        m_startPos = transform.position;
        m_startTime = Time.time;
    }

    void Update()
    {
        if (!m_moving)
        {
            return;
        }
        // The sine starts at zero, so a reset never makes the object jump.
        transform.position = m_startPos + m_amplitude * Mathf.Sin((Time.time - m_startTime) * m_speed);
    }

    public void Disable()
    {
        m_moving = false;
    }

    /// <summary>
    /// The current position becomes the new start; move says whether it bobs again.
    /// </summary>
    public void Reset(bool move)
    {
        m_startPos = transform.position;
        m_startTime = Time.time;
        m_moving = move;
    }
}
