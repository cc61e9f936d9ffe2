// Stand-in for the maker's entity library (Mercator.CRIS.WebServices.Entities), which can't be had here:
// the library's GetRewardItineraryDetails takes these entities.
namespace Mercator.CRIS.WebServices.Entities
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One flight segment of a reward booking.
    /// </summary>
    public class RewardItineraryDetail
    {
        /// <summary>Flight date.</summary>
        public DateTime FlightDate { get; set; }

        /// <summary>Departure time.</summary>
        public string DepartureTime { get; set; }

        /// <summary>Arrival time.</summary>
        public string ArrivalTime { get; set; }

        /// <summary>Origin airport.</summary>
        public string Origin { get; set; }

        /// <summary>Destination airport.</summary>
        public string Destination { get; set; }

        /// <summary>Airline code.</summary>
        public string AirlineDesignator { get; set; }

        /// <summary>Flight number.</summary>
        public string FlightNumber { get; set; }

        /// <summary>Booking class.</summary>
        public string BookingClass { get; set; }

        /// <summary>Booking status.</summary>
        public string BookingStatus { get; set; }
    }

    /// <summary>
    /// The flight segments of a reward booking.
    /// </summary>
    public class RewardItineraryDetails : List<RewardItineraryDetail>
    {
    }
}
