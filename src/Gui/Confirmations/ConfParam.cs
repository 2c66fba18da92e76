namespace Quest.Toad.Gui.Confirmations
{
	/// <summary>
	/// A parameter that adds to what a confirmation shows.
	/// </summary>
	public abstract class ConfParam
	{
	}
}
