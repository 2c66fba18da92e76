namespace Quest.Toad.ActionManagement
{
	using System;
	using System.Collections.Generic;
    using Quest.Toad.Plugin;

    /// <summary>
	/// Represents instance of action module.
	/// </summary>
	public sealed class ActionModule
	{
		private string moduleName;
		private readonly List<PluginAssembly> assemblyPaths;
		private readonly List<ActionEntry> actions;
		private readonly List<ActionInvocationPoint> invPoints;
		/// <summary>
		/// Created only when first needed, by GetSubMenues or AddSubMenu.
		/// </summary>
		private List<ActionMenu> subMenues;

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionModule" /> class.
		/// </summary>
		/// <param name="moduleName">Name of the module.</param>
		/// <param name="assemblyPaths">The assembly paths.</param>
		public ActionModule(string moduleName, List<PluginAssembly> assemblyPaths)
		{
			this.moduleName = moduleName;
			// The caller's list is stored as is and shared, not copied.
			this.assemblyPaths = assemblyPaths;
			this.actions = new List<ActionEntry>();
			this.invPoints = new List<ActionInvocationPoint>();
		}

        /// <summary>
        /// Name of the module.
        /// </summary>
        public string Name { get { return this.moduleName; } }

        /// <summary>
        /// List of assemblies.
        /// </summary>
        public List<PluginAssembly> AssemblyPaths
        {
		    get { return this.assemblyPaths; }
        }
        /// <summary>
        /// Gets all actions of module.
        /// </summary>
        /// <returns>List of all actions.</returns>
        public List<ActionEntry> GetActions()
		{
			// Returns the live internal list, so changes made by callers change the module.
			return this.actions;
		}

		/// <summary>
		/// Gets all invocation points of module.
		/// </summary>
		/// <returns>List of all invocation points.</returns>
		public List<ActionInvocationPoint> GetInvocationPoints()
		{
			return this.invPoints;
		}

		/// <summary>
		/// Gets all sub menu of module.
		/// </summary>
		/// <returns>List of all all sub menu.</returns>
		public List<ActionMenu> GetSubMenues()
		{
			// Never returns null. An empty list is created and kept on first call.
			if (this.subMenues == null)
				this.subMenues = new List<ActionMenu>();

			return this.subMenues;
		}
		/// <summary>
		/// Adds action to module.
		/// </summary>
		/// <param name="action">Action which will be added.</param>
		public void AddAction(ActionEntry action)
		{
			// No null or duplicate check. Every call adds one more entry.
			this.actions.Add(action);
		}

		/// <summary>
		/// Adds invocation point to module.
		/// </summary>
		/// <param name="ip">Invocation point which will be addedd.</param>
		public void AddInvocationPoint(ActionInvocationPoint ip)
		{
			// The back reference is set before adding. A null ip throws before the list changes.
			ip.ExtendedModule = this;
			this.invPoints.Add(ip);
		}

		/// <summary>
		/// Adds sub menu to module.
		/// </summary>
		/// <param name="menu">Sub menu which will be added</param>

		public void AddSubMenu(ActionMenu menu)
		{
			if (this.subMenues == null)
				this.subMenues = new List<ActionMenu>();

			this.subMenues.Add(menu);
		}
	}
}
