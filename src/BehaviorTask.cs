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

	// The object the tree acts toward, set by Detect.
	protected GameObject Target(Blackboard blackboard)
	{
		return blackboard.GetVariable<GameObject>("target");
	}
}
