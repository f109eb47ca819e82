using UnityEngine;

/// <summary>
/// On the main camera: the celebration shown when a level is complete.
/// </summary>
public class CamaraParticles : MonoBehaviour
{
    public GameObject m_celebrationParticles;
}
