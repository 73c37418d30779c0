/*
 * Tells the player apart from enemies, with explicit integer values 0 and 1.
 */
using UnityEngine;

namespace EC
{
    public enum PlayerType
    {
        enPlayer = 0,
        enEnemy = 1
    }
}
