/*
 * Behavior task that, when the base run succeeds, destroys parent and reports success; otherwise
 * it reports failure.
 */
using UnityEngine;

public class Death : BehaviorTask {

    public override RunResult Run(Blackboard blackboard)
    {
        if(base.Run(blackboard) == RunResult.Success)
        {
            GameObject.Destroy(parent);
            return RunResult.Success;
        }
        else
        {
            return RunResult.Failure;
        }
    }
}
