namespace DormeMex.controls
{
	/// <summary>
	/// TreeWindow and views/PortfolioMenuUpdatable import this namespace; they use nothing from it.
	/// </summary>
	static class ControlsNamespace
	{
	}
}
