namespace Quest.Toad.ActionManagement
{
	/// <summary>
	/// A sub menu of a module.
	/// </summary>
	public sealed class ActionMenu
	{
	}
}
