/*
 * Checks the static SQL dictionary. Each named statement holds versions keyed by database type,
 * minimum version and categories, and Sql.String picks the one that best fits a connection. The
 * tests also cover refused lookups and duplicate names, dynamic overrides, and removal. They also
 * cover saving edits to SqlDictionary.xml and reading them back with Init, and deep copies of the
 * dictionary state. Because the dictionary is static, tests that replace it restore the earlier
 * state in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using Quest.Toad.Db;
using Quest.Toad.Plugin;
using Xunit;

namespace Framework.Tests
{
    public class SqlTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test writes any saved dictionary to
        /// its own empty temporary folder.
        /// </summary>
        public SqlTests()
        {
            Plugin.ApplicationDataDirectory = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// The connection name is always "c"; only the database type, version and categories change
        /// the chosen text.
        /// </summary>
        private static Connection Conn(string sqlType, string version, params string[] categories)
        {
            return Ui.NewConnection("c", sqlType, version, categories);
        }

        [Fact]
        public void TheBestTextIsChosenByDatabaseVersionAndCategory()
        {
            // Registering by type and short name lets new Sql(typeof(SqlTests), "Best") find the
            // same entry.
            Sql.Add(typeof(SqlTests), "Best", "objects", "select 9", "Oracle", "9.2");
            Sql sql = new Sql(typeof(SqlTests), "Best");
            sql.Add("select 10", "Oracle", "10.2");
            sql.Add("select rac", "Oracle", "10.2", "RAC");
            sql.Add("select mysql", "MySQL", "5.0");
            sql.Add("select any", Sql.ANY_DATABASE, "");

            Assert.Equal("select 10", sql.String(Conn("Oracle", "10.2")));
            Assert.Equal("select 10", sql.String(Conn("Oracle", "11.1.0.6")));
            // 10.1 is below 10.2, so the lookup falls back to 9.2.
            Assert.Equal("select 9", sql.String(Conn("Oracle", "10.1")));
            // 8.0 is below every stored Oracle version, yet the lowest one, 9.2, is still
            // returned.
            Assert.Equal("select 9", sql.String(Conn("Oracle", "8.0")));
            // The RAC category picks the RAC text for an Oracle 11 connection over the plain 10.2
            // text.
            Assert.Equal("select rac", sql.String(Conn("Oracle", "11", "RAC")));
            // DB2 has no entry of its own, so the ANY_DATABASE text is used.
            Assert.Equal("select any", sql.String(Conn("DB2", "9")));
            // MySQL's only entry, 5.0, is returned even for 4.1.
            Assert.Equal("select mysql", Sql.String(sql.Name, Conn("MySQL", "4.1")));
            // True for Oracle 9.2 because a stored version at or below 9.2 exists. False for MySQL
            // 4.1 because 5.0 is above it, and the any-database entry does not count.
            Assert.True(sql.DoesVersionLessThanExist(Conn("Oracle", "9.2")));
            Assert.False(sql.DoesVersionLessThanExist(Conn("MySQL", "4.1")));
        }

        [Fact]
        public void AnUnsupportedDatabaseIsRefused()
        {
            Sql sql = new Sql("SqlTests.Unsupported", "objects", "select 1", "Oracle", "9.2");
            // With no entry for MySQL and no any-database entry, String throws instead of
            // returning null.
            Assert.Throws<IndexOutOfRangeException>(() => sql.String(Conn("MySQL", "5.0")));
            Assert.False(sql.DoesVersionLessThanExist(Conn("MySQL", "5.0")));
            // A name already in the dictionary cannot be added a second time.
            Assert.Throws<Quest.Toad.Exceptions.BaseException>(() => Sql.Add("SqlTests.Unsupported", "again", "select 2", "Oracle", "9.2"));
        }

        [Fact]
        public void ACategorisedVersionWinsOverThePlainOneOfTheSameVersion()
        {
            Sql.Add("SqlTests.Rac", "objects", "select plain", "Oracle", "9.2");
            // AddVersion adds to a name that already exists. Here the version is the same and only
            // the category differs.
            Sql.AddVersion("SqlTests.Rac", "select rac", "Oracle", "9.2", "RAC");

            Assert.Equal("select rac", Sql.String("SqlTests.Rac", Conn("Oracle", "9.2", "RAC")));
            Assert.Equal("select plain", Sql.String("SqlTests.Rac", Conn("Oracle", "9.2")));
        }

        [Fact]
        public void ADynamicHandlerOverridesTheDictionary()
        {
            Sql sql = new Sql("SqlTests.Dynamic", "objects", "select stored", "Oracle", "9.2");
            // A handler that leaves args.Sql null lets the stored text be used, as the 9.2 case
            // shows.
            DynamicSQLHandler handler = (sender, args) => args.Sql = args.Connection.Version.Version == "10.2" ? "select dynamic" : null;
            sql.DynamicSQLGeneration += handler;

            Assert.Equal("select dynamic", sql.String(Conn("Oracle", "10.2")));
            Assert.Equal("select stored", sql.String(Conn("Oracle", "9.2")));
            sql.DynamicSQLGeneration -= handler;
            Assert.Equal("select stored", sql.String(Conn("Oracle", "10.2")));
        }

        [Fact]
        public void RemovedStatementsAndVersionsAreLeftOut()
        {
            Sql sql = new Sql("SqlTests.Remove", "objects", "select 9", "Oracle", "9.2");
            Sql.SqlVersion version10 = sql.Add("select 10", "Oracle", "10.2");

            // Once 10.2 is gone, a 10.2 connection falls back to 9.2.
            Sql.RemoveVersion(sql.Name, version10);
            Assert.Equal("select 9", sql.String(Conn("Oracle", "10.2")));
            // Removing the statement clears its description and marks it Modified, so the removal
            // is kept as an edit.
            Sql.Remove(sql.Name);
            Assert.Null(sql.Description);
            Assert.True(sql.Modified);
        }

        [Fact]
        public void AnEditSavedWithSaveStateIsReadBackByInit()
        {
            // The live dictionary is saved here and put back in the finally block, so this test's
            // entries do not reach other tests.
            SortedDictionary<string, Sql.StoredSql> saved = Sql.GetDictionaryState();
            try
            {
                Sql sql = new Sql("SqlTests.Saved", "objects", "select 9", "Oracle", "9.2");
                // Add returns the stored version, so setting its Sql edits the dictionary
                // directly.
                sql.Add("select 10", "Oracle", "10.2").Sql = "select edited";
                Sql.SaveState();
                Assert.True(File.Exists(Path.Combine(Plugin.ApplicationDataDirectory, "SqlDictionary.xml")));

                Sql.SetDictionaryState(new SortedDictionary<string, Sql.StoredSql>());
                // After the dictionary is emptied, Init reloads the saved file before the code
                // registers its statements again.
                Sql.Init();
                Sql.Add("SqlTests.Saved", "objects", "select 9", "Oracle", "9.2");
                sql.Add("select 10", "Oracle", "10.2");

                // The edited text read from the file wins over the code text registered again
                // afterwards.
                Assert.Equal("select edited", sql.String(Conn("Oracle", "10.2")));
                Assert.Equal("objects", sql.Description);
                // OriginalSql keeps the text given in code, apart from any edit.
                Assert.Equal("select 9", sql.Versions[0].OriginalSql);
                Assert.True(sql.Modified);
            }
            finally
            {
                Sql.SetDictionaryState(saved);
            }
        }

        [Fact]
        public void ADescriptionEditedOrRemovedInTheFileStaysWhenTheStatementIsRegistered()
        {
            SortedDictionary<string, Sql.StoredSql> saved = Sql.GetDictionaryState();
            try
            {
                Sql.Add("SqlTests.LateEdited", "code text", "select 9", "Oracle", "9.2");
                Sql.Add("SqlTests.LateRemoved", "code text");
                new Sql("SqlTests.LateEdited").Description = "user text";
                Sql.Remove("SqlTests.LateRemoved");
                Sql.SaveState();

                Sql.SetDictionaryState(new SortedDictionary<string, Sql.StoredSql>());
                Sql.Init();
                Sql.Add("SqlTests.LateEdited", "code text", "select 9", "Oracle", "9.2");
                Sql.Add("SqlTests.LateRemoved", "code text");

                // The description edited by the user, read from the file, is kept over the "code
                // text" description passed in again.
                Assert.Equal("user text", new Sql("SqlTests.LateEdited").Description);
                // A statement removed and saved stays removed, with a null description, even after
                // the code registers it again.
                Assert.Null(new Sql("SqlTests.LateRemoved").Description);
            }
            finally
            {
                Sql.SetDictionaryState(saved);
            }
        }

        [Fact]
        public void TheDictionaryStateIsADeepCopy()
        {
            Sql sql = new Sql("SqlTests.State", "objects", "select 9", "Oracle", "9.2");
            SortedDictionary<string, Sql.StoredSql> state = Sql.GetDictionaryState();
            // Changing the copy leaves the live dictionary alone until SetDictionaryState installs
            // the copy.
            state[sql.Name].Versions[0].Sql = "select copy";
            Assert.Equal("select 9", sql.String(Conn("Oracle", "9.2")));

            Sql.SetDictionaryState(state);
            Assert.Equal("select copy", sql.String(Conn("Oracle", "9.2")));
        }

        [Fact]
        public void VersionsCompareByNumberPartByPart()
        {
            // Missing parts count as zero, so 9.2 equals 9.2.0.
            Assert.True(new DatabaseVersion("9.2") == new DatabaseVersion("9.2.0"));
            Assert.True(new DatabaseVersion("10.2.0.4") > new DatabaseVersion("9.2"));
            // Parts compare as numbers, not text, so 10 > 9 in the second part.
            Assert.True(new DatabaseVersion("10.10") > new DatabaseVersion("10.9"));
            // An empty version string is below 0.1.
            Assert.True(new DatabaseVersion("") < new DatabaseVersion(0, 1));
            DatabaseVersion version = new DatabaseVersion("10.2.0.4");
            // ToString gives text that parses back to an equal version.
            Assert.Equal(version, new DatabaseVersion(version.ToString()));
        }
    }
}
