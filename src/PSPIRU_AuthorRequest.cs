namespace Mercator.CRIS.WebServices.Entities
{
    using System.Xml.Serialization;

    /// <summary>
    /// IRU authorization request message.
    /// </summary>
    public class PSPIRU_AuthorRequest
    {
        /// <summary>Transaction context.</summary>
        public PSPIRU_AuthorContextDetails contextDetails;

        /// <summary>Origin of the request.</summary>
        public PSPIRU_AuthorOrigin origin;

        /// <summary>The reservation.</summary>
        public PSPIRU_AuthorPnrInformation pnrInformation;

        /// <summary>One group per passenger.</summary>
        [XmlElement]
        public PSPIRU_AuthorValidationInformationGroup[] validationInformationGroup;
    }

    /// <summary>
    /// Transaction context of an authorization.
    /// </summary>
    public class PSPIRU_AuthorContextDetails
    {
        /// <summary>Status.</summary>
        public PSPIRU_AuthorContextDetailsStatusDetails statusDetails;

        /// <summary>Transaction type.</summary>
        public PSPIRU_AuthorContextDetailsOtherStatusDetails otherStatusDetails;
    }

    /// <summary>
    /// Status of an authorization.
    /// </summary>
    public class PSPIRU_AuthorContextDetailsStatusDetails
    {
        /// <summary>Status indicator.</summary>
        public string indicator;
    }

    /// <summary>
    /// Transaction type of an authorization.
    /// </summary>
    public class PSPIRU_AuthorContextDetailsOtherStatusDetails
    {
        /// <summary>ISS, EXC, VOI or REF.</summary>
        public string indicator;
    }

    /// <summary>
    /// Origin of an authorization.
    /// </summary>
    public class PSPIRU_AuthorOrigin
    {
        /// <summary>Location.</summary>
        public PSPIRU_AuthorOriginLocationDetails locationDetails;
    }

    /// <summary>
    /// Location of the origin of an authorization.
    /// </summary>
    public class PSPIRU_AuthorOriginLocationDetails
    {
        /// <summary>Agent city code.</summary>
        public string trueLocationId;
    }

    /// <summary>
    /// Reservation of an authorization.
    /// </summary>
    public class PSPIRU_AuthorPnrInformation
    {
        /// <summary>Reservation details.</summary>
        public PSPIRU_AuthorPnrInformationReservation reservation;
    }

    /// <summary>
    /// Reservation details of an authorization.
    /// </summary>
    public class PSPIRU_AuthorPnrInformationReservation
    {
        /// <summary>Record locator.</summary>
        public string controlNumber;

        /// <summary>Creation date, ddMMyy.</summary>
        public string date;
    }

    /// <summary>
    /// One passenger of an authorization.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroup
    {
        /// <summary>The passenger's reference.</summary>
        public PSPIRU_AuthorValidationInformationGroupElementTattoo elementTattoo;

        /// <summary>The passenger's name.</summary>
        public PSPIRU_AuthorValidationInformationGroupPassengerDetails passengerDetails;

        /// <summary>Miles and card of the payment.</summary>
        [XmlElement]
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroup[] paymentDataGroup;

        /// <summary>Flight segments.</summary>
        [XmlElement]
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroup[] segmentInformationGroup;

        /// <summary>The earlier certificate and ticket.</summary>
        public PSPIRU_AuthorValidationInformationGroupTicketData ticketData;
    }

    /// <summary>
    /// Passenger reference of an authorization.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupElementTattoo
    {
        /// <summary>Reference.</summary>
        public PSPIRU_AuthorValidationInformationGroupElementTattooReference reference;
    }

    /// <summary>
    /// Passenger reference details of an authorization.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupElementTattooReference
    {
        /// <summary>Reference qualifier.</summary>
        public string qualifier;

        /// <summary>Reference number.</summary>
        public string number;
    }

    /// <summary>
    /// Passenger name of an authorization.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPassengerDetails
    {
        /// <summary>Surname.</summary>
        public PSPIRU_AuthorValidationInformationGroupPassengerDetailsPaxDetails paxDetails;

        /// <summary>Given name.</summary>
        public PSPIRU_AuthorValidationInformationGroupPassengerDetailsOtherPaxDetails otherPaxDetails;
    }

    /// <summary>
    /// Surname of a passenger.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPassengerDetailsPaxDetails
    {
        /// <summary>Surname.</summary>
        public string surname;
    }

    /// <summary>
    /// Given name of a passenger.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPassengerDetailsOtherPaxDetails
    {
        /// <summary>Given name.</summary>
        public string givenName;
    }

    /// <summary>
    /// One payment of a passenger.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroup
    {
        /// <summary>Amounts.</summary>
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroupPaymentData paymentData;

        /// <summary>Form of payment.</summary>
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroupMopInformation mopInformation;
    }

    /// <summary>
    /// Amounts of a payment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroupPaymentData
    {
        /// <summary>Monetary information.</summary>
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroupPaymentDataMonetaryInformation monetaryInformation;
    }

    /// <summary>
    /// Monetary information of a payment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroupPaymentDataMonetaryInformation
    {
        /// <summary>Main amount (AWD, BAL).</summary>
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroupPaymentDataMonetaryInformationMonetaryDetails monetaryDetails;

        /// <summary>Other amount (CNV, PEN).</summary>
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroupPaymentDataMonetaryInformationOtherMonetaryDetails otherMonetaryDetails;
    }

    /// <summary>
    /// Main amount of a payment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroupPaymentDataMonetaryInformationMonetaryDetails
    {
        /// <summary>Amount qualifier.</summary>
        public string typeQualifier;

        /// <summary>Amount in miles.</summary>
        public string amount;
    }

    /// <summary>
    /// Other amount of a payment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroupPaymentDataMonetaryInformationOtherMonetaryDetails
    {
        /// <summary>Amount qualifier.</summary>
        public string typeQualifier;

        /// <summary>Amount in miles.</summary>
        public string amount;
    }

    /// <summary>
    /// Form of payment of a payment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroupMopInformation
    {
        /// <summary>Invoice data.</summary>
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroupMopInformationInvoiceDataGroup invoiceDataGroup;
    }

    /// <summary>
    /// Invoice data of a payment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroupMopInformationInvoiceDataGroup
    {
        /// <summary>Invoice information.</summary>
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroupMopInformationInvoiceDataGroupInvoiceInformation invoiceInformation;
    }

    /// <summary>
    /// Invoice information of a payment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroupMopInformationInvoiceDataGroupInvoiceInformation
    {
        /// <summary>Card and partner.</summary>
        public PSPIRU_AuthorValidationInformationGroupPaymentDataGroupMopInformationInvoiceDataGroupInvoiceInformationFormOfPayment formOfPayment;
    }

    /// <summary>
    /// Card and partner of a payment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupPaymentDataGroupMopInformationInvoiceDataGroupInvoiceInformationFormOfPayment
    {
        /// <summary>Card number of the member.</summary>
        public string customerAccount;

        /// <summary>Partner code.</summary>
        public string merchantCode;
    }

    /// <summary>
    /// One flight segment of a passenger.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroup
    {
        /// <summary>Flight details.</summary>
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetails segmentInformationDetails;

        /// <summary>Booking classes.</summary>
        [XmlElement]
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupBookingClassInformation[] bookingClassInformation;

        /// <summary>Booking status.</summary>
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupStatusCodeDetails statusCodeDetails;
    }

    /// <summary>
    /// Flight details of a segment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetails
    {
        /// <summary>Date and times.</summary>
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsFlightDate flightDate;

        /// <summary>Origin.</summary>
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsBoardPointDetails boardPointDetails;

        /// <summary>Destination.</summary>
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsOffpointDetails offpointDetails;

        /// <summary>Airline.</summary>
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsCompanyDetails companyDetails;

        /// <summary>Flight number.</summary>
        public PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsFlightIdentification flightIdentification;
    }

    /// <summary>
    /// Date and times of a segment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsFlightDate
    {
        /// <summary>Departure date, ddMMyy.</summary>
        public string departureDate;

        /// <summary>Departure time.</summary>
        public string departureTime;

        /// <summary>Arrival time.</summary>
        public string arrivalTime;
    }

    /// <summary>
    /// Origin of a segment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsBoardPointDetails
    {
        /// <summary>Airport code.</summary>
        public string trueLocationId;
    }

    /// <summary>
    /// Destination of a segment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsOffpointDetails
    {
        /// <summary>Airport code.</summary>
        public string trueLocationId;
    }

    /// <summary>
    /// Airline of a segment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsCompanyDetails
    {
        /// <summary>Marketing airline code.</summary>
        public string marketingCompany;
    }

    /// <summary>
    /// Flight number of a segment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupSegmentInformationDetailsFlightIdentification
    {
        /// <summary>Flight number.</summary>
        public string flightNumber;
    }

    /// <summary>
    /// Booking class of a segment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupBookingClassInformation
    {
        /// <summary>Class designator.</summary>
        public string designator;
    }

    /// <summary>
    /// Booking status of a segment.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupSegmentInformationGroupStatusCodeDetails
    {
        /// <summary>Status code.</summary>
        public string statusCode;
    }

    /// <summary>
    /// Earlier certificate and ticket of a passenger.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupTicketData
    {
        /// <summary>The earlier IRU certificate.</summary>
        public PSPIRU_AuthorValidationInformationGroupTicketDataIruCertificate iruCertificate;

        /// <summary>The earlier ticket.</summary>
        public PSPIRU_AuthorValidationInformationGroupTicketDataTicketNumberDetails ticketNumberDetails;
    }

    /// <summary>
    /// Earlier IRU certificate.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupTicketDataIruCertificate
    {
        /// <summary>Certificate details.</summary>
        public PSPIRU_AuthorValidationInformationGroupTicketDataIruCertificateCriteriaDetails criteriaDetails;
    }

    /// <summary>
    /// Details of the earlier IRU certificate.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupTicketDataIruCertificateCriteriaDetails
    {
        /// <summary>The reward code.</summary>
        public string attributeDescription;
    }

    /// <summary>
    /// Earlier ticket.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupTicketDataTicketNumberDetails
    {
        /// <summary>Ticket document.</summary>
        public PSPIRU_AuthorValidationInformationGroupTicketDataTicketNumberDetailsDocumentDetails documentDetails;
    }

    /// <summary>
    /// Earlier ticket document.
    /// </summary>
    public class PSPIRU_AuthorValidationInformationGroupTicketDataTicketNumberDetailsDocumentDetails
    {
        /// <summary>Ticket number.</summary>
        public string number;
    }
}
