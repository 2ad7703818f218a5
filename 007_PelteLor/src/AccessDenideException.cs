/*
 * Wraps a caught exception in its own type, so callers can catch it separately and read back the
 * wrapped error through AppException.
 */
using System;

namespace PelteLor
{
    class AccessDenideException : Exception
    {
        private Exception appException;
        public AccessDenideException(Exception err)
        {
            appException = err;
        }

        public Exception AppException
        {
            get{
                return appException;
            }
        }
    }
}
