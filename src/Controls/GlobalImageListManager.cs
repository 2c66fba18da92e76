/*
 * Acts as a Windows Forms extender provider that adds a GlobalImages property to components, so
 * chosen image-list properties receive the shared ImageList from GlobalComponent.Instance.
 * CanSetAssignment decides which properties qualify, and CanExtend offers the extender only to
 * components that have at least one of them. Reading GlobalImages reports which listed properties
 * currently hold the shared list. Writing it assigns the shared list to the named properties and
 * clears every other qualifying one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Quest.Toad.Controls
{
    [ProvideProperty("GlobalImages", typeof(System.ComponentModel.Component))]
    public sealed class GlobalImageListManager : System.ComponentModel.Component, System.ComponentModel.IExtenderProvider
    {
        private System.ComponentModel.IContainer components;

        public GlobalImageListManager()
        {
            InitializeComponent();
        }

        public GlobalImageListManager(System.ComponentModel.IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// A property qualifies when it is writable and either typed ImageList, or typed object on
        /// a type whose full name starts with DevExpress. and whose name ends in Images or
        /// ImageList.
        /// </summary>
        internal static bool CanSetAssignment(PropertyInfo property)
        {
            if (property.CanWrite)
            {
                if (property.PropertyType == typeof(ImageList))
                    return true;
                else if (property.PropertyType == typeof(object) && property.DeclaringType.FullName.StartsWith("DevExpress.") && (property.Name.EndsWith("Images") || property.Name.EndsWith("ImageList")))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Candidate names come from GlobalImageListEditor.ImageListProperties and are matched by
        /// reference, so a property holding some other ImageList is not listed. Returns null rather
        /// than an empty array when target is null or nothing matches.
        /// </summary>
        private String[] GetAssignments(Component target)
        {
            List<string> list = new List<string>();

            if (target != null)
            {
                var images = GlobalImageListEditor.ImageListProperties(target);
                if (images != null)
                {
                    foreach (var name in images)
                    {
                        var propInfo = target.GetType().GetProperty(name);
                        if (propInfo != null && propInfo.GetValue(target, null) == ImageList)
                        {
                            list.Add(name);
                        }
                    }
                }
            }

            if (list.Count > 0)
                return list.ToArray();
            else
                return null;
        }

        /// <summary>
        /// Outside design mode a null list leaves the target untouched, while in design mode null
        /// clears every qualifying property. Qualifying properties not named in values are set to
        /// null, so values replaces the whole assignment instead of adding to it.
        /// </summary>
        private void SetAssignments(Component target, String[] values)
        {
            if (!DesignMode && values == null)
                return;

            if (target != null)
            {
                PropertyInfo[] properties = target.GetType().GetProperties();
                foreach (PropertyInfo property in properties)
                {
                    if (CanSetAssignment(property))
                    {
                        if (values != null && Array.IndexOf(values, property.Name) >= 0)
                        {
                            property.SetValue(target, ImageList, null);
                        }
                        else
                        {
                            property.SetValue(target, null, null);
                        }

                    }
                }
            }
        }

        public static ImageList ImageList
        {
            get { return GlobalComponent.Instance.ImageList; }
        }


        [Category("GlobalImageListManager")]
        [Description("The ImageList properties that will be assigned the global ImageList")]
        [Editor(typeof(GlobalImageListEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string[] GetGlobalImages(Component target)
        {
            return GetAssignments(target);
        }

        public void SetGlobalImages(Component target, string[] value)
        {
            SetAssignments(target, value);
        }

        /// <summary>
        /// Copies the StringCollection into an array and applies it the same way SetGlobalImages
        /// does; a null collection is passed on as null.
        /// </summary>
        public void SetGlobalImageList(Component target, StringCollection value)
        {
            String[] values;
            if (value != null)
            {
                values = new string[value.Count];
                value.CopyTo(values, 0);
            }
            else
                values = null;

            SetAssignments(target, values);
        }

        /// <summary>
        /// Returns true as soon as one qualifying property is found; objects that are not
        /// components are never extended.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            if (extendee is Component)
            {
                foreach (var p in extendee.GetType().GetProperties())
                {
                    if (CanSetAssignment(p))
                        return true;
                }
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
