/*
 * Exception that carries only a message and adds nothing beyond Exception.
 */
using System;

namespace Solvavan.Core.Model.Google
{
    public class GoogleAuthenticateException : Exception
    {
        public GoogleAuthenticateException(string message) : base (message)
        {

        }
    }
}
