namespace Mercator.CRIS.WebServices.Entities
{
    using System.Xml.Serialization;

    /// <summary>
    /// IRU confirmation request message.
    /// </summary>
    public class PSPIRU_ConfirmRequest
    {
        /// <summary>Transaction context.</summary>
        public PSPIRU_ConfirmContextDetails contextDetails;

        /// <summary>Certificates being confirmed.</summary>
        [XmlElement]
        public PSPIRU_ConfirmValidationInformationGroup[] validationInformationGroup;
    }

    /// <summary>
    /// Transaction context of a confirmation.
    /// </summary>
    public class PSPIRU_ConfirmContextDetails
    {
        /// <summary>Transaction type.</summary>
        public PSPIRU_ConfirmContextDetailsOtherStatusDetails otherStatusDetails;
    }

    /// <summary>
    /// Transaction type of a confirmation.
    /// </summary>
    public class PSPIRU_ConfirmContextDetailsOtherStatusDetails
    {
        /// <summary>ISS, EXC, VOI or REF.</summary>
        public string indicator;
    }

    /// <summary>
    /// One certificate being confirmed.
    /// </summary>
    public class PSPIRU_ConfirmValidationInformationGroup
    {
        /// <summary>The IRU certificate.</summary>
        public PSPIRU_ConfirmValidationInformationGroupIruCertificate iruCertificate;

        /// <summary>The ticket issued.</summary>
        public PSPIRU_ConfirmValidationInformationGroupTicketNumberDetails ticketNumberDetails;
    }

    /// <summary>
    /// IRU certificate of a confirmation.
    /// </summary>
    public class PSPIRU_ConfirmValidationInformationGroupIruCertificate
    {
        /// <summary>Certificate details.</summary>
        public PSPIRU_ConfirmValidationInformationGroupIruCertificateCriteriaDetails criteriaDetails;
    }

    /// <summary>
    /// Certificate details of a confirmation.
    /// </summary>
    public class PSPIRU_ConfirmValidationInformationGroupIruCertificateCriteriaDetails
    {
        /// <summary>The reward code.</summary>
        public string attributeDescription;
    }

    /// <summary>
    /// Ticket of a confirmation.
    /// </summary>
    public class PSPIRU_ConfirmValidationInformationGroupTicketNumberDetails
    {
        /// <summary>Ticket document.</summary>
        public PSPIRU_ConfirmValidationInformationGroupTicketNumberDetailsDocumentDetails documentDetails;
    }

    /// <summary>
    /// Ticket document of a confirmation.
    /// </summary>
    public class PSPIRU_ConfirmValidationInformationGroupTicketNumberDetailsDocumentDetails
    {
        /// <summary>Ticket number.</summary>
        public string number;
    }
}
