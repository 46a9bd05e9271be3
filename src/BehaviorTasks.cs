using UnityEngine;

// The tasks AIService registers. Each acts on its parent object; a failing base.Run means there is none.

// Succeeds with the first child that succeeds.
public class Selector : BehaviorTask
{
	public override RunResult Run(Blackboard blackboard)
	{
		return RunChildren(blackboard, RunResult.Success);
	}
}

// Runs the children in order and fails with the first that fails.
public class Sequence : BehaviorTask
{
	public override RunResult Run(Blackboard blackboard)
	{
		return RunChildren(blackboard, RunResult.Failure);
	}
}

// Succeeds when the named blackboard variable is true.
public class Evalue : BehaviorTask
{
	public string variable;

	public override RunResult Run(Blackboard blackboard)
	{
		return blackboard.GetVariable<bool>(variable) ? RunResult.Success : RunResult.Failure;
	}
}

// Finds an object with the tag within the radius and keeps it on the blackboard as "target".
public class Detect : BehaviorTask
{
	public string tag = "Player";
	public float radius = 10f;

	public override RunResult Run(Blackboard blackboard)
	{
		GameObject found = base.Run(blackboard) == RunResult.Success ? GameObject.FindWithTag(tag) : null;
		if (found == null || Vector3.Distance(found.transform.position, parent.transform.position) > radius)
			return RunResult.Failure;
		blackboard.SetVariable("target", found, true);
		return RunResult.Success;
	}
}

// Steps toward the target at speed; succeeds on arrival.
public class Move : BehaviorTask
{
	public float speed = 2f;

	public override RunResult Run(Blackboard blackboard)
	{
		GameObject target = Target(blackboard);
		if (base.Run(blackboard) == RunResult.Failure || target == null)
			return RunResult.Failure;
		Transform t = parent.transform;
		t.position = Vector3.MoveTowards(t.position, target.transform.position, speed * Time.deltaTime);
		return t.position == target.transform.position ? RunResult.Success : RunResult.Failure;
	}
}

// Loads a resource into the named blackboard variable.
public class Load : BehaviorTask
{
	public string path;
	public string variable;

	public override RunResult Run(Blackboard blackboard)
	{
		Object loaded = Resources.Load(path);
		blackboard.SetVariable(variable, loaded, true);
		return loaded != null ? RunResult.Success : RunResult.Failure;
	}
}

// Stops the parent's locomotion.
public class Stop : BehaviorTask
{
	public override RunResult Run(Blackboard blackboard)
	{
		LocomotionController locomotion = base.Run(blackboard) == RunResult.Success ? parent.GetComponent<LocomotionController>() : null;
		if (locomotion == null)
			return RunResult.Failure;
		locomotion.Stop();
		return RunResult.Success;
	}
}

// Sends the named message to the parent.
public class Invoke : BehaviorTask
{
	public string method;

	public override RunResult Run(Blackboard blackboard)
	{
		if (base.Run(blackboard) == RunResult.Failure)
			return RunResult.Failure;
		parent.SendMessage(method);
		return RunResult.Success;
	}
}

// Fails until the seconds have passed over its runs, then succeeds and starts again.
public class Wait : BehaviorTask
{
	public float seconds = 1f;
	private float elapsed;

	public override RunResult Run(Blackboard blackboard)
	{
		elapsed += Time.deltaTime;
		if (elapsed < seconds)
			return RunResult.Failure;
		elapsed = 0f;
		return RunResult.Success;
	}
}

// Turns the parent toward the target.
public class LookAt : BehaviorTask
{
	public override RunResult Run(Blackboard blackboard)
	{
		GameObject target = Target(blackboard);
		if (base.Run(blackboard) == RunResult.Failure || target == null)
			return RunResult.Failure;
		parent.transform.LookAt(target.transform);
		return RunResult.Success;
	}
}
