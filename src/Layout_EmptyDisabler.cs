/*
 * Layout with no fields and no setup beyond the base hooks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class Layout_EmptyDisabler : Layout {

    protected override void Awake() {
        base.Awake();

    }

    public override void SetupLayoutParams(LayoutParams layoutParams) {
        base.SetupLayoutParams(layoutParams);

    }
}
