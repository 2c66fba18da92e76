/*
 * Base for module settings that serialize themselves through ISerializable and detect changes by
 * hashing that serialized form. Without ModuleSettingsSerializeFieldsAttribute, public read-write
 * properties are stored under camel-cased names, skipping values equal to their DefaultValue. With
 * it, every instance field not marked NonSerialized, from the runtime type up to object, is
 * stored, base-class fields prefixed with the base type name and a plus sign. CustomDeserializer
 * reverses both schemes by name, and GetSettingChecksum caches a SHA-1 of a BinaryFormatter
 * serialization that GetObjectData invalidates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using Quest.Toad.Plugin;

namespace Quest.Toad.Settings
{
    public class ModuleSettings : ISerializable
    {
        /// <summary>
        /// Cached hash of the serialized settings; null means not yet computed. Being NonSerialized
        /// keeps it out of the field-mode output, so it never feeds its own hash.
        /// </summary>
        [NonSerialized]
        private byte[] settingChecksum;

        /// <summary>
        /// Reads a public static field named SettingId from the given type; a type without one
        /// makes GetField return null and the GetValue call then throws.
        /// </summary>
        private static string GetId(Type type)
        {
            FieldInfo fieldId = type.GetField("SettingId");
            return (string)fieldId.GetValue(null);
        }

        /// <summary>
        /// Looked up on the runtime type, so each subclass supplies its own SettingId.
        /// </summary>
        protected string Id
        {
            get { return GetId(GetType()); }
        }

        protected ModuleSettings()
        {
        }

        /// <summary>
        /// Deserialization constructor: fills this instance from sinfo by name through
        /// CustomDeserializer.
        /// </summary>
        protected ModuleSettings(SerializationInfo sinfo, StreamingContext sc)
        {
            CustomDeserializer(this, sinfo, sc);
        }

        /// <summary>
        /// Clearing the cache on every serialization makes the next GetSettingChecksum recompute
        /// the hash from the current values; this is the only place the cache is reset.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo sinfo, StreamingContext context)
        {
            settingChecksum = null;
            CustomSerializer(this, sinfo, context);
        }

        /// <summary>
        /// Returns null when PluginImplementation has no fetch delegate; otherwise casts whatever
        /// the delegate returns for the type.
        /// </summary>
        public static ModuleSettings GetInstance(Type type)
        {
            if (PluginImplementation.ModuleSettingsFetch != null)
            {
                return (ModuleSettings) PluginImplementation.ModuleSettingsFetch(type);
            }

            return null;
        }

        /// <summary>
        /// Walks a dotted path of property names from the object fetched for settingId, e.g. "A.B"
        /// reads property A of that object and then property B of the result. A null intermediate
        /// value or a missing property stops the walk and yields null.
        /// </summary>
        public static object GetSetting(string settingId, string name)
        {
            object obj = PluginImplementation.ModuleSettingsFetch(settingId);
            string[] propertyNames = name.Split('.');
            foreach (string propertyName in propertyNames)
            {
                if (obj == null)
                {
                    break;
                }

                PropertyInfo info = obj.GetType().GetProperty(propertyName);
                if (info != null)
                {
                    obj = info.GetValue(obj, null);
                }
                else
                {
                    obj = null;
                    break;
                }
            }

            return obj;
        }

        /// <summary>
        /// Picks its scheme from ModuleSettingsSerializeFieldsAttribute on the runtime type, which
        /// has to match the scheme CustomSerializer used for the same data.
        /// </summary>
        public static void CustomDeserializer(object deserializeObject, SerializationInfo sinfo, StreamingContext context)
        {
            object[] attributes = deserializeObject.GetType().GetCustomAttributes(typeof(ModuleSettingsSerializeFieldsAttribute), true);
            bool serializeFields = (attributes.Length > 0);
            if (serializeFields)
            {
                // Maps the simple names of the base types, excluding the runtime type and object,
                // so prefixed entries can find the declaring class. Two base types sharing a
                // simple name would make Add throw.
                Dictionary<string, Type> hierarchyTypes = new Dictionary<string, Type>();
                for (Type bt = deserializeObject.GetType().BaseType; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    hierarchyTypes.Add(bt.Name, bt);
                }

                foreach (SerializationEntry entryValue in sinfo)
                {
                    string name = entryValue.Name;
                    // Looking up the runtime type finds its own fields and inherited non-private
                    // ones, but not private fields of base types, hence the fallbacks below.
                    FieldInfo field = deserializeObject.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // search base type fields
                    if (field == null)
                    {
                        // An entry such as "Base+count" splits into type name Base and field
                        // count, and the field is then looked up only on that base type.
                        int ix = name.IndexOf("+");
                        if (ix >= 0)
                        {
                            string typeName = name.Substring(0, ix);
                            name = name.Substring(ix + 1);
                            Type ht;
                            if (hierarchyTypes.TryGetValue(typeName, out ht))
                            {
                                field = ht.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                            }
                        }
                        else
                        {
                            // An unprefixed name missing on the runtime type is searched across
                            // the base types in dictionary order, and the first match wins.
                            foreach (Type type in hierarchyTypes.Values)
                            {
                                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                                if (field != null)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // Entries with no matching field are skipped. The typed getters convert the
                    // stored value to the field's type, enums stored as strings are parsed by
                    // name, and anything else is assigned as stored.
                    if (field != null)
                    {
                        if (field.FieldType == typeof(bool))
                        {
                            field.SetValue(deserializeObject, sinfo.GetBoolean(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(Decimal))
                        {
                            field.SetValue(deserializeObject, sinfo.GetDecimal(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(short))
                        {
                            field.SetValue(deserializeObject, sinfo.GetInt16(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(int))
                        {
                            field.SetValue(deserializeObject, sinfo.GetInt32(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(long))
                        {
                            field.SetValue(deserializeObject, sinfo.GetInt64(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(ushort))
                        {
                            field.SetValue(deserializeObject, sinfo.GetUInt16(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(uint))
                        {
                            field.SetValue(deserializeObject, sinfo.GetUInt32(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(ulong))
                        {
                            field.SetValue(deserializeObject, sinfo.GetUInt64(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(byte))
                        {
                            field.SetValue(deserializeObject, sinfo.GetByte(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(double))
                        {
                            field.SetValue(deserializeObject, sinfo.GetDouble(entryValue.Name));

                        }
                        else if (field.FieldType == typeof(DateTime))
                        {
                            field.SetValue(deserializeObject, sinfo.GetDateTime(entryValue.Name));
                        }
                        else if (field.FieldType.IsSubclassOf(typeof(Enum)) && entryValue.Value is string)
                        {
                            field.SetValue(deserializeObject, Enum.Parse(field.FieldType, (string)entryValue.Value));

                        }
                        else
                        {
                            field.SetValue(deserializeObject, entryValue.Value);
                        }
                    }

                }
            }
            else
            {
                foreach (SerializationEntry entryValue in sinfo)
                {
                    string name = entryValue.Name;
                    // Stored names are camel case, so the first letter is upper-cased to find the
                    // property; for example "fontSize" becomes FontSize.
                    name = name.Substring(0, 1).ToUpper() + name.Substring(1);
                    PropertyInfo property = deserializeObject.GetType().GetProperty(name);
                    // Unknown, read-only and write-only properties are skipped, matching what
                    // CustomSerializer writes.
                    if (property != null && property.CanRead && property.CanWrite)
                    {
                        if (property.PropertyType == typeof(bool))
                        {
                            property.SetValue(deserializeObject, sinfo.GetBoolean(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(Decimal))
                        {
                            property.SetValue(deserializeObject, sinfo.GetDecimal(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(short))
                        {
                            property.SetValue(deserializeObject, sinfo.GetInt16(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(int))
                        {
                            property.SetValue(deserializeObject, sinfo.GetInt32(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(long))
                        {
                            property.SetValue(deserializeObject, sinfo.GetInt64(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(ushort))
                        {
                            property.SetValue(deserializeObject, sinfo.GetUInt16(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(uint))
                        {
                            property.SetValue(deserializeObject, sinfo.GetUInt32(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(ulong))
                        {
                            property.SetValue(deserializeObject, sinfo.GetUInt64(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(byte))
                        {
                            property.SetValue(deserializeObject, sinfo.GetByte(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(double))
                        {
                            property.SetValue(deserializeObject, sinfo.GetDouble(entryValue.Name), null);
                        }
                        else if (property.PropertyType == typeof(DateTime))
                        {
                            property.SetValue(deserializeObject, sinfo.GetDateTime(entryValue.Name), null);
                        }
                        else if (property.PropertyType.IsSubclassOf(typeof(Enum)) && entryValue.Value is string)
                        {
                            property.SetValue(deserializeObject, Enum.Parse(property.PropertyType, (string)entryValue.Value), null);
                        }
                        else
                        {
                            // Before the stored object replaces the property, an ISettingsDefaults
                            // value receives the property's current value through CopyDefaults.
                            object value = entryValue.Value;
                            // copy default values for new settings
                            ISettingsDefaults ds = value as ISettingsDefaults;
                            if (ds != null)
                            {
                                ds.CopyDefaults(property.GetValue(deserializeObject, null));
                            }

                            property.SetValue(deserializeObject, value, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes entries in the layout CustomDeserializer expects, choosing field or property mode
        /// by the same attribute check.
        /// </summary>
        public static void CustomSerializer(object serializeObject, SerializationInfo sinfo, StreamingContext context)
        {
            object[] attributes = serializeObject.GetType().GetCustomAttributes(typeof(ModuleSettingsSerializeFieldsAttribute), true);
            bool serializeFields = (attributes.Length > 0);
            if (serializeFields)
            {
                // Walks from the runtime type up toward object. Fields read on the runtime type
                // get bare names and those read on a base get prefixed names, e.g. a field count
                // read on Base is stored as "Base+count". Inherited non-private fields are also
                // returned on derived types, so they can be written under both a bare and a
                // prefixed name.
                Type ti = serializeObject.GetType();
                string baseType = null;
                while (ti != null)
                {
                    foreach (FieldInfo field in ti.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        attributes = field.GetCustomAttributes(typeof(NonSerializedAttribute), true);
                        if (attributes.Length <= 0)
                        {
                            if (baseType != null)
                            {
                                sinfo.AddValue(baseType + "+" + field.Name, field.GetValue(serializeObject));
                            }
                            else
                            {
                                sinfo.AddValue(field.Name, field.GetValue(serializeObject));
                            }

                        }
                    }

                    // The prefix is updated after moving up, so it always names the type whose
                    // fields are read in the next pass; reaching object ends the walk.
                    ti = ti.BaseType;
                    if (ti == null)
                    {
                        break;
                    }

                    if (ti == typeof(object))
                    {
                        return;
                    }

                    baseType = ti.Name;
                }
            }
            else
            {
                // Only public properties that can be both read and written are stored, under
                // camel-cased names, e.g. FontSize as "fontSize".
                foreach (PropertyInfo property in serializeObject.GetType().GetProperties())
                {
                    if (property.CanRead && property.CanWrite)
                    {
                        string name = property.Name;
                        name = name.Substring(0, 1).ToLower() + name.Substring(1);
                        object value = property.GetValue(serializeObject, null);
                        // A value equal to any DefaultValueAttribute is not written, so on load
                        // the property keeps its constructed value. Equality uses Equals, so a
                        // default of int 0 does not match a long 0 and the value is still written.
                        attributes = property.GetCustomAttributes(typeof(DefaultValueAttribute), true);
                        if (attributes.Length > 0)
                        {
                            bool equalsDefaultValue = false;
                            foreach (DefaultValueAttribute attribute in attributes)
                            {
                                if ((attribute.Value != null && attribute.Value.Equals(value)) ||
                                    (attribute.Value == null && value == null))
                                {
                                    equalsDefaultValue = true;
                                    break;
                                }
                            }

                            if (equalsDefaultValue)
                            {
                                continue;
                            }
                        }
                        sinfo.AddValue(name, value);
                    }
                }
            }
        }

        /// <summary>
        /// Reports modified when either checksum is null, the lengths differ or any byte differs;
        /// only an identical hash counts as unchanged. The GetSettingChecksum call fills the cache
        /// first.
        /// </summary>
        public bool IsSettingChecksumModified(byte[] compareSettingChecksum)
        {
            GetSettingChecksum();
            if (settingChecksum == null || compareSettingChecksum == null)
            {
                return true;
            }
            if (settingChecksum.Length != compareSettingChecksum.Length)
            {
                return true;
            }

            for (int i = 0; i < settingChecksum.Length; i++)
            {
                if (settingChecksum[i] != compareSettingChecksum[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Computes the hash only when the cache is empty. Serializing this object runs
        /// GetObjectData, which clears the field before the new hash is stored, and the result is
        /// reused until the next serialization clears it again.
        /// </summary>
        public byte[] GetSettingChecksum()
        {
            if (settingChecksum == null)
            {
                SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

                // serialization to memory
                BinaryFormatter formatter = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                try
                {
                    formatter.Serialize(ms, this);
                    settingChecksum = sha1.ComputeHash(ms.ToArray());
                }
                finally
                {
                    ms.Dispose();
                    sha1.Dispose();
                }
            }

            return settingChecksum;
        }
    }

    /// <summary>
    /// Marks a settings class for field-based serialization. Inherited lets subclasses keep this
    /// mode, and both CustomSerializer and CustomDeserializer look for it with inheritance enabled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ModuleSettingsSerializeFieldsAttribute : Attribute
    {
        public ModuleSettingsSerializeFieldsAttribute()
        {
        }
    }
}
