/// <summary>
/// A service on the Game object, added and initialized by Game.AddService. Frame, PostFrame, Tick
/// and Gui run from Update, LateUpdate, FixedUpdate and OnGUI.
/// </summary>
public class GameService : BaseBehaviour
{
	public virtual void Initialize(params object[] parameters)
	{
	}

	public virtual void DeInitialize()
	{
	}

	protected override void Update()
	{
		Frame();
	}

	protected void LateUpdate()
	{
		PostFrame();
	}

	protected void FixedUpdate()
	{
		Tick();
	}

	protected void OnGUI()
	{
		Gui();
	}

	protected virtual void Frame()
	{
	}

	protected virtual void PostFrame()
	{
	}

	protected virtual void Tick()
	{
	}

	protected virtual void Gui()
	{
	}
}
