/*
 * Base type for layout settings; its protected constructor means only subclasses can be created.
 */
using UnityEngine;

public class LayoutParams {
    protected LayoutParams() {

    }
}
