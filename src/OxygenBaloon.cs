/*
 * Holds an oxygenValue field as plain data with no behaviour of its own.
 */
using UnityEngine;

public class OxygenBaloon : BaseBehaviour {

    public float oxygenValue;
}
