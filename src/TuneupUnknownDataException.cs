/*
 * Reports a data type name and decimal value that the tune-up data holds but does not recognise,
 * keeping both for callers alongside the message.
 */
using System;

namespace DORRAVEL.IHearYou.Backup
{
    public class TuneupUnknownDataException : Exception
    {
        public TuneupUnknownDataException(string datatype, decimal value)
            : base($"Tuneup Contains unknown data type {datatype} with value {value}")
        {
            Datatype = datatype;
            Value = value;
        }

        public string Datatype { get; }

        public decimal Value { get; }
    }
}
