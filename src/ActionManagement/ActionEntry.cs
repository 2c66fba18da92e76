namespace Quest.Toad.ActionManagement
{
	using System;

	/// <summary>
	/// One action of a module: the document it opens and whether several may be open at once.
	/// </summary>
	public sealed class ActionEntry
	{
		private readonly Guid guid;
		private readonly bool allowMultipleDocs;
		private readonly ActionInvoker invoker;

		public ActionEntry(Guid guid, bool allowMultipleDocs, ActionInvoker invoker)
		{
			this.guid = guid;
			this.allowMultipleDocs = allowMultipleDocs;
			this.invoker = invoker;
		}

		public Guid Guid
		{
			get { return this.guid; }
		}

		public bool AllowMultipleDocs
		{
			get { return this.allowMultipleDocs; }
		}

		public ActionInvoker Invoker
		{
			get { return this.invoker; }
		}
	}
}
