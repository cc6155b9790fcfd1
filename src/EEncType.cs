/*
 * Two text-encoding choices, 0 and 1, and Max equals their count.
 */
using UnityEngine;

public enum EEncType
{
    EEnc_UTF8 = 0,
    EEnc_GBK = 1,
    Max = 2,
}
