namespace Quest.Toad.Controls
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// <see cref="Component"/> provides control help.
    /// </summary>
    [ProvideProperty("HelpTopic", typeof (Control))]
    [ProvideProperty("HelpFile", typeof (Control))]
    public sealed class HelpTopicProvider : Component, IExtenderProvider
    {
        /// <summary>
        /// Maps each Control to its Properties entry. Entries are created on first read or write.
        /// </summary>
        private Hashtable properties;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpTopicProvider"/> class.
        /// </summary>
        public HelpTopicProvider()
        {
            properties = new Hashtable();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpTopicProvider"/> class.
        /// </summary>
        /// <param name="parent">Container object.</param>
        public HelpTopicProvider(IContainer parent)
            : this()
        {
            // Adding this to the container makes the container dispose it. A null parent throws
            // NullReferenceException.
            parent.Add(this);
        }

        /// <summary>
        /// Gets help topic.
        /// </summary>
        /// <param name="control"><see cref="Control"/> for which need get help topic.</param>
        /// <returns>Help topic.</returns>
        [Category("Help"), Description("The help topic associated with this control")]
        public String GetHelpTopic(Control control)
        {
            // Reading also adds an entry for the control. A control with no topic gives an empty
            // string, never null.
            return this.EnsurePropertiesExists(control).HelpTopic;
        }

        /// <summary>
        /// Sets help topic.
        /// </summary>
        /// <param name="control"><see cref="Control"/> for which need set help topic.</param>
        /// <param name="value">Help topic.</param>
        public void SetHelpTopic(Control control, String value)
        {
            if (control != null)
            {
                // A null or empty topic removes the control's whole entry, so its help file is
                // cleared too.
                if (value != null && value.Length > 0)
                {
                    this.EnsurePropertiesExists(control).HelpTopic = value;
                    return;
                }
                // Hashtable.Remove does nothing for a key that is not present.
                properties.Remove(control);
            }
        }

        /// <summary>
        /// Gets help file.
        /// </summary>
        /// <param name="control"><see cref="Control"/> for which need get help file.</param>
        /// <returns>Help file.</returns>
        [Category("Help"), Description("The help file associated with this control")]
        public String GetHelpFile(Control control)
        {
            return EnsurePropertiesExists(control).HelpFile;
        }

        /// <summary>
        /// Sets help file.
        /// </summary>
        /// <param name="control"><see cref="Control"/> for which need set help file.</param>
        /// <param name="value">Help file.</param>
        public void SetHelpFile(Control control, String value)
        {
            // A null or empty help file is ignored and the old value stays, unlike SetHelpTopic,
            // which clears it.
            if (value != null && value.Length > 0 && control != null)
            {
                EnsurePropertiesExists(control).HelpFile = value;
            }
        }

        /// <summary>
        /// The Hashtable indexer returns null for a missing key but throws ArgumentNullException
        /// for a null key, so getters fail on a null control.
        /// </summary>
        private Properties EnsurePropertiesExists(Object key)
        {
            Properties property = (Properties) properties[key];
            if (property == null)
            {
                property = new Properties();
                properties[key] = property;
            }
            return property;
        }

        #region IExtenderProvider Members
        /// <summary>
        /// Only controls get HelpTopic and HelpFile in the designer.
        /// </summary>
        Boolean IExtenderProvider.CanExtend(Object o)
        {
            return o is Control;
        }
        #endregion

        #region Nested type: Properties
        private sealed class Properties
        {
            public String HelpTopic;
            public String HelpFile;

            /// <summary>
            /// Empty defaults keep both getters from returning null.
            /// </summary>
            public Properties()
            {
                HelpTopic = String.Empty;
                HelpFile = String.Empty;
            }
        }
        #endregion
    }
}
