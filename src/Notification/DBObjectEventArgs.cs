namespace Quest.Toad.Notification
{
    using System;
    using System.Xml;
    using Quest.Toad.Db;
    using Quest.Toad.Trl;

    /// <summary>
    /// Defines event arguments related to database objects.
    /// </summary>
    public sealed class DBObjectEventArgs : EventArgs
    {
        /// <summary>
        /// Connection associated with the event.
        /// </summary>
        public readonly IConnection Connection;

        /// <summary>
        /// TRL associated with the event.
        /// </summary>
        public readonly ITrl Trl;

        /// <summary>
        /// Modification activity associated with the event.
        /// </summary>
        public readonly ObjectActivity Activity;

        /// <summary>
        /// Script for object creation.
        /// </summary>
        public readonly string CreateScript;

        /// <summary>
        /// Script for object alteration.
        /// </summary>
        public readonly string AlterScript;

        /// <summary>
        /// Image before alteration.
        /// </summary>
        public readonly byte[] OriginalImage;

        /// <summary>
        /// Altered image.
        /// </summary>
        public readonly byte[] Image;

        /// <summary>
        /// XML specification of the object.
        /// </summary>
        public readonly XmlElement ObjectData;

        /// <summary>
        /// Initializes a new instance of the <see cref="DBObjectEventArgs"/> class.
        /// </summary>
        /// <param name="trl">The TRL.</param>
        /// <param name="activity">The activity.</param>
        /// <param name="data">The data.</param>
        public DBObjectEventArgs(ITrl trl, ObjectActivity activity, XmlElement data)
        {
            // Reads trl.Connection before anything else, so a null trl throws
            // NullReferenceException. Connection is taken from trl once, here, and does not follow
            // later changes to trl. Scripts and images stay null in this constructor.
            Connection = trl.Connection;
            Trl = trl;
            Activity = activity;
            ObjectData = data;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DBObjectEventArgs"/> class.
        /// </summary>
        /// <param name="trl">The TRL.</param>
        /// <param name="activity">The activity.</param>
        /// <param name="originalScript">The original script.</param>
        /// <param name="createScript">The create script.</param>
        /// <param name="alterScript">The alter script.</param>
        /// <param name="objectData">The object data.</param>
        public DBObjectEventArgs(ITrl trl, ObjectActivity activity, string originalScript, string createScript, string alterScript, XmlElement objectData)
        {
            Connection = trl.Connection;
            Trl = trl;
            Activity = activity;
            // OriginalImage stays null for a null or empty script. Image is never set by this
            // constructor and stays null.
            if (!string.IsNullOrEmpty(originalScript))
            {
                // The script is stored as its UTF-8 bytes, not as text.
                OriginalImage = System.Text.Encoding.UTF8.GetBytes(originalScript);
            }
            CreateScript = createScript;
            AlterScript = alterScript;
            ObjectData = objectData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DBObjectEventArgs"/> class.
        /// </summary>
        /// <param name="trl">The TRL.</param>
        /// <param name="activity">The activity.</param>
        /// <param name="originalImage">The original image.</param>
        /// <param name="image">The image.</param>
        /// <param name="objectData">The object data.</param>
        public DBObjectEventArgs(ITrl trl, ObjectActivity activity, byte[] originalImage, byte[] image, XmlElement objectData)
        {
            Connection = trl.Connection;
            Trl = trl;
            Activity = activity;
            // The arrays are kept by reference, so later changes the caller makes to them are seen
            // by every handler.
            OriginalImage = originalImage;
            Image = image;
            ObjectData = objectData;
        }
    }
}
