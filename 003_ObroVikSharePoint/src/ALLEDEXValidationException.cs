/*
 * Exception type that carries only a message, passed on to the base Exception.
 */
namespace ObroVik.SharePoint
{
    #region using
    using System;

    using Microsoft.SharePoint;
    #endregion

    internal class ALLEDEXValidationException : Exception
    {
        public ALLEDEXValidationException(string message) : base(message) {}
    }
}
