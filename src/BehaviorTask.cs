using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A node of a behavior tree, run for the object that owns the tree (parent) against a
/// blackboard; composites hand their parent on to their children.
/// </summary>
public class BehaviorTask
{
	public GameObject parent;
	public List<BehaviorTask> children = new List<BehaviorTask>();

	// The base only checks that there is an object to act on.
	public virtual RunResult Run(Blackboard blackboard)
	{
		return parent != null ? RunResult.Success : RunResult.Failure;
	}

	// Runs the children in order on this task's parent until one gives result, which is then the
	// answer; if none does, the other result is.
	protected RunResult RunChildren(Blackboard blackboard, RunResult result)
	{
		foreach (BehaviorTask child in children)
		{
			child.parent = parent;
			if (child.Run(blackboard) == result)
				return result;
		}
		return result == RunResult.Success ? RunResult.Failure : RunResult.Success;
	}

	// The object the tree acts toward, set by Detect.
	protected GameObject Target(Blackboard blackboard)
	{
		return blackboard.GetVariable<GameObject>("target");
	}
}
