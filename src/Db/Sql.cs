/*
 * Keeps a process-wide registry of SQL statements keyed by name, each holding a description and a
 * sorted list of texts per database type, version and optional category. Code registers entries
 * through Add, AddVersion or the registering constructors, while LoadXml overlays edits read from
 * a file; entries and versions keep their registered originals so that Document and SaveState
 * write back only the differences. Sql instances carry just a name and reach the shared data
 * through Internal. String resolves text for a connection by first asking handlers registered
 * under the name, then falling back to Version, which picks the closest match.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

namespace Quest.Toad.Db {
	
	/// <summary>
	/// Handlers receive the Sql being resolved and an args object whose Sql they may set to replace
	/// the stored text.
	/// </summary>
	public delegate void DynamicSQLHandler(Sql sender, DynamicSqlArgs args);
	
	public class DynamicSqlArgs {
		
        private string sql;
        public string Sql {
            get { return sql; }
            set { sql = value; }
        }
		
        public readonly IConnection Connection;
		
        // leave Sql null to use the standard strings
        internal DynamicSqlArgs(IConnection connection) {
            Connection = connection;
		}
	}
	
	public sealed class Sql : IComparable {		
		
		// this version is always supported
		public const string ANY_DATABASE = "Any";
		
		private const char PATH_SEPARATOR = '.';
		
		/// <summary>
		/// One stored text for a database type, version and category; Sql is the current text,
		/// possibly edited from a loaded file, OriginalSql the text code registered, and the
		/// version counts as modified when they differ.
		/// </summary>
		public sealed class SqlVersion : IComparable {
			private string database;
			private DatabaseVersion version;
			private string sql;
			private string originalSql;
		    private string category;
			
			public string Database {
				get { return database; }
			}
			
			public string Sql {
				get { return sql; }
				set { sql = value; }
			}
			
			public string OriginalSql {
				get { return originalSql; }
				set { originalSql = value; }
			}
			
			public DatabaseVersion Version {
				get { return version; }
			}

		    public string Category {
                get { return category; }
		    }

            public SqlVersion(string sql, string database, string version) {
				this.database = database;
				this.version = new DatabaseVersion(version);
				// Both start equal, so a freshly registered version is not modified.
				originalSql = this.sql = sql;
			}

            public SqlVersion(string sql, string database, string version, string sqlcategory)
            {
                this.database = database;
                this.version = new DatabaseVersion(version);
                originalSql = this.sql = sql;
                // An empty category is stored as null, so it matches and sorts like an
                // uncategorized version.
                if ((sqlcategory == null) || (sqlcategory.Length == 0)) 
                    category = null;
                else 
                    category = sqlcategory;
            }
			
			public int CompareTo(object ver) {
				SqlVersion sv = ver as SqlVersion;
			    // Orders by database name, then version, then category; Version scans candidates
			    // in this order from lowest to highest version.
			    int res = database.CompareTo(sv.database);
				if(res == 0) {
                    res = version.CompareTo(sv.version);
					if(res == 0) {
					    // With equal database and version, a null category sorts before a set one;
					    // two nulls compare equal.
					    if (category != null)
					        res = category.CompareTo(sv.category);
					    else
					        if (sv.category != null)
					            res = -1;
					        else
					            res = 0;
					}
				}
				return res;
			}


            /// <summary>
            /// For example, database Any with version 0.0 and no category yields just Any; a
            /// positive version and a category are appended after colons.
            /// </summary>
            public override string ToString()
            {
                string s = database;
                if (version != null && version > new DatabaseVersion(0, 0))
                    s = s + ":" + version.Version;
                if(category != null)
                    s = s + ":" + category;
                return s;
            }
        }
		public string Description {
			get { return Internal.Description; }
			set { Internal.Description = value; }
		}
		
		/// <summary>
		/// Keys come back in the sorted order of the SortedDictionary; this is the dictionary's own
		/// key view, not a copy.
		/// </summary>
		public static ICollection AvailableSql {
			get {
				ICollection tdc;
				lock(dictionary)
					tdc = dictionary.Keys;
				return tdc;
			}
		}
		
		/// <summary>
		/// The stored list itself, so changes made through it alter the shared entry.
		/// </summary>
		public List<SqlVersion> Versions {
			get { return Internal.Versions; }
		}
		
		public bool Modified {
			get {
				return Internal.Modified;
			}
		}
		
		public string Name {
			get { return name; }
		}
		
		/// <summary>
		/// Value for one name: Description and OriginalDescription follow the same
		/// edited-versus-registered scheme as SqlVersion, and OriginalDescription stays null until
		/// code registers the entry.
		/// </summary>
		public sealed class StoredSql {
			public string Description;
			public string OriginalDescription;
			public List<SqlVersion> Versions;
			
			public StoredSql(string Description) {
				OriginalDescription = this.Description = Description;
				Versions = new List<SqlVersion>();
			}
			
			/// <summary>
			/// A version created only by LoadXml has null OriginalSql, so any text it carries
			/// counts as a change.
			/// </summary>
			public bool Modified {
				get {
					if(OriginalDescription != Description)
						return true;
					foreach(SqlVersion sv in Versions)
						if(sv.Sql != sv.OriginalSql)
							return true;
					return false;
				}
			}
			
			/// <summary>
			/// Returns the first version matching database, parsed version and category, or null; a
			/// null category matches only uncategorized versions.
			/// </summary>
			public SqlVersion FindVersion(string database, string version, string category) {
				DatabaseVersion dbver = new DatabaseVersion(version);
				foreach(SqlVersion sv in Versions)
					if(sv.Database == database && sv.Version == dbver && sv.Category == category)
						return sv;
				return null;
			}
		}
		
		// the sorting is done automatically by the storage class
		private static SortedDictionary<string, StoredSql> dictionary = new SortedDictionary<string, StoredSql>();
		
		/// <summary>
		/// Keyed by statement name, not by instance, so subscribing on one Sql object affects every
		/// Sql with the same name.
		/// </summary>
		private static Dictionary<string, DynamicSQLHandler> eventHandlers = new Dictionary<string, DynamicSQLHandler>();

		private string name;
		
		/// <summary>
		/// Creates a handle only; the name is neither checked nor registered, so a later access
		/// throws if nothing registered it.
		/// </summary>
		public Sql(string name) {
			this.name = name;
		}
		
		public Sql(Type type, string name) {
			this.name = type.FullName + '.' + name;
		}
		
        /// <summary>
        /// Registers under the name exactly as given, without a type prefix, and throws if code
        /// already registered it.
        /// </summary>
        public Sql(string name, string description, string sql, string database, string version)
        {
            this.name = name;
            Add(name, description, sql, database, version);
        }

		public Sql(Type type, string name, string description, string sql, string database, string version) {
			this.name = type.FullName + '.' + name;
			Add(this.name, description, sql, database, version);
		}
		
		public Sql(string name, string description) {
			this.name = name;
			Add(this.name, description);
		}
		
		public Sql(Type type, string name, string description) {
			this.name = type.FullName + '.' + name;
			Add(this.name, description);
		}

		/// <summary>
		/// This will add a sql statement to the dictionary
		/// if the name already exists without a description, it will set
		/// the description and sql of the statement
		/// </summary>
		public static void Add(string name, string description, string sql, string database, string version) {
			// Example: a loaded file defined X with an Oracle version; when code then adds X for
			// that database and version, both originals are still null so no error occurs, the
			// code's description and text become the originals, and the file's text stays in Sql,
			// so Modified tells whether the edit differs.
			lock(dictionary) {
				StoredSql stdata;
                SqlVersion ver;
				if (dictionary.ContainsKey(name)) {
					stdata = dictionary[name];
					ver = stdata.FindVersion(database, version, null);
					// A second registration from code is an error, but an entry created by LoadXml
					// has null originals and is filled in instead.
					if(stdata.OriginalDescription != null || (ver != null && ver.OriginalSql != null))
						throw new Exceptions.BaseException(
							string.Format("Tried to add an SQL statement that already existed ({0})", name));
					stdata.OriginalDescription = description;
					FillLoadedDescription(stdata, description);
					if(ver != null)
					{
						ver.OriginalSql = sql;
						// Returning here keeps the text loaded from the file as the current Sql.
						return;
					}
                } else {
					stdata = new StoredSql(description);
					dictionary.Add(name, stdata);
				}
				ver = new SqlVersion(sql, database, version);
				stdata.Versions.Add(ver);
				// Versions a loaded file created may lie on either side of this one.
				stdata.Versions.Sort();
			}
		}

		/// <summary>
		/// The code's description stands where the loaded file left it alone (null); one edited
		/// in the file stays, and one removed there ("") stays removed.
		/// </summary>
		private static void FillLoadedDescription(StoredSql stdata, string description) {
			if(stdata.Description == null)
				stdata.Description = description;
			else if(stdata.Description.Length == 0)
				stdata.Description = null;
		}

		public static void Add(Type type, string name, string description, string sql, string database, string version) {
			Add(type.FullName + '.' + name, description, sql, database, version);
		}
		
		/// <summary>
		/// Same duplicate rule as the versioned Add, without touching versions.
		/// </summary>
		public static void Add(string name, string description) {
			lock(dictionary) {
				StoredSql stdata;
				if (dictionary.ContainsKey(name)) {
					stdata = dictionary[name];
					if(stdata.OriginalDescription != null)
						throw new Exceptions.BaseException(
							string.Format("Tried to add an SQL statement that already existed ({0})", name));
			   		stdata.OriginalDescription = description;
					FillLoadedDescription(stdata, description);
				} else {
					dictionary.Add(name, new StoredSql(description));
				}
	       	}
		}

		public static void Add(Type type, string name, string description) {
			Add(type.FullName + '.' + name, description);
		}
		
		/// <summary>
		/// The entry must already exist. Unlike Add, a matching version raises no error: only its
		/// OriginalSql is replaced, keeping any loaded edit in Sql.
		/// </summary>
		public static SqlVersion AddVersion(string name, string sql, string database, string version, string category) {
			lock(dictionary) {
				if(!dictionary.ContainsKey(name))
					throw new Exceptions.BaseException(string.Format("Tried to add a new version (For {1}:{2}) to an undefined SQL ({0})", name, database, version));
				StoredSql pair = dictionary[name];
				SqlVersion ver = pair.FindVersion(database, version, category);
				if(ver == null) {
					List<SqlVersion> vers = pair.Versions;
					ver = new SqlVersion(sql, database, version, category);
					vers.Add(ver);
					vers.Sort();
				} else
					ver.OriginalSql = sql;
				return ver;
			}
		}
		
		public static SqlVersion AddVersion(string name, string sql, string database, string version) {
			return AddVersion(name, sql, database, version, null);
		}

        public SqlVersion Add(string sql, string database, string version, string category)
        {
			return AddVersion(Name, sql, database, version, category);
		}

        public SqlVersion Add(string sql, string database, string version) {
			return AddVersion(Name, sql, database, version, null);
		}
		
		/// <summary>
		/// The entry stays in the dictionary; only its Description becomes null, which makes it
		/// modified against a registered description and is written out by Document for LoadXml to
		/// restore.
		/// </summary>
		public static void Remove(string name) {
			lock(dictionary) {
				if (!dictionary.ContainsKey(name))
					throw new Exceptions.BaseException(string.Format("Tried to remove non existing SQL ({0})", name));
				dictionary[name].Description = null;
	       	}			
		}

		public static void Remove(Type type, string name) {
			Remove(type.FullName + '.' + name);
		}
		
		/// <summary>
		/// Marks the version removed by nulling its Sql; it stays in the list, Version skips it,
		/// and LoadXml reads its empty saved text back as null.
		/// </summary>
		public static void RemoveVersion(string name, SqlVersion version) {
			lock(dictionary) {
				if (!dictionary.ContainsKey(name))
					throw new Exceptions.BaseException(string.Format("Tried to remove version ({1}:{2}) from non existing SQL ({0})", name, version.Database, version.Version));
				StoredSql pair = dictionary[name];
				// Looked up again through its string form, so the passed object only needs
				// matching fields.
				SqlVersion ver = pair.FindVersion(version.Database, version.Version.ToString(), version.Category);
				if(ver != null)
					ver.Sql = null;
	       	}			
		}

		public static void RemoveVersion(Type type, string name, SqlVersion version) {
			RemoveVersion(type.FullName + '.' + name, version);
		}
        
        /// <summary>
		/// returns whether a version less than or equal exists in the dictionary
        /// </summary>
        public bool DoesVersionLessThanExist(IConnection conn)
        {
            try
            {
                // Version can return a version above the connection's when nothing lower exists,
                // hence this comparison; when nothing matches it throws, which becomes false.
                SqlVersion tmp = Version(conn);
                return tmp.Version <= conn.Version;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }
		
		/// <summary>
		/// This will retrieve the information relative to a SqlVersion
		/// to allow the dictionary to parse original or external information
		/// </summary>
		public SqlVersion Version(IConnection conn) {
			if(Plugin.PluginImplementation.InitSqlFetch != null)
				// use the central place to setup the sql information
				Plugin.PluginImplementation.InitSqlFetch(null);
			
			SqlVersion sv = null;
			StoredSql pair = Internal;

				// Example: with texts for 8.0, 9.0 and 10.0 and a connection at 9.5, 8.0 then 9.0
				// are taken and 10.0 stops the loop, giving 9.0; at 7.0, 8.0 is taken because
				// nothing is held yet and 9.0 stops it. A categorized text counts only when the
				// connection lists that category, and it replaces the uncategorized one of the
				// same version because it sorts after it.
				foreach(SqlVersion tmp in pair.Versions)
					if(tmp.Sql != null && tmp.Database == conn.SqlType) {
						if(tmp.Version > conn.Version && sv != null)
							break;    // if we are over the required version and we have one already, use it!
                        if (tmp.Category != null)
                        {
                            foreach (string category in conn.SqlCategory)
                            {
                                if (category == tmp.Category) sv = tmp;
                            }
                        }
                        else
                            sv = tmp;
					}

				// if we didn't find anything, look for ANY version
				if(sv == null) {
					// Same rules as the first pass, applied to texts registered for every database
					// type.
					foreach(SqlVersion tmp in pair.Versions)
						if(tmp.Sql != null && tmp.Database == ANY_DATABASE) {
							if(tmp.Version > conn.Version && sv != null)
								break;    // if we are over the required version and we have one already, use it!
                            if (tmp.Category != null)
                            {
                                foreach (string category in conn.SqlCategory)
                                {
                                    if (category == tmp.Category) sv = tmp;
                                }
                            }
                            else
                                sv = tmp;
						}
                }
			
				// Neither pass found usable text; DoesVersionLessThanExist catches this exception,
				// and String lets it propagate.
				if(sv == null)
					throw new IndexOutOfRangeException(string.Format("Tried to access unsupported Sql ({0}) for database type ({1})", name, conn.Type));
				
				return sv;
		}
		
		/// <summary>
		/// This will retrieve the best sql statement that
		/// suites a particular connection
		/// </summary>
		public string String(IConnection conn) {
			
			// Every handler in the chain gets the same args object, so the last one to set Sql
			// decides; if all leave it null, the stored text is used.
			lock(this) {
				DynamicSQLHandler handler;
				if(eventHandlers.TryGetValue(name, out handler)) {
                    DynamicSqlArgs args = new DynamicSqlArgs(conn);
					handler(this, args);
					if(args.Sql != null)
						return args.Sql;
				}
			}
			
			return Version(conn).Sql;
		}
		
		/// <summary>
		/// This will hook a method to be called whenever a
		/// sql information is needed for this object
		/// </summary>
    	public event DynamicSQLHandler DynamicSQLGeneration {
			// Handlers are combined into the shared per-name entry, and removing the last one
			// deletes that entry.
			add {
				if(!eventHandlers.ContainsKey(name))
					eventHandlers.Add(name, value);
				else {
					DynamicSQLHandler sqlGen = eventHandlers[name];
					sqlGen += value;
					eventHandlers[name] = sqlGen;
				}
			}
			remove {
				DynamicSQLHandler sqlGen;
				if(eventHandlers.TryGetValue(name, out sqlGen)) {
					sqlGen -= value;
					if(sqlGen == null)
						eventHandlers.Remove(name);
					else
						eventHandlers[name] = sqlGen;
				}
			}
		}
		
		/// <summary>
		/// Throws when the name was never registered or loaded; otherwise returns a new handle,
		/// since instances carry no other state.
		/// </summary>
		public static Sql Get(string name) {
			Sql rets;
			lock(dictionary) {
				if (!dictionary.ContainsKey(name))
					throw new Exceptions.BaseException(string.Format("Tried to access non existing SQL name ({0})", name));
				rets = new Sql(name);
			}
            return rets;
		}
		
		/// <summary>
		/// This will retrieve the best sql statement that
		/// suites a particular connection
		/// </summary>
		public static string String(string name, IConnection conn) {
			return Get(name).String(conn);
		}
		
		public static bool Contains(string name) {
			bool rets;
			lock(dictionary)
				rets = dictionary.ContainsKey(name);
            return rets;				
		}

		public static bool Contains(Type type, string name) {
			return Contains(type.FullName + '.' + name);
		}
		
		/// <summary>
		/// This will create a XmlDocument based on the current state of the sql dictionary
		/// </summary>
		public static XmlDocument Document(bool onlyModified) {
			// Includes every entry and version, or only modified ones; the Description attribute
			// appears only when it differs from the registered one. Returns null when no entry
			// qualifies, which SaveState treats as nothing to keep.
			XmlDocument doc = new XmlDocument();
			XmlElement sql = doc.CreateElement("ToadSql");
			
			bool anyModified = false;
			
			lock(dictionary) {
				foreach(string name in dictionary.Keys) {
					StoredSql stdata = dictionary[name];
					if(!onlyModified || stdata.Modified) {
						anyModified = true;
						XmlElement element = doc.CreateElement("Sql");
						if(stdata.Description != stdata.OriginalDescription)
							element.SetAttribute("Description", stdata.Description);
						element.SetAttribute("Name", name);
						sql.AppendChild(element);
						
						foreach(SqlVersion ver in stdata.Versions) {
							if(!onlyModified || ver.Sql != ver.OriginalSql) {
								XmlElement version = doc.CreateElement("Version");
								version.InnerText = ver.Sql;
								version.SetAttribute("Database", ver.Database);
								version.SetAttribute("Version", ver.Version.ToString());
							    if (ver.Category != null)
                                    version.SetAttribute("Category", ver.Category);
								element.AppendChild(version);
							}
						}
					}
				}

				if(!anyModified)
					return null;
				
				doc.AppendChild(sql);
				return doc;
			}
		}
		
		public static string DefaultFileName {
			get {
				// Reading this property copies the file from the application directory into the
				// application data directory whenever the latter lacks it, so the working copy
				// starts from the shipped contents.
				if(!File.Exists(Path.Combine(Plugin.Plugin.ApplicationDataDirectory, "SqlDictionary.xml")) &&
						File.Exists(Path.Combine(Plugin.Plugin.ApplicationDirectory, "SqlDictionary.xml")))
					File.Copy(Path.Combine(Plugin.Plugin.ApplicationDirectory, "SqlDictionary.xml"),
						Path.Combine(Plugin.Plugin.ApplicationDataDirectory, "SqlDictionary.xml"));
				return Path.Combine(Plugin.Plugin.ApplicationDataDirectory, "SqlDictionary.xml");
			}
		}
		
		/// <summary>
		/// This will save the current Sql Dictionary into a file
		/// </summary>
		public static void SaveState() {
			// Only modified entries are saved; with no edits left the file is deleted, and
			// File.Delete does not fail when it is already absent.
			XmlDocument doc = Document();
			if(doc != null)
				doc.Save(DefaultFileName);
			else
				File.Delete(DefaultFileName);
		}
		
		/// <summary>
		/// This will initialize the status of the sql Dictionary
		/// from a file
		/// </summary>
		public static void Init() {
			if(File.Exists(DefaultFileName)) {
				XmlDocument doc = new XmlDocument();
				// A null resolver stops the load from fetching external resources such as DTDs the
				// file refers to.
				doc.XmlResolver = null;
				doc.Load(DefaultFileName);
				LoadXml(doc);
			}
		}
		
		public static XmlDocument Document() {
			return Document(true);
		}
		
		/// <summary>
		/// This will load the dictionary state from a xml document
		/// </summary>
		public static void LoadXml(XmlDocument doc) {
			lock(dictionary) {
				// Works before or after code registers entries: unknown names get a new entry with
				// null originals, which a later Add fills in, and known ones have their current
				// texts overwritten.
				foreach(XmlElement sql in doc.ChildNodes) {
					if(sql.Name != "ToadSql")
						throw new Exceptions.BaseException(string.Format("Root element of document has an invalid tagname ({0})", sql.Name));
					foreach(XmlElement version in sql.ChildNodes) {
						if(version.Name != "Sql")
							throw new Exceptions.BaseException(string.Format("Invalid element. Expected Sql ({0})", version.Name));
						string name = version.GetAttribute("Name");
						StoredSql stdata;
						if(dictionary.ContainsKey(name))
							stdata = dictionary[name];
						else {
							stdata = new StoredSql(null);
							dictionary.Add(name, stdata);
						}
						if(version.HasAttribute("Description")) {
							stdata.Description = version.GetAttribute("Description");
							// An empty attribute means the description was removed, restoring the
							// null that Remove set. Before code registers the entry it stays empty,
							// so that Add tells a removal from no edit.
							if(stdata.Description.Length == 0 && stdata.OriginalDescription != null)
								stdata.Description = null;
						}
						foreach(XmlElement ver in version.ChildNodes) {
							// define new sql or modify existing one
							string ver_version = ver.GetAttribute("Version");
                            string ver_database = ver.GetAttribute("Database");
						    string ver_category;
                            if (ver.HasAttribute("Category"))
                                ver_category = ver.GetAttribute("Category");
						    else
						        ver_category = null;
                            
							// Loaded versions are appended without sorting; a later Add or
							// AddVersion call sorts them.
							SqlVersion sv = stdata.FindVersion(ver_database, ver_version, ver_category);
							if(sv == null) {
								// A version first seen here has null OriginalSql, so it counts as
								// modified until code registers the same version.
								sv = new SqlVersion(null, ver_database, ver_version, ver_category);
								stdata.Versions.Add(sv);
							}
							sv.Sql = ver.InnerText;
							if(sv.Sql.Length == 0)
								sv.Sql = null;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Builds a deep copy: new entries and versions carrying both current and original texts,
		/// each version rebuilt from its string form.
		/// </summary>
		public static SortedDictionary<string, StoredSql> GetDictionaryState() {
			SortedDictionary<string, StoredSql> rets;
			lock(dictionary) {
				rets = new SortedDictionary<string, StoredSql>();
				foreach(KeyValuePair<string, StoredSql> pair in dictionary) {
					StoredSql value = pair.Value;
					StoredSql newvalue = new StoredSql(value.OriginalDescription);
					newvalue.Description = value.Description;
					foreach(SqlVersion ver in value.Versions) {
						SqlVersion newver = new SqlVersion(ver.OriginalSql, ver.Database, ver.Version.ToString(), ver.Category);
						newver.Sql = ver.Sql;
						newvalue.Versions.Add(newver);
					}
					rets.Add(pair.Key, newvalue);
				}
			}
            return rets;
		}
		
		public static void SetDictionaryState(SortedDictionary<string, StoredSql> obj) {
			// Installs the given dictionary itself rather than a copy, so a snapshot from
			// GetDictionaryState can restore an earlier state, and later changes to that object
			// show through.
			dictionary = obj;
		}
		
		/// <summary>
		/// Every instance property resolves the name here, throwing when it is unregistered.
		/// </summary>
		private StoredSql Internal {
			get {
				StoredSql pair;
				lock(dictionary) {
					if (!dictionary.ContainsKey(name))
						throw new Exceptions.BaseException(string.Format("Tried to access non existing SQL name ({0})", name));
					pair = dictionary[name];
		       	}
		        return pair;
			}
		}

		#region System.Object inherited
		public override string ToString() {
			return Description;
		}
		#endregion
		
		#region IComparable interface
        /// <summary>
        /// Orders by description, not by name.
        /// </summary>
        public int CompareTo(object obj) {
			Sql sql = (Sql)obj;
			return Description.CompareTo(sql.Description);
		}
		#endregion

	}

}
