namespace Quest.Toad.ActionManagement
{
	using System;

	/// <summary>
	/// Invokes an action by opening a document of its type.
	/// </summary>
	public sealed class ActionInvoker
	{
		private readonly Type actionType;

		/// <param name="actionType">The DocumentForm type that the action opens.</param>
		public ActionInvoker(Type actionType)
		{
			this.actionType = actionType;
		}

		public Type ActionType
		{
			get { return this.actionType; }
		}
	}
}
