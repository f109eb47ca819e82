/*
 * Answers grid-movement queries: a cell can be entered only when it is inside the rows, not
 * blocked, and not holding a pushable block.
 */
using UnityEngine;

public class BlockGrid : MonoBehaviour {
    [System.Serializable]
    public class Row {
        public bool[] m_cells;
    }


    public Row[] m_rows;
    public float m_cellSize;
    public PushableBlock[] m_blocks;

    public bool IsFree( int i, int j ) {
        // A true cell means blocked; j is checked against that row's own length, so rows may
        // differ in length.
        return (i > -1 && j > -1 && i < m_rows.Length && j < m_rows[ i ].m_cells.Length && !m_rows[ i ].m_cells[ j ]);
    }

    public bool IsCartIn( int i, int j ) {
        foreach( PushableBlock block in m_blocks ) {
            if( block.m_row == i && block.m_cell == j ) {
                return true;
            }
        }
        return false;
    }

    public bool CanMoveTo( int i, int j ) {
        return IsFree( i, j ) && !IsCartIn( i, j );
    }
}
