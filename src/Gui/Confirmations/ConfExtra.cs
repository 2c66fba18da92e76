/*
 * Holds one extra confirmation parameter, either a text or a control; each constructor sets only
 * one, leaving the other null.
 */
using System.Windows.Forms;
using Quest.Toad.Plugin;
using Quest.Toad.Settings;

namespace Quest.Toad.Gui.Confirmations
{
	public class ConfExtra : ConfParam
	{
		private readonly string text;
		private readonly Control control;

	    public string Text
	    {
		    get { return text; }
	    }

	    public Control Control
	    {
		    get { return control; }
	    }

	    public ConfExtra(string text)
		{
			this.text = text;
		}
		public ConfExtra(Control control)
		{
			this.control = control;
		}
	}
}
