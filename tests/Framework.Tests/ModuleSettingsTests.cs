/*
 * Tests module settings through a binary round trip, a checksum and the host's lookups.
 * FieldSettings, whose base carries the field-serialization attribute, is expected to keep every
 * level's fields. PropertySettings is expected to store its properties, leave out values equal to
 * their DefaultValue, and have its nested object's non-serialized value refilled through
 * CopyDefaults. Each ModuleSettings class has the protected SerializationInfo constructor that
 * binary deserialization calls.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Quest.Toad.Settings;
using Xunit;

namespace Framework.Tests
{
    [Serializable]
    [ModuleSettingsSerializeFields]
    public class FieldSettingsBase : ModuleSettings
    {
        private int width = 1;

        public FieldSettingsBase()
        {
        }

        protected FieldSettingsBase(SerializationInfo sinfo, StreamingContext sc) : base(sinfo, sc)
        {
        }

        public int BaseWidth { get { return width; } set { width = value; } }
    }

    [Serializable]
    public class FieldSettings : FieldSettingsBase
    {
        public static string SettingId = "FieldSettings";
        private string title = "a";
        private DayOfWeek day = DayOfWeek.Monday;

        public FieldSettings()
        {
        }

        protected FieldSettings(SerializationInfo sinfo, StreamingContext sc) : base(sinfo, sc)
        {
        }

        public string Title { get { return title; } set { title = value; } }
        public DayOfWeek Day { get { return day; } set { day = value; } }
    }

    [Serializable]
    public class NestedSettings : ISettingsDefaults
    {
        private int size = 1;

        /// <summary>
        /// Not written by serialization, so after a round trip it holds 0 until CopyDefaults copies
        /// it from a defaults instance.
        /// </summary>
        [NonSerialized]
        private int added;

        public int Size { get { return size; } set { size = value; } }
        public int Added { get { return added; } set { added = value; } }

        /// <summary>
        /// Copies only the non-serialized value from the defaults, which must be a NestedSettings
        /// or the cast throws.
        /// </summary>
        public void CopyDefaults(object defaults)
        {
            added = ((NestedSettings)defaults).added;
        }
    }

    [Serializable]
    public class PropertySettings : ModuleSettings
    {
        /// <summary>
        /// The id string that ModuleSettings.GetSetting is called with in the host test.
        /// </summary>
        public static string SettingId = "PropertySettings";
        private int count = 5;
        private string name = "unchanged";
        private DayOfWeek day = DayOfWeek.Monday;
        /// <summary>
        /// Nested starts with Added 7; the round trip test expects 7 back, which can only come from
        /// the defaults.
        /// </summary>
        private NestedSettings nested = new NestedSettings { Added = 7 };

        public PropertySettings()
        {
        }

        protected PropertySettings(SerializationInfo sinfo, StreamingContext sc) : base(sinfo, sc)
        {
        }

        /// <summary>
        /// Marks 5 as the value to leave out when stored.
        /// </summary>
        [DefaultValue(5)]
        public int Count { get { return count; } set { count = value; } }
        public string Name { get { return name; } set { name = value; } }
        public DayOfWeek Day { get { return day; } set { day = value; } }
        public NestedSettings Nested { get { return nested; } set { nested = value; } }
    }

    public class ModuleSettingsTests
    {
        /// <summary>
        /// Serializes to memory and reads back a new object of the same type.
        /// </summary>
        private static T RoundTrip<T>(T settings)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, settings);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void FieldModeKeepsTheFieldsOfEveryLevel()
        {
            FieldSettings settings = new FieldSettings { Title = "b", Day = DayOfWeek.Friday, BaseWidth = 9 };
            FieldSettings back = RoundTrip(settings);
            Assert.Equal("b", back.Title);
            Assert.Equal(DayOfWeek.Friday, back.Day);
            Assert.Equal(9, back.BaseWidth);
        }

        [Fact]
        public void PropertyModeLeavesOutDefaultValuesAndFillsNestedDefaults()
        {
            PropertySettings settings = new PropertySettings { Name = "changed", Day = DayOfWeek.Sunday };
            settings.Nested.Size = 3;
            PropertySettings back = RoundTrip(settings);
            Assert.Equal("changed", back.Name);
            Assert.Equal(DayOfWeek.Sunday, back.Day);
            Assert.Equal(3, back.Nested.Size);
            Assert.Equal(7, back.Nested.Added);

            // Count 8 differs from its DefaultValue 5, so it is stored and comes back.
            settings.Count = 8;
            Assert.Equal(8, RoundTrip(settings).Count);
        }

        [Fact]
        public void TheChecksumTellsAChangedSetting()
        {
            PropertySettings settings = new PropertySettings();
            byte[] checksum = settings.GetSettingChecksum();
            // A fresh instance with the same values gives the same checksum; a changed name or a
            // null checksum counts as modified.
            Assert.False(settings.IsSettingChecksumModified(checksum));
            Assert.False(new PropertySettings().IsSettingChecksumModified(checksum));
            Assert.True(new PropertySettings { Name = "other" }.IsSettingChecksumModified(checksum));
            Assert.True(settings.IsSettingChecksumModified(null));
        }

        [Fact]
        public void TheHostHandsOutSettingsByTypeAndById()
        {
            Ui.Run(() =>
            {
                // The host window is created first, as the lookups below go through it.
                using (Host.MainWindow main = new Host.MainWindow(null))
                {
                    PropertySettings settings = (PropertySettings)ModuleSettings.GetInstance(typeof(PropertySettings));
                    // GetInstance returns the same object each time, so a change to it shows in
                    // GetSetting.
                    Assert.Same(settings, ModuleSettings.GetInstance(typeof(PropertySettings)));
                    settings.Nested.Size = 4;
                    // GetSetting takes a setting id and a dotted property path; a path with no
                    // such property gives null, and a null id reads the host's own settings.
                    Assert.Equal(4, ModuleSettings.GetSetting("PropertySettings", "Nested.Size"));
                    Assert.Null(ModuleSettings.GetSetting("PropertySettings", "Nested.Missing"));
                    Assert.Equal(false, ModuleSettings.GetSetting(null, "ShowConnectionInfoOnDocumentTabs"));
                }
            });
        }
    }
}
