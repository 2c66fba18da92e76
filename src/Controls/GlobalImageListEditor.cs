namespace Quest.Toad.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Windows.Forms.Design;

    /// <summary>
    /// Designer editor of GlobalImageListManager's GlobalImages: a drop-down of the component's
    /// properties that may take the shared ImageList.
    /// </summary>
    public sealed class GlobalImageListEditor : UITypeEditor
    {
        /// <summary>
        /// The names of the component's properties that GlobalImageListManager may assign.
        /// </summary>
        public static string[] ImageListProperties(Component component)
        {
            List<string> names = new List<string>();
            foreach (PropertyInfo property in component.GetType().GetProperties())
            {
                if (GlobalImageListManager.CanSetAssignment(property))
                {
                    names.Add(property.Name);
                }
            }
            return names.ToArray();
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Shows the assignable properties, the current ones checked, and returns those checked.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            Component component = context.Instance as Component;
            if (service == null || component == null)
            {
                return value;
            }
            using (GlobalImageListEditorControl control = new GlobalImageListEditorControl(ImageListProperties(component), value as string[]))
            {
                service.DropDownControl(control);
                return control.Selected;
            }
        }
    }
}
