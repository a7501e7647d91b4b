/*
 * Carries an OpusStatusCode alongside the message, so a catcher can branch on the codec status
 * instead of parsing text.
 */
using POpusCodec.Enums;
using System;

namespace POpusCodec
{
    public class OpusException : Exception
    {
        private OpusStatusCode _statusCode;

        public OpusException(OpusStatusCode statusCode, string message)
            : base(message)
        {
            _statusCode = statusCode;
        }

        public OpusStatusCode StatusCode
        {
            get { return _statusCode; }
        }
    }

}
