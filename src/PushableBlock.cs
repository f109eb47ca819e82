/*
 * A block that slides one grid cell per push, tracking its row and cell in BlockGrid. Update lerps
 * from the push position to the target using seconds since the push, so a slide takes one second
 * and then holds. At Start the two positions match, so the block stays put.
 */
using UnityEngine;

public class PushableBlock : MonoBehaviour
{
    public Vector3 m_target;
    private Vector3 m_startPos;
    private float m_timeShot;
    public BlockGrid m_grid;

    public int m_row;
    public int m_cell;

    // Use this for initialization
    void Start()
    {
        m_target = transform.position;
        m_startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.Lerp(m_startPos, m_target, Time.time - m_timeShot);
    }

    /// <summary>
    /// Only the four exact axis vectors move the block, and each moves it against dir: forward
    /// calls MoveDown, which goes toward -z.
    /// </summary>
    public void PushBlock(Vector3 dir)
    {
        if (dir == Vector3.forward)
        {
            MoveDown();
        }
        else if (dir == Vector3.right)
        {
            MoveLeft();
        }
        else if (dir == -Vector3.right)
        {
            MoveRight();
        }
        else if (dir == -Vector3.forward)
        {
            MoveUp();
        }
    }

    public void MoveUp()
    {
        // CanMoveTo gates each move. cell counts down toward +z and row counts up toward +x, in
        // steps of m_cellSize.
        if (m_grid.CanMoveTo(m_row, m_cell - 1))
        {
            m_cell--;
            m_startPos = transform.position;
            m_timeShot = Time.time;
            m_target = transform.position + Vector3.forward * m_grid.m_cellSize;
        }
    }

    public void MoveDown()
    {
        if (m_grid.CanMoveTo(m_row, m_cell + 1))
        {
            m_cell++;
            m_startPos = transform.position;
            m_timeShot = Time.time;
            m_target = transform.position - Vector3.forward * m_grid.m_cellSize;
        }
    }

    public void MoveRight()
    {
        if (m_grid.CanMoveTo(m_row + 1, m_cell))
        {
            m_row++;
            m_startPos = transform.position;
            m_timeShot = Time.time;
            m_target = transform.position + Vector3.right * m_grid.m_cellSize;
        }
    }

    public void MoveLeft()
    {
        if (m_grid.CanMoveTo(m_row - 1, m_cell))
        {
            m_row--;
            m_startPos = transform.position;
            m_timeShot = Time.time;
            m_target = transform.position - Vector3.right * m_grid.m_cellSize;
        }
    }
}
