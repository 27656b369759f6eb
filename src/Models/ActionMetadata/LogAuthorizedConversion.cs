/*
 * A flat log record made of text fields for type, state, message, machine, address, number, user
 * and input, plus an optional written date.
 */
namespace JalviLor.Models.ActionMetadata
{
    using System;

    public class LogAuthorizedConversion
    {
        public string ConversionType { get; set; }

        public string State { get; set; }

        public string Msg { get; set; }

        public string PCName { get; set; }

        public string Ip { get; set; }

        public string ConversionNumber { get; set; }

        public string Username { get; set; }

        public string InputDesignation { get; set; }

        public Nullable<DateTime> WrittenDate { get; set; }
    }
}
