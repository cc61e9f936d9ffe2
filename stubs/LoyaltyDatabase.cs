// Stand-in for the loyalty database behind the maker's library, which can't be had here:
// users, members and system parameters are read once from data.xml; bookings are kept in memory; log records are written to the console.
namespace Mercator.CRIS.Library
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    /// <summary>
    /// The in-memory loyalty database.
    /// </summary>
    internal static class LoyaltyDatabase
    {
        /// <summary>Taken by each change, as one transaction.</summary>
        internal static readonly object Lock = new object();

        /// <summary>The seed data: user, member and parameter elements.</summary>
        internal static readonly XElement Seed = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));

        /// <summary>Miles of each member, by card number.</summary>
        internal static readonly Dictionary<string, int> Miles = Seed.Elements("member").ToDictionary(m => (string)m.Attribute("card"), m => (int)m.Attribute("miles"));

        /// <summary>The stored reward bookings.</summary>
        internal static readonly List<RewardBooking> Bookings = new List<RewardBooking>();

        /// <summary>The last reward code given.</summary>
        internal static int LastRewardCode;

        /// <summary>The last error reference given.</summary>
        internal static int LastErrorReference;

        /// <summary>
        /// Tells why a card can't be charged some miles.
        /// </summary>
        /// <param name="cardNumber">Card number of the member.</param>
        /// <param name="miles">Miles asked.</param>
        /// <param name="errorCode">Code of the refusal.</param>
        /// <returns>The refusal, or string.Empty when the member's balance covers the miles.</returns>
        internal static string Refusal(string cardNumber, int miles, out string errorCode)
        {
            int balance;
            errorCode = "1001";
            if (!Miles.TryGetValue(cardNumber, out balance))
            {
                return "Card " + cardNumber + " is not a member's card";
            }

            errorCode = "1002";
            return balance >= miles ? string.Empty : string.Format("Card {0} has a balance of {1} miles, {2} miles asked", cardNumber, balance, miles);
        }

        /// <summary>
        /// Writes a saved record as one line to the console.
        /// </summary>
        /// <param name="record">The record's text.</param>
        internal static void Write(string record)
        {
            Console.WriteLine(Regex.Replace(record, @"\r\n|\n|\r", " "));
        }
    }
}
