/*
 * Declares an internal exception type that carries only a message.
 */
using System;

namespace ObroVik.SharePoint.Wizard
{
    internal class OBDELIXUnknownAppTypeException : Exception
    {
        /// <summary>
        /// Hands the message to Exception unchanged; no inner exception is kept.
        /// </summary>
        public OBDELIXUnknownAppTypeException(string message) : base (message)
        {}
    }
}
