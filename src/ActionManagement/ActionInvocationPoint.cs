namespace Quest.Toad.ActionManagement
{
	/// <summary>
	/// A place where a module's actions are invoked; the module that adds it extends it.
	/// </summary>
	public sealed class ActionInvocationPoint
	{
		private ActionModule extendedModule;

		public ActionModule ExtendedModule
		{
			get { return this.extendedModule; }
			set { this.extendedModule = value; }
		}
	}
}
