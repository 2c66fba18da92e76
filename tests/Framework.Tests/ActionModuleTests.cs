/*
 * Checks that an action module keeps the name and assembly list it was built with, and returns
 * each action, invocation point and sub-menu added to it.
 */
using System;
using System.Collections.Generic;
using Quest.Toad.ActionManagement;
using Quest.Toad.Plugin;
using Xunit;

namespace Framework.Tests
{
    public class ActionModuleTests
    {
        [Fact]
        public void AModuleKeepsItsActionsInvocationPointsAndSubMenus()
        {
            List<PluginAssembly> assemblies = new List<PluginAssembly> { new PluginAssembly("Sample.dll") };
            ActionModule module = new ActionModule("Sample", assemblies);
            ActionEntry entry = new ActionEntry(Guid.NewGuid(), true, new ActionInvoker(typeof(Example.SampleDocument)));
            ActionInvocationPoint point = new ActionInvocationPoint();
            ActionMenu menu = new ActionMenu();
            // A new module starts with no sub-menus, so the later check shows the one menu came
            // from AddSubMenu.
            Assert.Empty(module.GetSubMenues());

            module.AddAction(entry);
            module.AddInvocationPoint(point);
            module.AddSubMenu(menu);

            Assert.Equal("Sample", module.Name);
            Assert.Same(assemblies, module.AssemblyPaths);
            Assert.Equal(new[] { entry }, module.GetActions());
            Assert.Equal(new[] { point }, module.GetInvocationPoints());
            // Adding an invocation point is expected to set its ExtendedModule back to the module
            // that holds it.
            Assert.Same(module, point.ExtendedModule);
            Assert.Equal(new[] { menu }, module.GetSubMenues());
        }
    }
}
