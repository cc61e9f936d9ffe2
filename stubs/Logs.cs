// Stand-in for the maker's loyalty library (Mercator.CRIS.Library), which can't be had here: the exception and interaction logs.
namespace Mercator.CRIS.Library
{
    using System;
    using System.Collections.Generic;
    using Mercator.OLTPFx;

    /// <summary>
    /// An exception record.
    /// </summary>
    public class CustomExceptionPublishers
    {
        private string source;
        private string application;

        /// <summary>The exception.</summary>
        public Exception Ex { get; set; }

        /// <summary>Where the exception was met.</summary>
        public string ServerLogDetail { get; set; }

        /// <summary>Reference of the record, given by Save.</summary>
        public int ErrorReferenceNumber { get; private set; }

        /// <summary>
        /// Makes a new exception record.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="application">The application.</param>
        /// <returns>The record.</returns>
        public static CustomExceptionPublishers NewExceptionLog(string source, string application)
        {
            return new CustomExceptionPublishers { source = source, application = application };
        }

        /// <summary>
        /// Records the exception under the next error reference.
        /// </summary>
        public void Save()
        {
            lock (LoyaltyDatabase.Lock)
            {
                ErrorReferenceNumber = ++LoyaltyDatabase.LastErrorReference;
            }

            LoyaltyDatabase.Write("Exception " + ErrorReferenceNumber + " " + source + " " + application + ": " + Ex + ServerLogDetail);
        }
    }

    /// <summary>
    /// An interaction log record.
    /// </summary>
    public class ResInteractiveLog
    {
        /// <summary>Entry type.</summary>
        public string EntryType { get; set; }

        /// <summary>Card number of the member.</summary>
        public string McdCardNo { get; set; }

        /// <summary>Reward code.</summary>
        public string AuthCode { get; set; }

        /// <summary>When the request came.</summary>
        public Queryable<DateTime> StartTime { get; set; }

        /// <summary>When the response was sent.</summary>
        public Queryable<DateTime> EndTime { get; set; }

        /// <summary>The response.</summary>
        public string ResponseSent { get; set; }

        /// <summary>The request.</summary>
        public string MessageRead { get; set; }

        /// <summary>Y when processed.</summary>
        public string Processed { get; set; }

        /// <summary>Y when actioned.</summary>
        public string Actioned { get; set; }

        /// <summary>Originator system.</summary>
        public string OriginatorSystem { get; set; }

        /// <summary>Remarks.</summary>
        public string Remarks { get; set; }
    }

    /// <summary>
    /// A list of interaction log records, saved as one.
    /// </summary>
    public class ResInteractiveLogList_Full : List<ResInteractiveLog>
    {
        /// <summary>
        /// Makes a new list.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The list.</returns>
        public static ResInteractiveLogList_Full NewResInteractiveLogList_Full(string source)
        {
            return new ResInteractiveLogList_Full();
        }

        /// <summary>
        /// Adds a new record.
        /// </summary>
        /// <returns>The record.</returns>
        public ResInteractiveLog AddNew()
        {
            ResInteractiveLog log = new ResInteractiveLog();
            Add(log);
            return log;
        }

        /// <summary>
        /// Writes each record of the list to the console.
        /// </summary>
        public void Save()
        {
            foreach (ResInteractiveLog log in this)
            {
                LoyaltyDatabase.Write(string.Format(
                    "Interaction {0} {1} card {2} auth {3} processed {4} actioned {5} originator {6} from {7:o} to {8:o} request: {9} response: {10}",
                    log.EntryType, log.Remarks, log.McdCardNo, log.AuthCode, log.Processed, log.Actioned, log.OriginatorSystem, log.StartTime.Value, log.EndTime.Value, log.MessageRead, log.ResponseSent));
            }
        }
    }
}
