/*
 * Spawns numCoins copies of coinPrefab as children on Awake, laid in a line from the local origin
 * along local y or x.
 */
using UnityEngine;

public class CoinGenerator : MonoBehaviour {

    public enum EDirection {            
        VERTICAL, 
        HORIZONTAL
    }

    public GameObject coinPrefab;
    public int numCoins;
    public float coinSeparation;
    public EDirection direction;

    // Use this for initialization
    void Awake () {
        Vector3 localPos = Vector3.zero;
        for( int i = 0; i < numCoins; ++i ) {
            GameObject go = Instantiate( coinPrefab );
            go.transform.parent = transform;
            // With separation 2, three coins sit at 0, 2 and 4 along the chosen axis.
            go.transform.localPosition = localPos;
            if( direction == EDirection.VERTICAL ) {
                localPos.y += coinSeparation;
            } else {
                localPos.x += coinSeparation;
            }
        }
 	}
}
