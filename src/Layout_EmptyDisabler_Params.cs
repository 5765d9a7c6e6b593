/*
 * Params for Layout_EmptyDisabler; they carry no data.
 */
using UnityEngine;

public class Layout_EmptyDisabler_Params : LayoutParams {
    public Layout_EmptyDisabler_Params() {
    }
}
