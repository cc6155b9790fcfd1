/*
 * Game codes 1 and 2 sit between a null value of 0 and MAX at 3.
 */
using UnityEngine;

internal enum EGameType
{
    EGAME_NULL = 0,

    EGAME_MWO = 1,
    EGAME_12SX = 2,

    EGAME_MAX = 3
}
