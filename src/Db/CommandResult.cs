/*
 * Holds the outcome of running one command against a connection: the command text, its result
 * object, output parameters, timing, any exception, the source file and line, the default schema
 * and a free-form tag. The public constructors chain from the parameterless one, each adding
 * fields, so the start time defaults to the moment of construction and the duration to zero unless
 * a longer overload supplies them. ToXmlDocument renders a summary as XML, and Clone copies
 * through the private all-fields constructor.
 */
using System;
using Quest.FastData;
using System.Data;

namespace Quest.Toad.Db
{
	
	public sealed class CommandResult : ICloneable
	{
		
		private IConnection connection;
		private System.Guid scriptGuid;
		private System.Data.IDataParameter[] outputParameters;
		private object result;
		private string command;
		private string fileName;
		private int line;
		private DateTime executionTime;
		private TimeSpan executionDuration;
		private Exception exception;
		private IFastDataAdapter adapter;
		private string defaultSchema;
        private object tag;
		
		/// <summary>
		/// Takes every field, including the command, script GUID, output parameters and tag that no
		/// public constructor sets; only Clone calls it.
		/// </summary>
		private CommandResult(IConnection connection, IFastDataAdapter adapter, string command, object result, Guid scriptGuid, DateTime executionTime, TimeSpan executionDuration, Exception exception, IDataParameter[] outputParameters, string fileName, int line, string defaultSchema, object tag) {
			this.connection = connection;
			this.adapter = adapter;
			this.command = command;
			this.result = result;
			this.scriptGuid = scriptGuid;
			this.executionTime = executionTime;
			this.executionDuration = executionDuration;
			this.exception = exception;
			this.outputParameters = outputParameters;
			this.fileName = fileName;
			this.line = line;
            this.defaultSchema = defaultSchema;
            this.tag = tag;
		}
		
		public CommandResult() {
			// Local time at construction; overloads that take an execution time overwrite it
			// afterwards, because the chained constructor body runs first.
			executionTime = DateTime.Now;
			executionDuration = new TimeSpan(0);
		}
		
		public CommandResult(IConnection connection) : this() {
			this.connection = connection;
		}
		
		public CommandResult(IConnection connection, IFastDataAdapter adapter) : this(connection)
		{
			this.adapter = adapter;
		}
		public CommandResult(IConnection connection, IFastDataAdapter adapter, object result) : this(connection, adapter) {
			this.result = result;
		}
		
		public CommandResult(IConnection connection, IFastDataAdapter adapter, object result, DateTime executionTime, TimeSpan executionDuration) : this(connection, adapter, result) {
			this.executionTime = executionTime;
			this.executionDuration = executionDuration;
		}
		
		/// <summary>
		/// Command, script GUID, output parameters and tag stay at their defaults here and must be
		/// set through the properties.
		/// </summary>
		public CommandResult(IConnection connection, IFastDataAdapter adapter, object result, DateTime executionTime, TimeSpan executionDuration, Exception exception, string fileName, int line, string defaultSchema) : this (connection, adapter, result, executionTime, executionDuration) {
			this.exception = exception;
			this.fileName = fileName;
			this.line = line;
            this.defaultSchema = defaultSchema;
		}

        public string DefaultSchema
        {
            get { return defaultSchema;}
            set { defaultSchema = value;}
        }
		public IConnection Connection 
		{
			get { return connection;}
			set { connection = value;}
		}
		
		public IFastDataAdapter Adapter
		{
			get { return adapter;}
			set { adapter = value;}
		}

		public string Command
		{
			get { return command;}
			set { command = value;}
		}
		
		public string FileName
		{
			get {return fileName;}
			set { fileName = value;}
		}
		
		public int Line
		{
			get { return line;}
			set { line = value;}
		}
	
		public object Result
		{
			get { return result; }
			set { result = value; }
		}

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

		public Guid ScriptGuid
		{
			get {return scriptGuid; }
			set { scriptGuid = value; }
		}
		
		public System.Data.IDataParameter[] OutputParameters
		{
			get { return outputParameters; }
			set { outputParameters = value; }
		}

		public DateTime ExecutionTime
		{
			get { return executionTime; }
			set { executionTime = value; }
		}
		
		public TimeSpan ExecutionDuration
		{
			get { return executionDuration; }
			set { executionDuration = value; }
		}

		public Exception Exception
		{
			get { return exception;}
			set { exception = value;}
		}

		/// <summary>
		/// Builds a CommandResult root with timing and schema attributes, the command as its text,
		/// the connection options as child XML and, when one was recorded, the exception text as an
		/// attribute.
		/// </summary>
		public System.Xml.XmlDocument ToXmlDocument() {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement el = doc.CreateElement("CommandResult");
            doc.AppendChild(el);
            // DateTime.ToString uses the current culture, so the timestamp text depends on locale.
            el.SetAttribute("ExecutionTime", executionTime.ToString());
            el.SetAttribute("ExecutionDuration", executionDuration.ToString());
            el.SetAttribute("DefaultSchema", defaultSchema);
            // Set before the options fragment is appended, because assigning InnerText replaces
            // all child nodes and would discard it.
            el.InnerText = command;
            if (connection != null) { 
                System.Xml.XmlDocumentFragment fragment = doc.CreateDocumentFragment();
                // The options XML is parsed into this document here and must be well-formed, or
                // the assignment throws.
                fragment.InnerXml = connection.ConnectOptions.Xml;
                doc.DocumentElement.AppendChild(fragment);
            }
            if (exception != null) {
                el.SetAttribute("Exception", exception.ToString());
            }
            return doc;
        }

        public object Clone()
        {
            // A shallow copy: both instances refer to the same connection, adapter, result,
            // exception, tag and output-parameter array, so changing an element of that array
            // shows in both.
            return new CommandResult(connection, adapter, command, result, scriptGuid, executionTime, executionDuration, exception, outputParameters, fileName, line, defaultSchema, tag);
        }
    }
}
