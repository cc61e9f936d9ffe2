/*
 * Runs two SOAP operations on reward bookings, an authorization and a later confirmation, for a
 * WCF contract that gives each operation the raw request message and expects the reply to be sent
 * by hand. Each entry point reads the WS-Security username and password, the WS-Addressing headers
 * and the body with XPath. It masks the password in the copy it keeps, deserializes the body into
 * a request entity and checks access through AccessValidation. It then runs RewardAuthorization or
 * RewardConfirmation, serializes the reply with SerializeObjectToXML and sends it through
 * RequestContext.Reply. Per-request state lives in instance fields, which LogInformation writes
 * out when the access record enables logging. Failures are recorded by LogException and become
 * error replies rather than faults.
 */
namespace IRURestInterface
{
    using Mercator.CRIS.Common;
    using Mercator.CRIS.Library;
    using Mercator.CRIS.Library.User;
    using Mercator.CRIS.WebServices.Entities;
    using Mercator.OLTPFx;
    using Mercator.OLTPFx.Settings;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web.Services.Protocols;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// IRU Rest Interface class
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall)]
    public class Cris : ICris
    {
        #region Public field declarations

        /// <summary>
        /// Static, so all per-call instances share it. It is read from the application settings
        /// when the type initializes, and AccessValidation reads it again if it is empty. It is the
        /// source passed to the access-failure log, the interaction log and the failure log inside
        /// LogInformation.
        /// </summary>
        public static string defaultSource = AppSettings.Default.Source.ToString();

        #endregion Public field declarations

        #region Private and Protected field declarations

        /// <summary>
        /// These bracket one request. The start is taken just before the body is deserialized and
        /// the end just after the reply is sent, so the logged interval covers the business work
        /// and the reply.
        /// </summary>
        private Queryable<DateTime> _startTime;
        private Queryable<DateTime> _endTime;
        /// <summary>
        /// Access record returned by the last AccessValidation call; the three flags below are
        /// derived from it.
        /// </summary>
        private WSAccessValidation wsav;
        /// <summary>
        /// These start false on each instance, and with PerCall instancing each request gets a new
        /// one. AccessValidation is the only code that sets them, and it only ever sets them to
        /// true.
        /// </summary>
        private bool _bIsAuthenticatedUser;
        private bool _bIsLoggingEnable;
        private bool _bIsMethodAccess;
        /// <summary>
        /// Either "IRUAUTH" or "IRUCONFRM". It goes to the access check as the method name, labels
        /// failures in LogInformation and is logged as the remarks.
        /// </summary>
        private string _methodCode = string.Empty;
        /// <summary>
        /// Whole request envelope with the password already masked; it is logged as the message
        /// read.
        /// </summary>
        private string _request = string.Empty;
        private string _response = string.Empty;
        /// <summary>
        /// Reward code written to the interaction log. Several steps overwrite it, so the log holds
        /// whichever value was written last in the request.
        /// </summary>
        private string _authCode = string.Empty;
        /// <summary>
        /// Unpadded customer account of the last validation group handled by the authorization
        /// path; it stays empty for confirmations.
        /// </summary>
        private string _cardNumber = string.Empty;
        /// <summary>
        /// Stays "N" unless a business step saves successfully and sets "Y". LogInformation stores
        /// it as both the processed and the actioned flag.
        /// </summary>
        private string _isProcessed = "N";

        #endregion Private and Protected field declarations

        #region GetAuthorization Method

        /// <summary>
        /// The operation returns nothing, and each path below builds its own reply and sends it
        /// with Reply exactly once, then logs if enabled. Envelope parsing and body deserialization
        /// run before any try block, so an exception there leaves the operation without a reply
        /// built here. After that, an access failure replies 9992 or 9991. Business errors reply
        /// with the DBException's own code and message, or with 9999.
        /// </summary>
        void ICris.GetAuthorization()
        {
            // The request message is read both as an object and as its XML text. The text form is
            // what gets parsed and logged.
            System.ServiceModel.Channels.Message reqMsg = System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage;
            string requestXML = System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.ToString();

            // To get header
            System.ServiceModel.Channels.MessageHeaders messageHeaders = reqMsg.Headers;
            System.Xml.XmlDictionaryReader bodyreader = messageHeaders.GetReaderAtHeader(0);
            //Deserialize reqMsg into PSPIRU_AuthorRequest
            PSPIRU_AuthorRequest authorizationRequest;

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the request
            // refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(requestXML);
            // The XPath expressions below use these prefixes. A request matches only if its
            // elements are in exactly these SOAP 1.1, WS-Addressing and WS-Security namespace
            // URIs, whatever prefixes the request itself uses.
            XmlNamespaceManager nsmanager = new XmlNamespaceManager(xmlDoc.NameTable);
            nsmanager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/" );
            nsmanager.AddNamespace("wsa", "http://www.w3.org/2005/08/addressing");
            nsmanager.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");

            // SelectSingleNode returns null for a missing node, and reading InnerText then throws.
            // All five header and body nodes are therefore required for the call to continue.
            String username = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsse:Security/wsse:UsernameToken/wsse:Username", nsmanager).InnerText;
            String password = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsse:Security/wsse:UsernameToken/wsse:Password", nsmanager).InnerText;
            String action = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsa:Action", nsmanager).InnerText;
            String messageID = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsa:MessageID", nsmanager).InnerText;
            // InnerXml of the Body is just the payload element's markup, which is what the
            // XmlSerializer below expects as its root.
            String body = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Body", nsmanager).InnerXml;

            // Keep the password out of the interaction log.
            xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsse:Security/wsse:UsernameToken/wsse:Password", nsmanager).InnerText = "********";
            // Captured after masking, so the logged request shows asterisks while the local
            // password variable still holds the real value read before.
            _request = xmlDoc.OuterXml;
            _startTime = DateTime.Now;
            _isProcessed = "N";
            _methodCode = "IRUAUTH";

            // The body's root element must match the serializer mapping of PSPIRU_AuthorRequest,
            // or Deserialize throws InvalidOperationException.
            XmlSerializer xmlser = new XmlSerializer(typeof(PSPIRU_AuthorRequest));
            XmlReader read = XmlReader.Create(new StringReader(body));
            authorizationRequest = (PSPIRU_AuthorRequest)xmlser.Deserialize(read);

            try
            {
                // The access check only sets flags. Wrong credentials leave _bIsMethodAccess false
                // and lead to the 9992 reply below. Only an exception thrown during the check
                // leads to the 9991 reply.
                AccessValidation(username, password, _methodCode); //Check whether the user has access to the Web Service.
                if (_bIsMethodAccess == false)
                {
                    // The error reply echoes both status indicators from the request and carries
                    // the code and text in its error group.
                    PSPIRU_AuthorReply errorRes = CreateErrorResponse(authorizationRequest, "9992", "User does not have access to this method");
                    string strXML = SerializeObjectToXML(errorRes);

                    XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                    // The serialized reply is wrapped in a message that uses the request's
                    // MessageVersion and the action "POST". The reader is consumed when WCF writes
                    // the message.
                    System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                    // Sending through the request context is how this operation answers, because
                    // the contract method itself returns void.
                    System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                    _endTime = DateTime.Now;
                    _response = strXML;
                    // True only when the login succeeded and the access record has LogEnabled "Y".
                    if (_bIsLoggingEnable)
                    {
                        LogInformation();
                    }

                    return;
                }
            }
            catch (Exception ex)
            {
                // The try also covers building and sending the 9992 reply, so an exception from
                // that path also ends up here.
                LogException(defaultSource, "AccessValidation", ex);

                PSPIRU_AuthorReply errorRes = CreateErrorResponse(authorizationRequest, "9991", "Unable to authenticate user");
                string strXML = SerializeObjectToXML(errorRes);

                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }

                return;
            }

            try
            {
                #region Validate Reward Bookings

                // The username doubles as the authentication name for parameter lookups, booking
                // creation and saves.
                PSPIRU_AuthorReply sucessresp = RewardAuthorization(authorizationRequest, username);
                string strXML = SerializeObjectToXML(sucessresp);

                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);
                // The end time is taken after Reply returns, so the logged duration includes
                // sending the reply.
                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }
                #endregion Validate Reward Bookings
            }
            catch (DBException dbEx)
            {
                // DBException is caught first so that its own number and message reach the caller.
                // A broken-rule failure thrown as DBException(0, text) produces error code "0",
                // with the rule descriptions as free text.
                LogException("IRU", "GetAuthorization", dbEx);
                PSPIRU_AuthorReply errorRes = CreateErrorResponse(authorizationRequest, dbEx.DBErrorNumber.ToString(), dbEx.DBErrorMessage);
                string strXML = SerializeObjectToXML(errorRes);
                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }

            }
            catch (OLTPFxException oltpEx)
            {
                LogException("IRU", "GetAuthorization", oltpEx);

                // Framework exceptions get the generic code 9999, so their details appear only in
                // the exception log.
                PSPIRU_AuthorReply errorRes = CreateErrorResponse(authorizationRequest, "9999", "Unexpected Error");
                string strXML = SerializeObjectToXML(errorRes);
                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }
            }
            catch (Exception ex)
            {
                LogException("IRU", "GetAuthorization", ex);

                // Any other exception, including date or number parse failures inside
                // RewardAuthorization, also replies 9999.
                PSPIRU_AuthorReply errorRes = CreateErrorResponse(authorizationRequest, "9999", "Unexpected Error");
                string strXML = SerializeObjectToXML(errorRes);
                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }
            }
        }

        /// <summary>
        /// Validate the Access for Web Service
        /// </summary>
        /// <param name="authenticationName">The name of the Authentication be used.</param>
        /// <param name="password">Password of the authenticateName.</param>
        /// <param name="methodName">Name of the passing Method.</param>
        private void AccessValidation(string authenticationName, string password, string methodName)
        {
            // Because the field is static, filling it here also fills it for later requests.
            if (string.IsNullOrEmpty(defaultSource))
            {
                defaultSource = AppSettings.Default.Source.ToString();
            }
            // The lookup gets the credentials, the method code and the source.
            wsav = WSAccessValidation.GetWSAccessValidation(authenticationName, password, methodName, defaultSource);
            // Only a non-null record with LoginStatus "S" counts. On any other result all flags
            // stay false, which callers treat as no method access.
            if (wsav != null && wsav.LoginStatus == "S")
            {
                _bIsAuthenticatedUser = true;
                if (wsav.LogEnabled == "Y")
                {
                    _bIsLoggingEnable = true;
                }
                if (wsav.MethodAccess == "Y")
                {
                    _bIsMethodAccess = true;
                }
            }
        }

        /// <summary>
        /// Chooses its work by the request's other-status indicator. "ISS" or "EXC" builds one new
        /// booking per validation group and saves them together. "VOI" or "REF" cancels the
        /// existing bookings that match each group's old certificate. Any other indicator returns
        /// the empty reply created here, which has no context and no error group. Broken business
        /// rules come back as DBException, and other failures come back as a 9999 error reply.
        /// </summary>
        private PSPIRU_AuthorReply RewardAuthorization(PSPIRU_AuthorRequest authorizationRequest, string authenticationName)
        {
            PSPIRU_AuthorReply tran = new PSPIRU_AuthorReply();
            string BookableActivityCode_Activate = string.Empty;
            string BookableActivityCode_Active = string.Empty;
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            // Dates arrive as day, month and two-digit year, so "050324" parses as day 05, month
            // 03, year 24. Other shapes make ParseExact throw FormatException, which reaches the
            // caller's general catch.
            string dateFormat = "ddMMyy";
            // Default originator code, replaced by the IRU_ORIGINATOR_SYSTEM parameter when that
            // parameter exists.
            string OriginatorSystem = "R";

            if (authorizationRequest.contextDetails.otherStatusDetails.indicator == "ISS" ||
                authorizationRequest.contextDetails.otherStatusDetails.indicator == "EXC")
            {
                // The parameter key joins "IRU_", the other-status indicator and the status
                // indicator, so "ISS" with status "A" looks up "IRU_ISSA". The first row's VALUE
                // becomes the bookable activity code, and its Description starts each statement
                // description. With no rows, both stay empty.
                SystemParameters sysParam = SystemParameters.GetSystemParameters("CRIS", "IRU_" + authorizationRequest.contextDetails.otherStatusDetails.indicator + authorizationRequest.contextDetails.statusDetails.indicator, false, authenticationName);
                if (sysParam.Count > 0)
                {
                    BookableActivityCode_Activate = sysParam[0].VALUE;
                    BookableActivityCode_Active = sysParam[0].Description;
                }

                sysParam = SystemParameters.GetSystemParameters("CRIS", "IRU_ORIGINATOR_SYSTEM", false, authenticationName);
                if (sysParam.Count > 0)
                {
                    OriginatorSystem = sysParam[0].VALUE;
                }

                // Receives the out value of CreateRewardBooking, which is always null.
                List<int> rewardCodes = new List<int>();
                // One collection holds a booking for every validation group, so all of them are
                // validated and saved in a single CreateRewardBooking call.
                RewardBookings objreward = RewardBookings.NewRewardBookings(authenticationName, false);
                RewardItineraryDetail itinary;
                int Value = 0;
                string valueString = string.Empty;
                // Reused for each group and cleared after each booking takes its value.
                StringBuilder stmtDesc = new StringBuilder();
                foreach (PSPIRU_AuthorValidationInformationGroup detail in authorizationRequest.validationInformationGroup)
                {
                    RewardBooking objRewardBooking = RewardBooking.NewRewardBooking(true);
                    Mercator.CRIS.WebServices.Entities.RewardItineraryDetails objitinary = new Mercator.CRIS.WebServices.Entities.RewardItineraryDetails();

                    // Filling booking information
                    objRewardBooking.AgentCityCode = authorizationRequest.origin.locationDetails.trueLocationId;
                    // The originator comes from the parameter lookup above, or stays "R".
                    objRewardBooking.OriginatorSystem = OriginatorSystem;
                    objRewardBooking.RecordLocator = authorizationRequest.pnrInformation.reservation.controlNumber;
                    // Every booking in the request shares the PNR's record locator and creation
                    // date.
                    objRewardBooking.PnrCreationDate = DateTime.ParseExact(authorizationRequest.pnrInformation.reservation.date, dateFormat, invariantCulture);
                    // Name is stored as "SURNAME/GIVEN".
                    objRewardBooking.PaxName = detail.passengerDetails.paxDetails.surname + "/" + detail.passengerDetails.otherPaxDetails.givenName;
                    // Only the first payment data group supplies the card. It is left-padded with
                    // zeros to 11 characters, so "12345" becomes "00000012345", and longer values
                    // are kept as they are.
                    objRewardBooking.ActiveCardNumber = detail.paymentDataGroup[0].mopInformation.invoiceDataGroup.invoiceInformation.formOfPayment.customerAccount.PadLeft(11, '0');
                    // The unpadded account is kept for the log and is overwritten by each group,
                    // so the log shows the last group's value.
                    _cardNumber = detail.paymentDataGroup[0].mopInformation.invoiceDataGroup.invoiceInformation.formOfPayment.customerAccount;
                    objRewardBooking.PartnerCode = detail.paymentDataGroup[0].mopInformation.invoiceDataGroup.invoiceInformation.formOfPayment.merchantCode;
                    objRewardBooking.IsQuoteOnly = false;
                    // Journey type, activity type and the flags around it are fixed for every IRU
                    // booking.
                    objRewardBooking.JourneyType = "RT";
                    objRewardBooking.RedemptionActivityType = "FLT";
                    objRewardBooking.BookableActivityCode = BookableActivityCode_Activate;

                    // Every payment group is checked, and a later match overwrites an earlier one.
                    // AWD amounts and CNV other amounts both set the units; within a single group,
                    // CNV wins because it is tested second.
                    foreach (PSPIRU_AuthorValidationInformationGroupPaymentDataGroup item in detail.paymentDataGroup)
                    {
                        if (item.paymentData.monetaryInformation.monetaryDetails.typeQualifier == "AWD")
                        {
                            // Convert.ToInt32 on a string throws FormatException for values such
                            // as "12.5" and returns 0 for null.
                            Value = Convert.ToInt32(item.paymentData.monetaryInformation.monetaryDetails.amount);
                            objRewardBooking.NumberOfUnits = Value;
                        }
                        if (item.paymentData.monetaryInformation.otherMonetaryDetails != null && item.paymentData.monetaryInformation.otherMonetaryDetails.typeQualifier == "CNV")
                        {
                            Value = Convert.ToInt32(item.paymentData.monetaryInformation.otherMonetaryDetails.amount);
                            objRewardBooking.NumberOfUnits = Value;
                        }
                        // A BAL amount gives the new miles balance. A penalty is read only
                        // together with a BAL amount.
                        if (item.paymentData.monetaryInformation.monetaryDetails.typeQualifier == "BAL")
                        {
                            valueString = item.paymentData.monetaryInformation.monetaryDetails.amount;

                            // A leading "N" marks a negative balance, so "N1500" becomes -1500 and
                            // "1500" stays 1500.
                            if (valueString.StartsWith("N"))
                            {
                                Value = -Convert.ToInt32(valueString.Substring(1));
                            }
                            else
                            {
                                Value = Convert.ToInt32(item.paymentData.monetaryInformation.monetaryDetails.amount);
                            }

                            objRewardBooking.NewRewardMiles = Value;

                            if (item.paymentData.monetaryInformation.otherMonetaryDetails != null && item.paymentData.monetaryInformation.otherMonetaryDetails.typeQualifier == "PEN")
                            {
                                objRewardBooking.PenaltyInMiles = Convert.ToInt32(item.paymentData.monetaryInformation.otherMonetaryDetails.amount);
                            }
                        }
                    }

                    // The dates use local server time, and the progress and status values are
                    // fixed for new IRU bookings.
                    objRewardBooking.PmaDate = DateTime.Now;
                    objRewardBooking.InitilizationDate = DateTime.Now;
                    objRewardBooking.ProgresStatus = "ARQ";
                    objRewardBooking.MilesRefundPercentage = 100;
                    objRewardBooking.PriorityLevel = 1;
                    objRewardBooking.ActivityProgressStatus = "COMP";
                    objRewardBooking.DirectBookableActivity = true;


                    // Filling Itinary Information
                    objRewardBooking.IsIRURequest = true;
                    // The request type joins "RED" with the indicator, so it is "REDISS" or
                    // "REDEXC".
                    objRewardBooking.RequestType = "RED" + authorizationRequest.contextDetails.otherStatusDetails.indicator;
                    // The statement description is the activity Description followed by "-" plus
                    // origin and destination for each segment. For example "ABC" with segments AAA
                    // to BBB and BBB to AAA becomes "ABC-AAABBB-BBBAAA".
                    stmtDesc.Append(BookableActivityCode_Active);

                    foreach (PSPIRU_AuthorValidationInformationGroupSegmentInformationGroup item in detail.segmentInformationGroup)
                    {
                        itinary = new RewardItineraryDetail();
                        // Flight dates use the same ddMMyy format as the PNR date.
                        itinary.FlightDate = DateTime.ParseExact(item.segmentInformationDetails.flightDate.departureDate, dateFormat, invariantCulture);
                        itinary.DepartureTime = item.segmentInformationDetails.flightDate.departureTime;
                        itinary.ArrivalTime = item.segmentInformationDetails.flightDate.arrivalTime;
                        itinary.Origin = item.segmentInformationDetails.boardPointDetails.trueLocationId;
                        itinary.Destination = item.segmentInformationDetails.offpointDetails.trueLocationId;
                        itinary.AirlineDesignator = item.segmentInformationDetails.companyDetails.marketingCompany;
                        itinary.FlightNumber = Convert.ToString(item.segmentInformationDetails.flightIdentification.flightNumber);
                        // Only the first booking class of each segment is used.
                        itinary.BookingClass = item.bookingClassInformation[0].designator;
                        itinary.BookingStatus = item.statusCodeDetails.statusCode;
                        stmtDesc.Append("-" + itinary.Origin + itinary.Destination);
                        objitinary.Add(itinary);
                    }

                    objRewardBooking.StmtDesc = stmtDesc.ToString();
                    stmtDesc.Clear();
                    if (objitinary != null)
                    {
                        // The entity list of segments is turned into the library's itinerary type
                        // before it is attached to the booking.
                        objRewardBooking.ItineraryDetails = Mercator.CRIS.Library.RewardItineraryDetails.GetRewardItineraryDetails(objitinary);
                    }
                    // When ticket data is present, the old certificate's reward code, parsed as an
                    // integer, and the old ticket number are attached. The code also becomes
                    // _authCode until the success reply overwrites it.
                    if (detail.ticketData != null)
                    {
                        Value = Convert.ToInt32(detail.ticketData.iruCertificate.criteriaDetails.attributeDescription);
                        objRewardBooking.OldRewardCode = Value;
                        _authCode = Value.ToString();
                        objRewardBooking.OldTicketNumber = detail.ticketData.ticketNumberDetails.documentDetails.number;
                    }

                    
                    objreward.Add(objRewardBooking);
                }
                                        // Success is decided by the first saved booking alone. An
                                        // empty ErrorMessage gives a success reply listing every
                                        // booking, and otherwise that booking's error code and
                                        // message are returned. Rule failures come back as
                                        // DBException, and other exceptions are logged and turned
                                        // into a 9999 reply that is returned rather than thrown.
                                        try
                        {
                            objreward = CreateRewardBooking(objreward, out rewardCodes, authenticationName);
                            if(objreward[0].ErrorMessage == string.Empty)
                            {
                                tran = CreateSuccessResponse(authorizationRequest, objreward);
                                _isProcessed = "Y";
                            }
                            else
                            {
                                tran = CreateErrorResponse(authorizationRequest, objreward[0].ErrorCode, objreward[0].ErrorMessage);
                            }
                        }
                        catch (DBException)
                        {
                            // Rethrown so that GetAuthorization puts the exception's own number
                            // and message in the reply.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            LogException("IRU", "GetAuthorization", ex);
                            tran = CreateErrorResponse(authorizationRequest, "9999", "Unexpected error");
                        }

            }
            // Each validation group is handled and saved separately, and each one overwrites the
            // reply. With several groups the caller receives the last group's outcome, while
            // earlier groups are already saved. A broken rule throws partway through, after the
            // earlier groups have been saved.
            if (authorizationRequest.contextDetails.otherStatusDetails.indicator == "VOI" ||
                authorizationRequest.contextDetails.otherStatusDetails.indicator == "REF")
            {
                int value2;
                RewardBookings objreward2;
                foreach (PSPIRU_AuthorValidationInformationGroup detail in authorizationRequest.validationInformationGroup)
                {
                    // This path requires ticket data on every group. Its certificate code must be
                    // an integer, or an exception ends the request with 9999.
                    value2 = Convert.ToInt32(detail.ticketData.iruCertificate.criteriaDetails.attributeDescription);
                    // Passes the certificate's reward code in the fourth position, leaving the
                    // other typed filters empty; every booking returned is cancelled below.
                    objreward2 = RewardBookings.GetRewardBookings(new Queryable<int>(), new Queryable<int>(), string.Empty, new Queryable<int>(value2),
                            new Queryable<long>(), string.Empty, new Queryable<DateTime>(), string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, true, false, 0, false, authenticationName);
                    // The update flag is set before saving, just as in the booking creation path.
                    objreward2.IsPMAUpdate = true;
                    foreach (var item in objreward2)
                    {
                        item.TicketNumber = detail.ticketData.ticketNumberDetails.documentDetails.number;
                        item.Cancelled = "Y";
                        // Each matched booking gets the new ticket number, the cancelled flag and
                        // the fixed code "RWDER".
                        item.PAARCode = "RWDER";
                        if (detail.paymentDataGroup != null)
                        {
                            foreach (var item1 in detail.paymentDataGroup)
                            {
                                if (item1.paymentData.monetaryInformation.monetaryDetails.typeQualifier == "AWD")
                                {
                                    // Refund points are parsed as decimal here, unlike the integer
                                    // units of the creation path. A CNV other amount overrides
                                    // AWD, and the last payment group wins.
                                    item.RefundPoints = Convert.ToDecimal(item1.paymentData.monetaryInformation.monetaryDetails.amount);
                                }
                                if (item1.paymentData.monetaryInformation.otherMonetaryDetails != null && item1.paymentData.monetaryInformation.otherMonetaryDetails.typeQualifier == "CNV")
                                {
                                    item.RefundPoints = Convert.ToDecimal(item1.paymentData.monetaryInformation.otherMonetaryDetails.amount);
                                }
                                
                            }
                        }
                    }
                    string errorMessage = string.Empty;
                    // Rules are checked before saving. When they fail, their descriptions are
                    // joined one per line and thrown below as DBException(0, ...).
                    objreward2.CheckRules();
                    if (objreward2.IsValid)
                    {
                        try
                        {
                            objreward2 = objreward2.Save();
                            // The success reply lists only the bookings found for this group.
                            tran = CreateSuccessResponse(authorizationRequest, objreward2);
                            _isProcessed = "Y";
                        }
                        catch (Exception ex)
                        {
                            // A save failure is logged and turned into a 9999 reply, and the loop
                            // moves on to the next group.
                            LogException("IRU", "GetAuthorization", ex);
                            tran = CreateErrorResponse(authorizationRequest, "9999", "Unexpected error");
                        }
                    }
                    else
                    {
                        //String builder to show all the error message if exists in RewardBooking.
                        foreach (string strError in objreward2.GetBrokenRuleDescriptions())
                        {
                            errorMessage = errorMessage + strError + "\r\n";
                        }
                    }

                    // This condition will be true if error exists in RewardBookings and throw the exception.
                    if (errorMessage != string.Empty)
                    {
                        throw new DBException(0, errorMessage);
                    }
                }
                    
            }

            // Holds the reply from the last branch taken, or the empty reply created at the start
            // when the indicator matched neither branch.
            return tran;
        }

        /// <summary>
        /// Uses only the first validation group. For "ISS" or "EXC" it marks the bookings that
        /// match that group's certificate as redeemed, stores the ticket number and saves. For
        /// "VOI" or "REF" it writes nothing and reports success. Any other indicator returns an
        /// empty reply with no analysis details. Broken rules are thrown as DBException, which the
        /// caller answers with the fail reply.
        /// </summary>
        private PSPIRU_ConfirmReply RewardConfirmation(PSPIRU_ConfirmRequest confirmationRequest,string authenticationName)
        {
            PSPIRU_ConfirmReply tran = new PSPIRU_ConfirmReply();
            // Parsed before any branch, so a missing group or a non-integer certificate throws.
            // ConfirmationTransaction then answers with the static error page. The value is also
            // the logged auth code.
            int value = Convert.ToInt32(confirmationRequest.validationInformationGroup[0].iruCertificate.criteriaDetails.attributeDescription);
            _authCode = value.ToString();
            if (confirmationRequest.contextDetails.otherStatusDetails.indicator == "ISS" ||
                confirmationRequest.contextDetails.otherStatusDetails.indicator == "EXC")
            {
                RewardBookings objreward = RewardBookings.GetRewardBookings(new Queryable<int>(), new Queryable<int>(), string.Empty, new Queryable<int>(value),
                new Queryable<long>(), string.Empty, new Queryable<DateTime>(), string.Empty, string.Empty, string.Empty,
                string.Empty, string.Empty, string.Empty, string.Empty, true, false, 0, false, authenticationName);
                // Set before saving, in the same way as the authorization paths.
                objreward.IsPMAUpdate = true;
                foreach (var item in objreward)
                {
                    item.TicketNumber = confirmationRequest.validationInformationGroup[0].ticketNumberDetails.documentDetails.number;
                    item.RedeemedStatus = true;
                }


                string errorMessage = string.Empty;
                objreward.CheckRules();
                if (objreward.IsValid)
                {
                    try
                    {
                        // A save failure is logged under the method name "GetAuthorization" and
                        // answered with the fail reply, whose status is "X".
                        objreward = objreward.Save();
                        tran = ConfirmSuccessResponse();
                        _isProcessed = "Y";
                    }
                    catch (Exception ex)
                    {
                        LogException("IRU", "GetAuthorization", ex);
                        tran = ConfirmFailResponse();
                    }
                }
                else
                {
                    //String builder to show all the error message if exists in RewardBooking.
                    foreach (string strError in objreward.GetBrokenRuleDescriptions())
                    {
                        errorMessage = errorMessage + strError + "\r\n";
                    }
                }

                // This condition will be true if error exists in RewardBookings and throw the exception.
                if (errorMessage != string.Empty)
                {
                    // Caught by ConfirmationTransaction, which replies with the fail response, not
                    // with the rule text.
                    throw new DBException(0, errorMessage);
                }
            }
            else if (confirmationRequest.contextDetails.otherStatusDetails.indicator == "VOI" ||
                confirmationRequest.contextDetails.otherStatusDetails.indicator == "REF")
            { //already updated in Transaction above
                // No database update happens on this branch; only the success reply and the
                // processed flag are set.
                tran = ConfirmSuccessResponse();
                _isProcessed = "Y";
            }

            return tran;
        }

        /// <summary>
        /// Validates the whole collection. When it is valid, it sets the update flag and returns
        /// the result of Save, so callers must use the returned collection. When it is invalid, the
        /// broken rule descriptions are joined with CRLF, so rules "A" and "B" give "A\r\nB\r\n".
        /// That text is thrown as DBException(0, ...), so an invalid collection is never returned.
        /// The out list is always set to null.
        /// </summary>
        public RewardBookings CreateRewardBooking(RewardBookings newRewardBookings, out List<int> rewardCodes, string authenticationName)
        {
            rewardCodes = null;
            string errorMessage = string.Empty;

                // Save RewardBooking object.
                newRewardBookings.CheckRules();
                if (newRewardBookings.IsValid)
                {
                    newRewardBookings.IsPMAUpdate = true;
                    newRewardBookings = newRewardBookings.Save();
                }
                //// This errorMessage will be updated if RewardBooking Has any Business Rules.
                else
                {
                    // String Builder help us to agregate all the error messages from RewardBooking.
                    foreach (string strError in newRewardBookings.GetBrokenRuleDescriptions())
                    {
                        errorMessage = errorMessage + strError + "\r\n";
                    }
                }

            // This condition will be true if we have errors from RewardBooking/Enrolment level and we Throw Exception.
            if (errorMessage != string.Empty)
            {
                throw new DBException(0, errorMessage);
            }

            return newRewardBookings;
        }

        /// <summary>
        /// Perform validates if the RewardBookings has error and it will handle the error to calle framework level.
        /// </summary>
        /// <param name="rewardBookingEntities">Passing RewardBookings object.</param>
        /// <param name="authenticationName">The name of the Authorization to pass the senity.</param>
        /// <param name="errMessage">Out parameter to fill the error message</param>
        /// <returns></returns>
        private string ValidateReward(RewardBookings rewardBookingEntities, string authenticationName, out string errMessage)
        {
            // Calls the redemption check for each booking, stopping at the first one that is
            // refused or that yields an SMS message. It returns that SMS text, with the error text
            // in the out parameter. For an empty collection, both are empty.
            string localErrorMessage = string.Empty;
            string smsMessage = string.Empty;
            bool allowedToReedem = false;
            int partnerBalance = 0;
            int oldRewardCode = 0;
            int penaltyInMiles = 0;
            int numberOfUnits = 0;

            // These locals are set only when a value is present. A booking with a null code,
            // penalty or unit count therefore reuses the previous booking's value, or 0 for the
            // first one.
            foreach (var item in rewardBookingEntities)
            {
                if (item.OldRewardCode.HasValue)
                {
                    oldRewardCode = item.OldRewardCode.Value;
                }

                if (item.PenaltyInMiles.HasValue)
                {
                    penaltyInMiles = item.PenaltyInMiles.Value;
                }

                if (item.NumberOfUnits.HasValue)
                {
                    numberOfUnits = item.NumberOfUnits.Value;
                }

                // The partner balance, error text and SMS text are passed by ref, so each call
                // sees what the previous call left in them.
                allowedToReedem = RewardBooking.ValidateRedemptionMiles(
                                                                        authenticationName,
                                                                        oldRewardCode,
                                                                        penaltyInMiles,
                                                                        numberOfUnits,
                                                                        item.ActiveCardNumber,
                                                                        ref partnerBalance,
                                                                        ref localErrorMessage,
                                                                        ref smsMessage,
                                                                        item.PartnerCode);

                // Either a refusal or a non-empty SMS message ends the loop, and later bookings
                // are not checked.
                if (allowedToReedem == false || smsMessage != string.Empty)
                {
                    break;
                }
            }

            errMessage = localErrorMessage;
            return smsMessage;
        }

        /// <summary>
        /// Both confirmation replies carry only analysis details: response type "U", with status
        /// "P" here and "X" in the fail reply.
        /// </summary>
        private PSPIRU_ConfirmReply ConfirmSuccessResponse()
        {
            PSPIRU_ConfirmReply sucessresponse = new PSPIRU_ConfirmReply();
            PSPIRU_ConfirmReplyResponseAnalysisDetails responseAnalysisDetails = new PSPIRU_ConfirmReplyResponseAnalysisDetails();
            responseAnalysisDetails.responseType = "U";
            responseAnalysisDetails.statusCode = "P";
            sucessresponse.responseAnalysisDetails = responseAnalysisDetails;
            return sucessresponse;
        }

        private PSPIRU_ConfirmReply ConfirmFailResponse()
        {
            PSPIRU_ConfirmReply failResponse = new PSPIRU_ConfirmReply();
            PSPIRU_ConfirmReplyResponseAnalysisDetails responseAnalysisDetails = new PSPIRU_ConfirmReplyResponseAnalysisDetails();
            responseAnalysisDetails.responseType = "U";
            responseAnalysisDetails.statusCode = "X";
            failResponse.responseAnalysisDetails = responseAnalysisDetails;
            return failResponse;
        }

        /// <summary>
        /// Echoes the request's two status indicators and adds one certificate group per booking.
        /// The i-th booking is paired by position with the i-th request group's element tattoo. The
        /// request must therefore have at least as many validation groups as the collection has
        /// bookings.
        /// </summary>
        private PSPIRU_AuthorReply CreateSuccessResponse(PSPIRU_AuthorRequest authorizationRequest, RewardBookings objrewards)
        {
            PSPIRU_AuthorReply sucessresponse = new PSPIRU_AuthorReply();
            PSPIRU_AuthorReplyContextDetails contextDetails = new PSPIRU_AuthorReplyContextDetails();
            PSPIRU_AuthorReplyContextDetailsStatusDetails statusDetails = new PSPIRU_AuthorReplyContextDetailsStatusDetails();
            PSPIRU_AuthorReplyContextDetailsOtherStatusDetails otherStatusDetails = new PSPIRU_AuthorReplyContextDetailsOtherStatusDetails();
            statusDetails.indicator = authorizationRequest.contextDetails.statusDetails.indicator;
            otherStatusDetails.indicator = authorizationRequest.contextDetails.otherStatusDetails.indicator;
            contextDetails.statusDetails = statusDetails;
            contextDetails.otherStatusDetails = otherStatusDetails;
            sucessresponse.contextDetails = contextDetails;

            PSPIRU_AuthorReplyValidationInformationGroup[] group = new PSPIRU_AuthorReplyValidationInformationGroup[objrewards.Count];
            int i = 0;
            foreach (var reward in objrewards)
            {
                PSPIRU_AuthorReplyValidationInformationGroup validationInformationGroup = new PSPIRU_AuthorReplyValidationInformationGroup();
                PSPIRU_AuthorReplyValidationInformationGroupElementTattoo elementTattoo = new PSPIRU_AuthorReplyValidationInformationGroupElementTattoo();
                PSPIRU_AuthorReplyValidationInformationGroupElementTattooReference reference = new PSPIRU_AuthorReplyValidationInformationGroupElementTattooReference();
                PSPIRU_AuthorReplyValidationInformationGroupIruCertificate iruCertificate = new PSPIRU_AuthorReplyValidationInformationGroupIruCertificate();
                PSPIRU_AuthorReplyValidationInformationGroupIruCertificateCriteriaDetails criteriaDetails = new PSPIRU_AuthorReplyValidationInformationGroupIruCertificateCriteriaDetails();

                reference.qualifier = authorizationRequest.validationInformationGroup[i].elementTattoo.reference.qualifier;
                reference.number = authorizationRequest.validationInformationGroup[i].elementTattoo.reference.number;
                elementTattoo.reference = reference;
                criteriaDetails.attributeType = "IRU certificate";
                // The certificate value is the booking's single RewardCode, or the first entry of
                // RewardCodes when that list exists.
                if (reward.RewardCodes == null)
                {
                    criteriaDetails.attributeDescription = reward.RewardCode.ToString();
                }
                else
                {
                    criteriaDetails.attributeDescription = reward.RewardCodes[0].ToString();
                }
                // Overwritten for every booking, so the log records the last booking's code.
                _authCode = criteriaDetails.attributeDescription;
                iruCertificate.criteriaDetails = criteriaDetails;
                validationInformationGroup.elementTattoo = elementTattoo;
                validationInformationGroup.iruCertificate = iruCertificate;
                group[i] = validationInformationGroup;
                i++;
            }
            sucessresponse.validationInformationGroup = group;
            
            return sucessresponse;
        }

        /// <summary>
        /// Carries the same context echo as the success reply, plus one error group with the code
        /// and free text and no validation groups. Both indicator objects in the request must be
        /// non-null, because they are read without checks. The qualifier "3", source "L" and
        /// encoding "ZZZ" are fixed for every error.
        /// </summary>
        private PSPIRU_AuthorReply CreateErrorResponse(PSPIRU_AuthorRequest authorizationRequest, string errorCode, string errorMsg)
        {
            PSPIRU_AuthorReply errorResponse = new PSPIRU_AuthorReply();
            PSPIRU_AuthorReplyContextDetails contextDetails = new PSPIRU_AuthorReplyContextDetails();
            PSPIRU_AuthorReplyContextDetailsStatusDetails statusDetails = new PSPIRU_AuthorReplyContextDetailsStatusDetails();
            PSPIRU_AuthorReplyContextDetailsOtherStatusDetails otherStatusDetails = new PSPIRU_AuthorReplyContextDetailsOtherStatusDetails();
            statusDetails.indicator = authorizationRequest.contextDetails.statusDetails.indicator;
            otherStatusDetails.indicator = authorizationRequest.contextDetails.otherStatusDetails.indicator;
            contextDetails.statusDetails = statusDetails;
            contextDetails.otherStatusDetails = otherStatusDetails;
            errorResponse.contextDetails = contextDetails;

            PSPIRU_AuthorReplyErrorGroup errors = new PSPIRU_AuthorReplyErrorGroup();
            PSPIRU_AuthorReplyErrorGroupErrorOrWarningCodeDetails errorOrWarningCodeDetails = new PSPIRU_AuthorReplyErrorGroupErrorOrWarningCodeDetails();
            PSPIRU_AuthorReplyErrorGroupErrorWarningDescription description = new PSPIRU_AuthorReplyErrorGroupErrorWarningDescription();
            PSPIRU_AuthorReplyErrorGroupErrorWarningDescriptionFreeTextDetails freeTextDetails = new PSPIRU_AuthorReplyErrorGroupErrorWarningDescriptionFreeTextDetails();
            PSPIRU_AuthorReplyErrorGroupErrorOrWarningCodeDetailsErrorDetails errorDetails = new PSPIRU_AuthorReplyErrorGroupErrorOrWarningCodeDetailsErrorDetails();
            errorDetails.errorCode = errorCode;
            errorOrWarningCodeDetails.errorDetails = errorDetails;

            freeTextDetails.textSubjectQualifier = "3";
            freeTextDetails.source = "L";
            freeTextDetails.encoding = "ZZZ";
            description.freeText = errorMsg;
            description.freeTextDetails = freeTextDetails;

            errors.errorOrWarningCodeDetails = errorOrWarningCodeDetails;
            errors.errorWarningDescription = description;
            errorResponse.errorGroup = errors;
            return errorResponse;
        }

        /// <summary>
        /// Reads the file named by the StaticError setting as UTF-8 on every call and replaces
        /// every "ERRORMSG" marker with the message, inserted as it is. An empty message becomes
        /// "Unexpected Error". Only ConfirmationTransaction uses it, for access failures and
        /// unexpected exceptions.
        /// </summary>
        private string GetStaticError(string errorMessage)
        {
            string responseString = string.Empty;
            if (errorMessage == string.Empty)
            {
                errorMessage = "Unexpected Error";
            }

            using (System.IO.StreamReader sr = new System.IO.StreamReader(ConfigurationManager.AppSettings["StaticError"], Encoding.UTF8))
            {
                // Read the entire file into a string.
                responseString = sr.ReadToEnd();
                responseString = responseString.Replace("ERRORMSG", errorMessage);
            }

            return responseString;
        }



        /// <summary>
        /// Wraps a serialized reply in a SOAP envelope. The header file is chosen by exact type
        /// match, so other types get no header. Since only the Body and Envelope closing tags are
        /// appended, the header file must open the Envelope and Body itself.
        /// </summary>
        public string SerializeObjectToXML(object item)
        {
            try
            {
                string result1 = string.Empty;
                string headerFile1 = string.Empty;

                if (item.GetType() == typeof(PSPIRU_AuthorReply))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(ConfigurationManager.AppSettings["AuthorizationResponseHeder"], Encoding.UTF8))
                    {
                        // Read the entire file into a string.
                        headerFile1 = sr.ReadToEnd();
                    }

                }
                if (item.GetType() == typeof(PSPIRU_ConfirmReply))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(ConfigurationManager.AppSettings["ConfirmationResponseHeder"], Encoding.UTF8))
                    {
                        // Read the entire file into a string.
                        headerFile1 = sr.ReadToEnd();
                    }
                }
                Type t = item.GetType();
                XmlSerializer ser = new XmlSerializer(t);
                MemoryStream ms = new MemoryStream();
                // The writer with Encoding.UTF8 emits the UTF-8 byte order mark. After decoding,
                // the mark is the first character, which is why the cuts below begin at index 1.
                using (XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    ser.Serialize(writer, item);

                    result1 = new UTF8Encoding().GetString(ms.ToArray());
                    ms.Dispose();

                    // The 38 characters after the mark are the declaration <?xml version="1.0"
                    // encoding="utf-8"?>. That declaration is kept first, the header file is
                    // inserted after it, and the serialized element follows.
                    var header = result1.Substring(1, 38);
                    result1 = result1.Substring(39);
                    result1 = header + headerFile1 + result1 + "</soap:Body></soap:Envelope>";

                    // Removes real line breaks, literal "\n" pairs and every backslash, including
                    // any in field values. The next pattern collapses spaces between tags, so ">
                    // \r\n  <" ends as "><".
                    result1 = Regex.Replace(result1, @"\r\n|\n|\r|\\n|\\", string.Empty);
                    result1 = Regex.Replace(result1, @"> +<", @"><");
                }
                return result1;
            }

            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This function is used to log any exceptions being raised through SOAP exception
        /// </summary>
        /// <param name="source">Name of the input source parameter.</param>
        /// <param name="methodName">Pass the name of the method where the SOAP exception was encountered</param>
        /// <param name="exception">Exception object</param>
        /// <param name="errorMessage">Error message for the exception raised</param>
        /// <returns>return type is SoapException</returns>
        private SoapException LogSoapException(string source, string methodName, Exception exception, out string errorMessage)
        {
            // The message built here gets a trailing ", " from GetExceptionMessage. A failed save
            // of the log entry is ignored. After the SoapException is built, the out message is
            // rewritten to begin with the log's reference number.
            errorMessage = string.Format("{0}. Exception Message: {1}", methodName, GetExceptionMessage(exception));
            CustomExceptionPublishers ep = CustomExceptionPublishers.NewExceptionLog(source, "WEBSERVICES");
            try
            {
                ep.Ex = exception;
                ep.Save();
            }
            catch (Exception)
            {
                // do not change this catch statement.
            }

            SoapException soapException = WebServiceExceptionHelper.RaiseSoapException(methodName, "http://Cris.svc/rewards", errorMessage, Convert.ToString(ep.ErrorReferenceNumber), string.Empty, SoapException.ServerFaultCode);

            errorMessage = string.Format("Error Reference: {0} Description: {1}", ep.ErrorReferenceNumber, errorMessage);

            return soapException;
        }

        /// <summary>
        /// This function is used to log any exceptions being raised through Exception class
        /// </summary>
        /// <param name="source">Name of the input source parameter.</param>
        /// <param name="methodName">Pass the name of the method where the Exception occurred</param>
        /// <param name="exception">Exception object</param>
        private void LogException(string source, string methodName, Exception exception)
        {
            // Only the assignments and Save are guarded, so a failure to record the exception
            // never replaces the caller's own handling. An exception from NewExceptionLog itself
            // still propagates.
            CustomExceptionPublishers ep = CustomExceptionPublishers.NewExceptionLog(source, "IRU-WEBSERVICES");
            try
            {
                ep.Ex = exception;
                // Records the method label and the server's machine name next to the exception.
                ep.ServerLogDetail = Environment.NewLine + " Method Code : " + methodName + Environment.NewLine + " Server Name : " + Environment.MachineName;
                ep.Save();
            }
            catch (Exception)
            {
                // do not change this catch statement.
            }
        }

        /// <summary>
        /// Gets the exception message from innerexception
        /// Call recursive function to fetch all the exception messages
        /// </summary>
        /// <param name="ex">Pass the exception</param>
        /// <returns></returns>
        private string GetExceptionMessage(Exception ex)
        {
            // Walks the inner-exception chain. An outer "A" with inner "B" gives "A, B, ", with
            // one trailing separator from the null at the end.
            if (ex == null)
            {
                return string.Empty;
            }
            return ex.Message + ", " + GetExceptionMessage(ex.InnerException);
        }

        #endregion GetAuthorization Method

        #region ConfirmationTransaction Method

        /// <summary>
        /// Parses, masks, deserializes and checks access in the same order as GetAuthorization.
        /// Access failures and unexpected exceptions reply with the static error file, not a
        /// serialized reply. DBException and OLTPFxException reply with the fail response, status
        /// "X".
        /// </summary>
        void ICris.ConfirmationTransaction()
        {
            System.ServiceModel.Channels.Message reqMsg = System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage;
            string requestXML = System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.ToString();
            //Get Header
            System.ServiceModel.Channels.MessageHeaders messageHeaders = reqMsg.Headers;
            System.Xml.XmlDictionaryReader bodyreader = messageHeaders.GetReaderAtHeader(0);

            //Deserialize reqMsg into PSPIRU_ConfirmRequest

            PSPIRU_ConfirmRequest confirmationRequest;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(requestXML);
            XmlNamespaceManager nsmanager = new XmlNamespaceManager(xmlDoc.NameTable);
            nsmanager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            nsmanager.AddNamespace("wsa", "http://www.w3.org/2005/08/addressing");
            nsmanager.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");

            String username = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsse:Security/wsse:UsernameToken/wsse:Username", nsmanager).InnerText;
            String password = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsse:Security/wsse:UsernameToken/wsse:Password", nsmanager).InnerText;
            String action = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsa:Action", nsmanager).InnerText;
            String messageID = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsa:MessageID", nsmanager).InnerText;
            String body = xmlDoc.SelectSingleNode("/soap:Envelope/soap:Body", nsmanager).InnerXml;

            // Keep the password out of the interaction log.
            xmlDoc.SelectSingleNode("/soap:Envelope/soap:Header/wsse:Security/wsse:UsernameToken/wsse:Password", nsmanager).InnerText = "********";
            _request = xmlDoc.OuterXml;
            _startTime = DateTime.Now;
            _isProcessed = "N";
            _methodCode = "IRUCONFRM";

            XmlSerializer xmlser = new XmlSerializer(typeof(PSPIRU_ConfirmRequest));
            XmlReader read = XmlReader.Create(new StringReader(body));
            confirmationRequest = (PSPIRU_ConfirmRequest)xmlser.Deserialize(read);

            try
            {
                AccessValidation(username, password, _methodCode); //Check whether the user has access to the Web Service.
                if (_bIsMethodAccess == false)
                {
                    // The static error content is sent as the reply body, with the message in
                    // place of its marker.
                    string strXML = GetStaticError("User does not have access to this method");
                    
                    XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                    System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                    System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);
                    
                    _endTime = DateTime.Now;
                    _response = strXML;
                    if (_bIsLoggingEnable)
                    {
                        LogInformation();
                    }

                    return;
                }
            }
            catch (Exception ex)
            {
                // Logged with the shared source and the label "AccessValidation", as in the
                // authorization operation.
                LogException(defaultSource, "AccessValidation", ex);
                string strXML = GetStaticError("Unable to authenticate user");

                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }

                return;
            }

            try
            {
                #region Validate Reward Bookings
                // The username is passed as the authentication name for the booking lookup and the
                // save.
                PSPIRU_ConfirmReply sucessresp = RewardConfirmation(confirmationRequest, username);
                string strXML = SerializeObjectToXML(sucessresp);

                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }
                #endregion Validate Reward Bookings
            }
            catch (DBException dbEx)
            {
                LogException("IRU", "ConfirmTransaction", dbEx);
                // Business-rule failures thrown by RewardConfirmation end here and receive only
                // the "X" status, without the rule text.
                PSPIRU_ConfirmReply errorRes = ConfirmFailResponse();
                string strXML = SerializeObjectToXML(errorRes);
                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }
            }
            catch (OLTPFxException oltpEx)
            {
                LogException("IRU", "ConfirmTransaction", oltpEx);
                PSPIRU_ConfirmReply errorRes = ConfirmFailResponse();
                string strXML = SerializeObjectToXML(errorRes);
                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }
            }
            catch (Exception ex)
            {
                LogException("IRU", "ConfirmTransaction", ex);
                // An empty message makes GetStaticError use "Unexpected Error".
                string strXML = GetStaticError(string.Empty);
                XmlReader xmlRead = XmlReader.Create(new StringReader(strXML));
                System.ServiceModel.Channels.Message replyMsg = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.OperationContext.Current.RequestContext.RequestMessage.Version, "POST", xmlRead);
                System.ServiceModel.OperationContext.Current.RequestContext.Reply(replyMsg);

                _endTime = DateTime.Now;
                _response = strXML;
                if (_bIsLoggingEnable)
                {
                    LogInformation();
                }
            }
        }
        #endregion ConfirmationTransaction Method

        /// <summary>
        /// Writes one interaction record from the per-request fields. It runs after the reply has
        /// been sent, so it cannot change what the client receives. The entry type "IRU" and
        /// originator "R" are fixed, whatever the originator parameter says. Any failure is passed
        /// to LogException and not rethrown.
        /// </summary>
        private void LogInformation()
        {
            try
            {
                ResInteractiveLogList_Full apiLog = ResInteractiveLogList_Full.NewResInteractiveLogList_Full(defaultSource);

                ResInteractiveLog objApiLog = apiLog.AddNew();

                objApiLog.EntryType = "IRU";
                objApiLog.McdCardNo = _cardNumber;
                objApiLog.AuthCode = _authCode;
                objApiLog.StartTime = _startTime;
                objApiLog.EndTime = _endTime;
                objApiLog.ResponseSent = _response;
                objApiLog.MessageRead = _request;
                // The processed and actioned flags both take the same value.
                objApiLog.Processed = _isProcessed;
                objApiLog.Actioned = _isProcessed;
                objApiLog.OriginatorSystem = "R";
                objApiLog.Remarks = _methodCode;
                apiLog.Save();
            }
            catch (Exception ex)
            {
                // The failure is labelled with the current method code, so the exception log shows
                // which operation's interaction record could not be saved.
                LogException(defaultSource, _methodCode, ex);
            }
        }
    }
}
