using System;

namespace DORRAVEL.IHearYou.Backup
{
    /// <summary>
    /// Thrown when a tuneup file cannot be read or used, naming the parameter that was at fault.
    /// </summary>
    public class InvalidTuneupException : ArgumentException
    {
        public InvalidTuneupException(string message, string paramName)
            : base(message, paramName)
        {
        }
    }
}
