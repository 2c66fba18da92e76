namespace Quest.Toad.Gui.Confirmations
{
	/// <summary>
	/// The buttons that a confirmation offers.
	/// </summary>
	public enum ConfirmationButtons
	{
		OnlyYesNoCancel
	}
}
