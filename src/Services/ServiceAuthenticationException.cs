/*
 * Raised for 401 or 403 replies; Content holds the reply body, while Message keeps the base
 * default.
 */
using System;

namespace Welvitia.Services
{
    public class ServiceAuthenticationException : Exception
    {
        public string Content { get; }

        public ServiceAuthenticationException()
        {
        }

        public ServiceAuthenticationException(string content)
        {
            this.Content = content;
        }

    }
}
