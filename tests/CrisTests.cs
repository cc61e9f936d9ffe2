/*
 * Tests the Cris service end to end by hosting it once per test class and posting hand-built SOAP
 * envelopes to it over HTTP. Helpers compose the XML from the inside out: Payment builds payment
 * groups, Passenger wraps them with a fixed segment and an optional earlier certificate, Request
 * or Confirm wraps passengers into a body, and Post adds the security header and sends it. Values
 * reads replies by element name. All tests share one host and the static LoyaltyDatabase, so
 * bookings and balance changes made by one test stay in place for the tests that run after it.
 */
namespace IRURestInterface.Tests
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.ServiceModel.Web;
    using System.Threading;
    using System.Xml;
    using Mercator.CRIS.Library;
    using Mercator.OLTPFx;
    using Xunit;

    /// <summary>
    /// Posts SOAP envelopes to Cris, hosted as Program hosts it, and reads the envelopes that come back.
    /// </summary>
    public class CrisTests : IClassFixture<CrisTests.Host>
    {
        /// <summary>
        /// Password of the IRUAGENT user. It is sent by every Authorize call, and the logging test
        /// checks that it never reaches the console.
        /// </summary>
        private const string AgentPassword = "Agent#2026";
        /// <summary>
        /// Card used for issues that are expected to succeed.
        /// </summary>
        private const string Card = "12345678";
        /// <summary>
        /// Card whose balance one test tracks and another test overdraws. Only
        /// ExchangeAndRefundReadTheirOwnPaymentGroup changes it, because the other issue on this
        /// card is refused.
        /// </summary>
        private const string SmallCard = "23456789";

        /// <summary>
        /// Issue for two passengers: one certificate each, under the passenger's tattoo, and each booking with its own segment alone.
        /// </summary>
        [Fact]
        public void IssueGivesEachPassengerACertificate()
        {
            // Two passengers charge the same card in one request, so together they take 3000 miles
            // from Card.
            XmlDocument reply = Authorize("ISS", Passenger("1", Payment(Card, "AWD", 1000)), Passenger("2", Payment(Card, "AWD", 2000)));

            Assert.Equal(new[] { "1", "2" }, Values(reply, "number"));
            string[] certificates = Values(reply, "attributeDescription");
            Assert.Equal(2, certificates.Distinct().Count());
            // GetRewardBookings matches only the reward code, so the certificate text must parse
            // as an int. The outer Single needs exactly one stored booking, and Assert.Single
            // needs that booking to hold exactly one segment.
            Assert.Single(RewardBookings.GetRewardBookings(new Queryable<int>(), new Queryable<int>(), string.Empty, new Queryable<int>(Convert.ToInt32(certificates[1])), new Queryable<long>(), string.Empty,
                new Queryable<DateTime>(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, true, false, 0, false, "IRUAGENT").Single().ItineraryDetails);
        }

        /// <summary>
        /// Void of a certificate just issued: the same certificate back.
        /// </summary>
        [Fact]
        public void VoidGivesTheCertificateBack()
        {
            string certificate = Issue(Card, 1000);

            XmlDocument reply = Authorize("VOI", Passenger("1", Payment(Card, "AWD", 1000), certificate));

            Assert.Equal(new[] { certificate }, Values(reply, "attributeDescription"));
        }

        /// <summary>
        /// Exchange charges BAL + PEN of its own group, and void and refund give back the CNV or AWD of their own group, not the first group's amounts.
        /// </summary>
        [Fact]
        public void ExchangeAndRefundReadTheirOwnPaymentGroup()
        {
            string oldCertificate = Issue(Card, 1000);

            // The first payment group asks 25000 AWD and the second asks BAL 4000 with PEN 1000.
            // Only the second group's 5000 should be charged.
            XmlDocument exchange = Authorize("EXC", Passenger("1", Payment(SmallCard, "AWD", 25000) + Payment(SmallCard, "BAL", 4000, "PEN", 1000), oldCertificate));
            string certificate = Values(exchange, "attributeDescription").Single();
            // CNV 3000 sits in the second group, behind a TOT of 0 in the first.
            XmlDocument voidReply = Authorize("VOI", Passenger("1", Payment(SmallCard, "AWD", 25000) + Payment(SmallCard, "TOT", 0, "CNV", 3000), certificate));
            // Issues 2000 more on SmallCard, then refunds them with AWD 2000, which is again in
            // the second group.
            Authorize("REF", Passenger("1", Payment(SmallCard, "TOT", 0) + Payment(SmallCard, "AWD", 2000), Issue(SmallCard, 2000)));
            // Asks more than any balance here can cover, so the refusal text reports the current
            // balance without charging anything.
            XmlDocument balance = Authorize("ISS", Passenger("1", Payment(SmallCard, "AWD", 99999)));

            Assert.Equal(new[] { certificate }, Values(voidReply, "attributeDescription"));
            // Read from their own groups, the steps move the balance by -5000 + 3000 - 2000 + 2000
            // = -2000. If any step had read the first group instead, the total would differ from
            // the expected figure.
            Assert.Contains("balance of 8000 miles", Values(balance, "freeText").Single());
        }

        /// <summary>
        /// Confirmation of an issue with its ticket number, then of a void: both processed.
        /// </summary>
        [Fact]
        public void ConfirmationIsProcessed()
        {
            string certificate = Issue(Card, 1000);

            // The same ticket number is confirmed for the issue and then for the void of one
            // certificate.
            Assert.Equal("P", Values(Confirm("IRUAGENT", AgentPassword, "ISS", certificate, "1251234567890"), "statusCode").Single());
            Assert.Equal("P", Values(Confirm("IRUAGENT", AgentPassword, "VOI", certificate, "1251234567890"), "statusCode").Single());
        }

        /// <summary>
        /// A call by a user whose calls are logged leaves an interaction log record with the password masked.
        /// </summary>
        [Fact]
        public void InteractionLogMasksThePassword()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Redirects the process-wide console, where LoyaltyDatabase.Write puts each log record
            // as a single line.
            Console.SetOut(output);
            try
            {
                Issue(Card, 1000);
                // Polls up to 50 times at 100 ms each, about five seconds, for a line containing
                // Interaction. It stops as soon as one appears, since the record may land after
                // the reply.
                for (int wait = 0; wait < 50 && !output.ToString().Contains("Interaction"); wait++)
                {
                    Thread.Sleep(100);
                }
            }
            finally
            {
                // Restored in finally so that a failing Issue does not leave the console captured
                // for later tests.
                Console.SetOut(console);
            }

            Assert.Contains("<wsse:Password>********</wsse:Password>", output.ToString());
            Assert.DoesNotContain(AgentPassword, output.ToString());
        }

        /// <summary>
        /// A wrong password, even right after a good call, and a user without access to the method are refused.
        /// </summary>
        [Fact]
        public void AccessIsRefused()
        {
            Issue(Card, 1000);
            // Posts directly instead of going through Authorize, so that only the password differs
            // from the good call just made.
            XmlDocument wrongPassword = Post("GetAuthorization", "IRUAGENT", "wrong", Request("ISS", Passenger("1", Payment(Card, "AWD", 1000))));
            // The certificate "1" is never checked, because the user should be refused before the
            // body is read.
            XmlDocument noAccess = Confirm("IRUAUTHONLY", "Auth#2026", "ISS", "1", "1251234567890");

            Assert.Equal("9992", Values(wrongPassword, "errorCode").Single());
            Assert.Equal("User does not have access to this method", Values(noAccess, "faultstring").Single());
        }

        /// <summary>
        /// A booking that the balance does not cover, and a confirmation without a ticket number, fail.
        /// </summary>
        [Fact]
        public void RefusedBookingsComeBackAsErrors()
        {
            XmlDocument refused = Authorize("ISS", Passenger("1", Payment(SmallCard, "AWD", 99999)));
            // Issues a real certificate first, so the only thing wrong with the confirmation is
            // the empty ticket number.
            XmlDocument noTicket = Confirm("IRUAGENT", AgentPassword, "ISS", Issue(Card, 1000), string.Empty);

            Assert.Equal("1002", Values(refused, "errorCode").Single());
            // Expects the card in the refusal text with three zeros ahead of the digits sent, as
            // the number reached the balance check.
            Assert.StartsWith("Card 000" + SmallCard + " has a balance of", Values(refused, "freeText").Single());
            Assert.Equal("X", Values(noTicket, "statusCode").Single());
        }

        private static string Issue(string card, int miles)
        {
            // Single throws when the reply holds no certificate, so a refused issue fails the
            // calling test at this point.
            return Values(Authorize("ISS", Passenger("1", Payment(card, "AWD", miles))), "attributeDescription").Single();
        }

        private static XmlDocument Authorize(string indicator, params string[] passengers)
        {
            return Post("GetAuthorization", "IRUAGENT", AgentPassword, Request(indicator, passengers));
        }

        private static string Request(string indicator, params string[] passengers)
        {
            // The context indicator is always A, and the second indicator carries the operation,
            // such as ISS, VOI, EXC or REF. Origin, record locator and reservation date are fixed,
            // and passengers are appended in the order given.
            return "<PSPIRU_AuthorRequest><contextDetails><statusDetails><indicator>A</indicator></statusDetails><otherStatusDetails><indicator>" + indicator
                + "</indicator></otherStatusDetails></contextDetails><origin><locationDetails><trueLocationId>ATH</trueLocationId></locationDetails></origin>"
                + "<pnrInformation><reservation><controlNumber>ABC123</controlNumber><date>141226</date></reservation></pnrInformation>" + string.Concat(passengers) + "</PSPIRU_AuthorRequest>";
        }

        private static string Passenger(string tattoo, string payments, string certificate = null)
        {
            // Each passenger gets the tattoo under qualifier PT, its payment groups, and one fixed
            // ATH to LHR segment. When a certificate is given, ticketData names that earlier
            // booking together with a fixed ticket number.
            return "<validationInformationGroup><elementTattoo><reference><qualifier>PT</qualifier><number>" + tattoo + "</number></reference></elementTattoo>"
                + "<passengerDetails><paxDetails><surname>SMITH</surname></paxDetails><otherPaxDetails><givenName>ANNA</givenName></otherPaxDetails></passengerDetails>" + payments
                + "<segmentInformationGroup><segmentInformationDetails><flightDate><departureDate>200127</departureDate><departureTime>0905</departureTime><arrivalTime>1150</arrivalTime></flightDate>"
                + "<boardPointDetails><trueLocationId>ATH</trueLocationId></boardPointDetails><offpointDetails><trueLocationId>LHR</trueLocationId></offpointDetails>"
                + "<companyDetails><marketingCompany>A3</marketingCompany></companyDetails><flightIdentification><flightNumber>600</flightNumber></flightIdentification></segmentInformationDetails>"
                + "<bookingClassInformation><designator>X</designator></bookingClassInformation><statusCodeDetails><statusCode>HK</statusCode></statusCodeDetails></segmentInformationGroup>"
                + (certificate == null ? string.Empty : "<ticketData><iruCertificate><criteriaDetails><attributeDescription>" + certificate + "</attributeDescription></criteriaDetails></iruCertificate>"
                    + "<ticketNumberDetails><documentDetails><number>1251234567890</number></documentDetails></ticketNumberDetails></ticketData>")
                + "</validationInformationGroup>";
        }

        private static string Payment(string card, string qualifier, int miles, string otherQualifier = null, int otherMiles = 0)
        {
            // Builds one payment group per call, with the card as the customer account. The
            // optional second qualifier goes into otherMonetaryDetails of the same group, which is
            // how BAL with PEN and TOT with CNV are paired.
            return "<paymentDataGroup><paymentData><monetaryInformation><monetaryDetails><typeQualifier>" + qualifier + "</typeQualifier><amount>" + miles + "</amount></monetaryDetails>"
                + (otherQualifier == null ? string.Empty : "<otherMonetaryDetails><typeQualifier>" + otherQualifier + "</typeQualifier><amount>" + otherMiles + "</amount></otherMonetaryDetails>")
                + "</monetaryInformation></paymentData><mopInformation><invoiceDataGroup><invoiceInformation><formOfPayment><customerAccount>" + card
                + "</customerAccount><merchantCode>A3</merchantCode></formOfPayment></invoiceInformation></invoiceDataGroup></mopInformation></paymentDataGroup>";
        }

        private static XmlDocument Confirm(string user, string password, string indicator, string certificate, string ticket)
        {
            return Post("ConfirmationTransaction", user, password, "<PSPIRU_ConfirmRequest><contextDetails><otherStatusDetails><indicator>" + indicator
                + "</indicator></otherStatusDetails></contextDetails><validationInformationGroup><iruCertificate><criteriaDetails><attributeDescription>" + certificate
                + "</attributeDescription></criteriaDetails></iruCertificate><ticketNumberDetails><documentDetails><number>" + ticket
                + "</number></documentDetails></ticketNumberDetails></validationInformationGroup></PSPIRU_ConfirmRequest>");
        }

        private static XmlDocument Post(string operation, string user, string password, string body)
        {
            // The envelope is joined as plain strings without escaping, so every value passed in
            // must already be valid XML text. Each call gets a fresh MessageID, and the operation
            // name appears both in wsa:Action and in the URL.
            string envelope = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:wsa=\"http://www.w3.org/2005/08/addressing\""
                + " xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\"><soap:Header><wsa:Action>" + operation
                + "</wsa:Action><wsa:MessageID>urn:uuid:" + Guid.NewGuid() + "</wsa:MessageID><wsse:Security><wsse:UsernameToken><wsse:Username>" + user
                + "</wsse:Username><wsse:Password>" + password + "</wsse:Password></wsse:UsernameToken></wsse:Security></soap:Header><soap:Body>" + body + "</soap:Body></soap:Envelope>";
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/xml";
                XmlDocument reply = new XmlDocument();
                // UploadString throws a WebException on an error HTTP status, and LoadXml throws
                // if the reply is not XML. Either one fails the test.
                reply.LoadXml(client.UploadString(ConfigurationManager.AppSettings["BaseAddress"] + "/" + operation, envelope));
                return reply;
            }
        }

        private static string[] Values(XmlDocument reply, string element)
        {
            // Collects the inner text of every element with that tag name, in document order
            // across the whole reply. That is why one call gathers the values of all passengers.
            return reply.GetElementsByTagName(element).Cast<XmlNode>().Select(node => node.InnerText).ToArray();
        }

        /// <summary>
        /// Cris hosted at the appSetting BaseAddress, as Program hosts it, for the tests of the class.
        /// </summary>
        public sealed class Host : IDisposable
        {
            /// <summary>
            /// xUnit builds this fixture once for the class, so every test in CrisTests talks to
            /// the same open host at BaseAddress.
            /// </summary>
            private readonly WebServiceHost host = new WebServiceHost(typeof(Cris), new Uri(ConfigurationManager.AppSettings["BaseAddress"]));

            /// <summary>Opens the host.</summary>
            public Host()
            {
                host.Open();
            }

            /// <summary>Closes the host.</summary>
            public void Dispose()
            {
                host.Close();
            }
        }
    }
}
