/*
 * Keeps a name-to-factory table of behavior-tree task types: Initialize fills it with eleven
 * built-in creators and DeInitialize empties it. Callers read BehaviorTaskFactory and invoke a
 * delegate to get a task instance for that name.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("")]
public class AIService : GameService
{
    // BEHAVIOR_TREE
    // Solution: Factory Method
    public delegate BehaviorTask BehaviorTaskCreationMethod();

	public override void Initialize(params object[] parameters)
	{
		Debug.Log ("AIService::Initialize()");
		
		Name = "AIService";
		
		// Each creator shown here returns a new task object per call. Names are matched as exact,
		// case-sensitive dictionary keys.
		RegisterBehaviorTask("selector", delegate() { return new Selector(); });
        RegisterBehaviorTask("sequence", delegate() { return new Sequence(); });
        RegisterBehaviorTask("evalue", delegate() { return new Evalue(); });
        RegisterBehaviorTask("detect", delegate() { return new Detect(); } );
        RegisterBehaviorTask("move", delegate() { return new Move(); });
        RegisterBehaviorTask("load", delegate() { return new Load(); });
        RegisterBehaviorTask("death", delegate() { return new Death(); });
        RegisterBehaviorTask("stop", delegate() { return new Stop(); });
        RegisterBehaviorTask("invoke", delegate() { return new Invoke(); });
        RegisterBehaviorTask("wait", delegate() { return new Wait(); });
        RegisterBehaviorTask("lookat", delegate() { return new LookAt(); });
		
		// Registration happens before the base call. A second Initialize without a DeInitialize in
		// between throws, because Dictionary.Add rejects names already present.
		base.Initialize (new object[0]);
	}
	
	// Synopsis:
	//   Clean up
	public override void DeInitialize()
	{		
		// Emptying the table lets a later Initialize register the same names again.
		behaviorTaskFactory.Clear ();
		
		base.DeInitialize ();
	}
	
    // ==================================================================
    // BEHAVIOR_TREE Code(Resource Manager)
    // ==================================================================

    private Dictionary<string, BehaviorTaskCreationMethod> behaviorTaskFactory = new Dictionary<string, BehaviorTaskCreationMethod>();
    
    public void RegisterBehaviorTask(string taskName, BehaviorTaskCreationMethod taskCreationMethod)
    {
        // Add throws ArgumentException on a duplicate name, so replacing a creator requires
        // UnregisterBehaviorTask first.
        behaviorTaskFactory.Add(taskName, taskCreationMethod);
    }
	
    public void UnregisterBehaviorTask(string taskName)
    {
        // Removing a name that is not registered does nothing.
        behaviorTaskFactory.Remove(taskName);
    }
	
    public Dictionary<string, BehaviorTaskCreationMethod> BehaviorTaskFactory
    {
        // Returns the live dictionary, not a copy, so callers can add or remove entries directly.
        get { return behaviorTaskFactory; }
    }
}
