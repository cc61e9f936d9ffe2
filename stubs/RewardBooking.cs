// Stand-in for the maker's loyalty library (Mercator.CRIS.Library), which can't be had here: reward bookings.
namespace Mercator.CRIS.Library
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mercator.OLTPFx;

    /// <summary>
    /// A reward booking paid in miles.
    /// </summary>
    public class RewardBooking
    {
        /// <summary>Whether the booking is not stored yet.</summary>
        internal bool IsNew;

        /// <summary>Agent city code.</summary>
        public string AgentCityCode { get; set; }

        /// <summary>Originator system.</summary>
        public string OriginatorSystem { get; set; }

        /// <summary>Record locator of the reservation.</summary>
        public string RecordLocator { get; set; }

        /// <summary>Creation date of the reservation.</summary>
        public DateTime PnrCreationDate { get; set; }

        /// <summary>Passenger name.</summary>
        public string PaxName { get; set; }

        /// <summary>Card number of the member charged.</summary>
        public string ActiveCardNumber { get; set; }

        /// <summary>Partner code.</summary>
        public string PartnerCode { get; set; }

        /// <summary>Whether only a quote is asked.</summary>
        public bool IsQuoteOnly { get; set; }

        /// <summary>Journey type.</summary>
        public string JourneyType { get; set; }

        /// <summary>Redemption activity type.</summary>
        public string RedemptionActivityType { get; set; }

        /// <summary>Bookable activity code.</summary>
        public string BookableActivityCode { get; set; }

        /// <summary>Miles of the award.</summary>
        public int? NumberOfUnits { get; set; }

        /// <summary>Miles of the new reward of an exchange.</summary>
        public int NewRewardMiles { get; set; }

        /// <summary>Penalty of an exchange, in miles.</summary>
        public int? PenaltyInMiles { get; set; }

        /// <summary>Date of the charge.</summary>
        public DateTime PmaDate { get; set; }

        /// <summary>Initialization date.</summary>
        public DateTime InitilizationDate { get; set; }

        /// <summary>Progress status.</summary>
        public string ProgresStatus { get; set; }

        /// <summary>Percentage of the miles refunded.</summary>
        public int MilesRefundPercentage { get; set; }

        /// <summary>Priority level.</summary>
        public int PriorityLevel { get; set; }

        /// <summary>Activity progress status.</summary>
        public string ActivityProgressStatus { get; set; }

        /// <summary>Whether the activity is booked directly.</summary>
        public bool DirectBookableActivity { get; set; }

        /// <summary>Whether the booking comes from an IRU request.</summary>
        public bool IsIRURequest { get; set; }

        /// <summary>Request type.</summary>
        public string RequestType { get; set; }

        /// <summary>Statement description.</summary>
        public string StmtDesc { get; set; }

        /// <summary>Flight segments.</summary>
        public RewardItineraryDetails ItineraryDetails { get; set; }

        /// <summary>Reward code of the booking that an exchange replaces.</summary>
        public int? OldRewardCode { get; set; }

        /// <summary>Ticket number of the booking that an exchange replaces.</summary>
        public string OldTicketNumber { get; set; }

        /// <summary>Reward code, given when the booking is stored.</summary>
        public int RewardCode { get; set; }

        /// <summary>Reward codes of a booking of several rewards.</summary>
        public List<int> RewardCodes { get; set; }

        /// <summary>Ticket number.</summary>
        public string TicketNumber { get; set; }

        /// <summary>Whether the reward is redeemed.</summary>
        public bool RedeemedStatus { get; set; }

        /// <summary>Y when cancelled.</summary>
        public string Cancelled { get; set; }

        /// <summary>PAAR code.</summary>
        public string PAARCode { get; set; }

        /// <summary>Miles given back on cancellation.</summary>
        public decimal RefundPoints { get; set; }

        /// <summary>Code of the error of the last save.</summary>
        public string ErrorCode { get; set; } = string.Empty;

        /// <summary>Message of the error of the last save.</summary>
        public string ErrorMessage { get; set; } = string.Empty;

        /// <summary>Miles that storing this booking charges.</summary>
        internal int Charge
        {
            get { return OldRewardCode.HasValue ? NewRewardMiles + PenaltyInMiles.GetValueOrDefault() : NumberOfUnits.GetValueOrDefault(); }
        }

        /// <summary>
        /// Makes a new booking.
        /// </summary>
        /// <param name="isChild">Whether the booking belongs to a list.</param>
        /// <returns>The booking.</returns>
        public static RewardBooking NewRewardBooking(bool isChild)
        {
            return new RewardBooking { IsNew = true };
        }

        /// <summary>
        /// Tells whether a member's balance covers a redemption.
        /// </summary>
        /// <returns>Whether the balance covers numberOfUnits and penaltyInMiles.</returns>
        public static bool ValidateRedemptionMiles(string authenticationName, int oldRewardCode, int penaltyInMiles, int numberOfUnits, string cardNumber, ref int partnerBalance, ref string errorMessage, ref string smsMessage, string partnerCode)
        {
            string errorCode;
            lock (LoyaltyDatabase.Lock)
            {
                LoyaltyDatabase.Miles.TryGetValue(cardNumber, out partnerBalance);
                string refusal = LoyaltyDatabase.Refusal(cardNumber, numberOfUnits + penaltyInMiles, out errorCode);
                if (refusal != string.Empty)
                {
                    errorMessage = refusal;
                }

                return refusal == string.Empty;
            }
        }

        /// <summary>
        /// Copies the booking.
        /// </summary>
        /// <returns>The copy.</returns>
        internal RewardBooking Copy()
        {
            return (RewardBooking)MemberwiseClone();
        }
    }

    /// <summary>
    /// A list of reward bookings, saved as one.
    /// </summary>
    public class RewardBookings : List<RewardBooking>
    {
        private readonly List<string> brokenRules = new List<string>();

        /// <summary>Whether saving changes the members' balances.</summary>
        public bool IsPMAUpdate { get; set; }

        /// <summary>Whether no rule was broken at the last CheckRules.</summary>
        public bool IsValid
        {
            get { return brokenRules.Count == 0; }
        }

        /// <summary>
        /// Makes a new list.
        /// </summary>
        /// <param name="authenticationName">The user.</param>
        /// <param name="isChild">Whether the list belongs to another object.</param>
        /// <returns>The list.</returns>
        public static RewardBookings NewRewardBookings(string authenticationName, bool isChild)
        {
            return new RewardBookings();
        }

        /// <summary>
        /// Gets copies of the stored bookings of a reward code; the stand-in filters on rewardCode alone.
        /// </summary>
        /// <returns>The bookings.</returns>
        public static RewardBookings GetRewardBookings(Queryable<int> key1, Queryable<int> key2, string text3, Queryable<int> rewardCode, Queryable<long> key5, string text6, Queryable<DateTime> date7, string text8, string text9, string text10, string text11, string text12, string text13, string text14, bool flag15, bool flag16, int number17, bool flag18, string authenticationName)
        {
            RewardBookings bookings = new RewardBookings();
            lock (LoyaltyDatabase.Lock)
            {
                bookings.AddRange(LoyaltyDatabase.Bookings.Where(b => b.RewardCode == rewardCode.Value).Select(b => b.Copy()));
            }

            return bookings;
        }

        /// <summary>
        /// Checks the rules: a new booking needs a card number and miles; a stored one a ticket number.
        /// </summary>
        public void CheckRules()
        {
            brokenRules.Clear();
            foreach (RewardBooking booking in this)
            {
                if (booking.IsNew && string.IsNullOrEmpty(booking.ActiveCardNumber))
                {
                    brokenRules.Add("A card number is required.");
                }

                if (booking.IsNew && booking.NumberOfUnits.GetValueOrDefault() <= 0)
                {
                    brokenRules.Add("The number of units must be above 0.");
                }

                if (!booking.IsNew && string.IsNullOrEmpty(booking.TicketNumber))
                {
                    brokenRules.Add("Reward booking " + booking.RewardCode + " needs a ticket number.");
                }
            }
        }

        /// <summary>
        /// Gets the rules broken at the last CheckRules.
        /// </summary>
        /// <returns>Their descriptions.</returns>
        public IEnumerable<string> GetBrokenRuleDescriptions()
        {
            return brokenRules;
        }

        /// <summary>
        /// Stores the new bookings and charges their members, or stores none when one can't be charged;
        /// keeps the changes of the stored ones and gives the refund points of a cancellation back.
        /// </summary>
        /// <returns>The saved list.</returns>
        public RewardBookings Save()
        {
            lock (LoyaltyDatabase.Lock)
            {
                foreach (IGrouping<string, RewardBooking> card in this.Where(b => b.IsNew).GroupBy(b => b.ActiveCardNumber))
                {
                    string errorCode;
                    string errorMessage = LoyaltyDatabase.Refusal(card.Key, card.Sum(b => b.Charge), out errorCode);
                    if (errorMessage != string.Empty)
                    {
                        ForEach(b => { b.ErrorCode = errorCode; b.ErrorMessage = errorMessage; });
                        return this;
                    }
                }

                foreach (RewardBooking booking in this)
                {
                    if (booking.IsNew)
                    {
                        booking.IsNew = false;
                        booking.RewardCode = ++LoyaltyDatabase.LastRewardCode;
                        LoyaltyDatabase.Bookings.Add(booking.Copy());
                        AddMiles(booking.ActiveCardNumber, -booking.Charge);
                        continue;
                    }

                    RewardBooking stored = LoyaltyDatabase.Bookings.First(b => b.RewardCode == booking.RewardCode);
                    if (stored.Cancelled != "Y" && booking.Cancelled == "Y")
                    {
                        AddMiles(stored.ActiveCardNumber, Convert.ToInt32(booking.RefundPoints));
                    }

                    stored.TicketNumber = booking.TicketNumber;
                    stored.RedeemedStatus = booking.RedeemedStatus;
                    stored.Cancelled = booking.Cancelled;
                    stored.PAARCode = booking.PAARCode;
                    stored.RefundPoints = booking.RefundPoints;
                }
            }

            return this;
        }

        /// <summary>
        /// Adds miles to a member's balance when IsPMAUpdate.
        /// </summary>
        private void AddMiles(string cardNumber, int miles)
        {
            if (IsPMAUpdate)
            {
                LoyaltyDatabase.Miles[cardNumber] += miles;
            }
        }
    }

    /// <summary>
    /// The flight segments of a reward booking, as the library keeps them.
    /// </summary>
    public class RewardItineraryDetails : List<Mercator.CRIS.WebServices.Entities.RewardItineraryDetail>
    {
        /// <summary>
        /// Gets the library's list of the segments.
        /// </summary>
        /// <param name="details">The segments.</param>
        /// <returns>The list.</returns>
        public static RewardItineraryDetails GetRewardItineraryDetails(Mercator.CRIS.WebServices.Entities.RewardItineraryDetails details)
        {
            RewardItineraryDetails list = new RewardItineraryDetails();
            list.AddRange(details);
            return list;
        }
    }
}
