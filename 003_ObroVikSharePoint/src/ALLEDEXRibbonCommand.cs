/*
 * Keeps four values set together in one constructor call. The two scripts and the descriptor can
 * be replaced later, while the identifier cannot.
 */
namespace ObroVik.SharePoint
{
    internal class ALLEDEXRibbonCommand
    {
        private string enabledStatement;
        private string handlerStatement;
        private string id;

        public string EnabledStatement
        {
            get => enabledStatement;
            set => enabledStatement = value;
        }

        public string HandlerStatement
        {
            get => handlerStatement;
            set => handlerStatement = value;
        }

        public string Id
        {
            get => id;
            // The setter is private, so after construction no code outside this class can change
            // Id.
            private set => id = value;
        }

        public ALLEDEXRibbonDescriptor Descriptor = null;

        /// <summary>
        /// No argument is checked, so null or empty values are stored as given.
        /// </summary>
        public ALLEDEXRibbonCommand(string id, string handlerStatement, string enabledStatement, ALLEDEXRibbonDescriptor descriptor)
        {
            Id = id;

            HandlerStatement = handlerStatement;

            EnabledStatement = enabledStatement;

            Descriptor = descriptor;
        }
    }
}
