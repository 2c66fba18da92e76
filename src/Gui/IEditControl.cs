namespace Quest.Toad.Gui
{
    using System;

    /// <summary>
    /// A control with edit hooks; StatusChanged tells that one of them changed.
    /// </summary>
    public interface IEditControl
    {
        bool IsModified { get; set; }

        event EventHandler StatusChanged;
    }
}
