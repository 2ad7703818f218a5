/*
 * Holds one custom button's settings, namely caption, returned value, help text and the cancel and
 * default flags, as plain fields whose setters do no checking.
 */
namespace ObroVik.Projects.Common
{
   	internal class MessageBoxExButton
    {
		private string _text = null;
		private string _value = null;
		private string _helpText = null;
		private bool _isCancelButton = false;
        /// <summary>
        /// Both flags start false and are independent of each other, so one button can be marked as
        /// cancel and as default at once.
        /// </summary>
        private bool defaultButton = false;

		public string Text 
        {
            get { return _text; }
            set { _text = value; }
        }

		public string Value 
        {
            get { return _value; }
            set { _value = value; }
        }

		public string HelpText 
        {
            get { return _helpText; }
            set { _helpText = value; }
        }

		public bool IsCancelButton 
        {
            get { return _isCancelButton; }
            set { _isCancelButton = value; }
        }

		public bool IsDefaultButton
        {
			get { return defaultButton; }
			set { defaultButton = value; }
		}
    }
}
