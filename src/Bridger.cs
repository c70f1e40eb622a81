/*
 * Holds a single global debug switch, DEBUG_BRIDGER_ON, which starts true.
 */
using UnityEngine;

public class Bridger: MonoBehaviour {
    public static bool DEBUG_BRIDGER_ON = true;
}
