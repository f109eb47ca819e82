/*
 * Declares private references to a camera object, player and boss.
 */
using UnityEngine;

public class Cheats : MonoBehaviour {

    private GameObject cameraGO;
    private PlayerController player;
    private DragonBoss boss;
}
