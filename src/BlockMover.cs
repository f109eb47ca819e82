/*
 * Moves an object along m_moveDirection until it is m_limitDistance from its start point, then
 * reverses if looping or, once deactivated, drifts back toward the start. Move, Stop and Stopped
 * toggle m_activated and m_stop, player game events pause or resume it through m_stop, and a lost
 * life puts a returning loop back on its outbound leg.
 */
using UnityEngine;

//For blockPuzzle
public class BlockMover : MonoBehaviour
{
	public bool m_returnToStart = true;
	public bool m_deActivateAtStop = true;
	public Vector3 m_moveDirection;
	public float m_limitDistance;
	public float m_speed = 5f;
	public float m_returnSpeed = 1f;
	public bool m_activated;
	public bool m_loop;
	public float m_acceleration;

	private Vector3 m_startPos;
	private Vector3 m_originalPos;
	private float m_currentSpeed;
	private bool m_stop;
	private bool m_goingBack;
	private Barrel m_barrel;

	public void Stopped()
	{
		if (m_deActivateAtStop)
			m_activated = false;
	}

	/// <summary>
	/// Unlike Stopped, this also sets m_stop, which halts Update entirely, including the return
	/// drift.
	/// </summary>
	public void Stop()
	{
		m_stop = true;
		m_activated = false;
	}

	public void Move()
	{
		m_stop = false;
		m_activated = true;
	}

	public void Reset()
	{
		transform.position = m_startPos;

		if (m_returnToStart)
		{
		}
	}

	private void SpeedLogic(){
		// Speed grows by m_acceleration per second and is capped at m_speed; with acceleration 2
		// and speed 5 the cap is reached after 2.5 s.
		m_currentSpeed = Mathf.Min(m_speed,m_currentSpeed + m_acceleration * Time.deltaTime);
	}

	#region MONOBEHAVIOUR
	void Awake()
	{
		m_originalPos = transform.position;
		m_startPos = transform.position;
		m_goingBack = false;
		m_barrel = GetComponentInChildren<Barrel>();
		// Every mover resumes; m_activated, m_loop and m_returnToStart decide what it does next.
		PlayerController.OnGameStart += () => { m_stop = false; };
		PlayerController.OnGameOver += () => { m_stop = true; };
		PlayerController.OnLoseLife += ( obj ) => {
			m_stop = true;
			if( m_goingBack ) {
				m_goingBack = false;
				m_startPos = m_originalPos;
				m_moveDirection = -m_moveDirection;
			}
		};
	}

	void Update()
	{
		if (m_stop)
			return;

		if (m_activated)
		{
			if ((m_startPos - transform.position).magnitude < m_limitDistance){
				if( m_acceleration > 0 ) {
					SpeedLogic();
					transform.position += m_moveDirection * m_currentSpeed * Time.deltaTime;
				} else {
					transform.position += m_moveDirection * m_speed * Time.deltaTime;
				}
			}
			else if (m_loop){
				// Reversal waits while a child Barrel holds a player; the new leg starts from the
				// current position with the direction flipped.
				if( !m_barrel || !m_barrel.m_currentPlayer ) {
					m_goingBack = !m_goingBack;
					m_startPos = transform.position;
					m_moveDirection = -m_moveDirection;
				}
			}
				
		}
		else if (m_returnToStart)
		{
			Vector3 diff = m_startPos - transform.position;
			if (diff.magnitude > 0.5f)
			{
				transform.position += diff.normalized * m_returnSpeed * Time.deltaTime;
			}
		}
	}
	#endregion
}
