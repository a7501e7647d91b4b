/*
 * Wraps an inner exception under a fixed message, keeping it as InnerException.
 */
using System;

namespace Wup
{
    class ObjectCreateException : Exception
    {
        public ObjectCreateException(Exception ex)
            : base("ObjectCreateException", ex)
        {
        }
    }
}
