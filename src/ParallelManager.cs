using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Use - start multiple coroutines simultaneously with named groups. In the main method, yield null 
 * or WaitForSeconds, then yield return new ParallelManager.WaitForGroup("GroupName")
 * 
 * ParallelManager.instance.StartGroupedRoutine(
    RoutineA(),
    RoutineGroup.GetGroup("Group1"));

StartCoroutine(RoutineB(
    RoutineGroup.GetGroup("Group1")));

StartCoroutine(RoutineB1(
    RoutineGroup.GetGroup("Group1")));

StartCoroutine(RoutineB2(
    RoutineGroup.GetGroup("Group1")));

//WaitCoroutine is a method with the following:
yield return null;
yield return new WaitForSeconds(0.1f);
yield return new ParallelManager.WaitForGroup(RoutineGroup.GetGroup("Group1"));

 */

public class ParallelManager : MonoBehaviour {
    private static ParallelManager _instance;

    public static ParallelManager instance {
        get { return _instance; }
    }

    void Awake() {
        _instance = this;
    }

    /// <summary>
    /// Useful for parallel tasks, for example, shaking colouring a bullet red,
    /// and removing it from the screen after a certain amount of time.
    /// </summary>
    public void StartGroupedRoutine(IEnumerator routine, RoutineGroup group) {
        // The count is raised before the coroutine starts. So a WaitForGroup created right after
        // already includes it, even if the routine finishes at once.
        group.count++;
        StartCoroutine(TrackRoutine(routine, group));
    }

    private IEnumerator TrackRoutine(IEnumerator routine, RoutineGroup group) {
        // The count drops only when the routine runs to its end.
        yield return StartCoroutine(routine);
        group.count--;
    }

    public class WaitForGroup : CustomYieldInstruction {
        private readonly RoutineGroup group;

        public WaitForGroup(RoutineGroup group) {
            this.group = group;
        }

        /// <summary>
        /// A group with nothing running, count 0, stops waiting immediately.
        /// </summary>
        public override bool keepWaiting {
            get { return group.count > 0; }
        }
    }
}

/// <summary>
/// Groups are shared process-wide by name and never removed. The same name always returns the same
/// instance.
/// </summary>
public class RoutineGroup {
    private static readonly Dictionary<string, RoutineGroup> allGroups
        = new Dictionary<string, RoutineGroup>();

    private RoutineGroup() {
    }

    public static RoutineGroup GetGroup(string name) {
        if (!allGroups.ContainsKey(name)) {
            allGroups[name] = new RoutineGroup();
        }
        return allGroups[name];
    }

    public int count = 0;
}
