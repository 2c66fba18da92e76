/*
 * Tests a command result's XML form and its Clone. The XML is expected to carry the default
 * schema, the duration, the exception text, the command as the first child and a Connection
 * element with the connection's options. A clone is expected to match the original value by value
 * while sharing the same connection.
 */
using System;
using System.Xml;
using Host;
using Quest.Toad.Db;
using Xunit;

namespace Framework.Tests
{
    public class CommandResultTests
    {
        [Fact]
        public void TheXmlHoldsTheCommandTheConnectionOptionsAndTheException()
        {
            Connection connection = Ui.NewConnection("scott", "Oracle", "10.2");
            CommandResult result = new CommandResult(connection, null, 3, DateTime.Now, TimeSpan.FromSeconds(2), new InvalidOperationException("boom"), "a.sql", 4, "SCOTT");
            result.Command = "select 1 from dual";

            XmlElement element = result.ToXmlDocument().DocumentElement;
            Assert.Equal("SCOTT", element.GetAttribute("DefaultSchema"));
            // TimeSpan.FromSeconds(2) is expected to appear as hours, minutes and seconds:
            // 00:00:02.
            Assert.Equal("00:00:02", element.GetAttribute("ExecutionDuration"));
            Assert.Contains("boom", element.GetAttribute("Exception"));
            Assert.Equal("select 1 from dual", element.FirstChild.Value);
            XmlElement options = (XmlElement)element.SelectSingleNode("Connection");
            Assert.Equal("scott", options.GetAttribute("Name"));
            // The category comes from the connection Ui.NewConnection builds, and the test expects
            // it to be Development.
            Assert.Equal("Development", options.GetAttribute("Category"));
        }

        [Fact]
        public void ACloneCopiesEveryValue()
        {
            Connection connection = Ui.NewConnection("scott", "Oracle", "10.2");
            CommandResult result = new CommandResult(connection, null, "rows", DateTime.Now, TimeSpan.FromSeconds(1), null, "a.sql", 4, "SCOTT");
            result.Command = "select 1";
            result.Tag = "tag";
            result.ScriptGuid = Guid.NewGuid();

            CommandResult clone = (CommandResult)result.Clone();
            Assert.NotSame(result, clone);
            // Same, not just equal: the clone shares the Connection object rather than copying it.
            Assert.Same(connection, clone.Connection);
            Assert.Equal(result.ToXmlDocument().OuterXml, clone.ToXmlDocument().OuterXml);
            Assert.Equal(new object[] { "rows", "a.sql", 4, "tag", result.ScriptGuid }, new object[] { clone.Result, clone.FileName, clone.Line, clone.Tag, clone.ScriptGuid });
        }
    }
}
