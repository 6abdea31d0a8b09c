/*
 * A component that only tags a GameObject with a TriggerType.
 */
using UnityEngine;

public class BaseTrigger : MonoBehaviour {

    public TriggerType triggerType;

    
}
