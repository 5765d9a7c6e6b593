/*
 * Base for layouts. It offers virtual hooks for setup and for clicks made while blockClicks is
 * true, and only subclasses can set that flag.
 */
using UnityEngine;

public class Layout : MonoBehaviour {

    private bool _blockClicks;
    public bool blockClicks { get { return _blockClicks; } protected set { _blockClicks = value; } }

    protected virtual void Awake() {
        
    }

    protected virtual void Start() {

    }

    public virtual void SetupLayoutParams(LayoutParams layoutParams) {

    }

    public virtual void HandleBlockedClick() { 

    }
}
