namespace Mercator.CRIS.WebServices.Entities
{
    using System.Xml.Serialization;

    /// <summary>
    /// IRU authorization reply message.
    /// </summary>
    public class PSPIRU_AuthorReply
    {
        /// <summary>Transaction context, as requested.</summary>
        public PSPIRU_AuthorReplyContextDetails contextDetails;

        /// <summary>One certificate per passenger.</summary>
        [XmlElement]
        public PSPIRU_AuthorReplyValidationInformationGroup[] validationInformationGroup;

        /// <summary>The error, when the authorization failed.</summary>
        public PSPIRU_AuthorReplyErrorGroup errorGroup;
    }

    /// <summary>
    /// Transaction context of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyContextDetails
    {
        /// <summary>Status.</summary>
        public PSPIRU_AuthorReplyContextDetailsStatusDetails statusDetails;

        /// <summary>Transaction type.</summary>
        public PSPIRU_AuthorReplyContextDetailsOtherStatusDetails otherStatusDetails;
    }

    /// <summary>
    /// Status of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyContextDetailsStatusDetails
    {
        /// <summary>Status indicator.</summary>
        public string indicator;
    }

    /// <summary>
    /// Transaction type of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyContextDetailsOtherStatusDetails
    {
        /// <summary>ISS, EXC, VOI or REF.</summary>
        public string indicator;
    }

    /// <summary>
    /// Certificate of one passenger.
    /// </summary>
    public class PSPIRU_AuthorReplyValidationInformationGroup
    {
        /// <summary>The passenger's reference.</summary>
        public PSPIRU_AuthorReplyValidationInformationGroupElementTattoo elementTattoo;

        /// <summary>The IRU certificate.</summary>
        public PSPIRU_AuthorReplyValidationInformationGroupIruCertificate iruCertificate;
    }

    /// <summary>
    /// Passenger reference of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyValidationInformationGroupElementTattoo
    {
        /// <summary>Reference.</summary>
        public PSPIRU_AuthorReplyValidationInformationGroupElementTattooReference reference;
    }

    /// <summary>
    /// Passenger reference details of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyValidationInformationGroupElementTattooReference
    {
        /// <summary>Reference qualifier.</summary>
        public string qualifier;

        /// <summary>Reference number.</summary>
        public string number;
    }

    /// <summary>
    /// IRU certificate of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyValidationInformationGroupIruCertificate
    {
        /// <summary>Certificate details.</summary>
        public PSPIRU_AuthorReplyValidationInformationGroupIruCertificateCriteriaDetails criteriaDetails;
    }

    /// <summary>
    /// Certificate details of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyValidationInformationGroupIruCertificateCriteriaDetails
    {
        /// <summary>Attribute type.</summary>
        public string attributeType;

        /// <summary>The reward code.</summary>
        public string attributeDescription;
    }

    /// <summary>
    /// Error of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyErrorGroup
    {
        /// <summary>Error code.</summary>
        public PSPIRU_AuthorReplyErrorGroupErrorOrWarningCodeDetails errorOrWarningCodeDetails;

        /// <summary>Error text.</summary>
        public PSPIRU_AuthorReplyErrorGroupErrorWarningDescription errorWarningDescription;
    }

    /// <summary>
    /// Error code of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyErrorGroupErrorOrWarningCodeDetails
    {
        /// <summary>Error details.</summary>
        public PSPIRU_AuthorReplyErrorGroupErrorOrWarningCodeDetailsErrorDetails errorDetails;
    }

    /// <summary>
    /// Error details of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyErrorGroupErrorOrWarningCodeDetailsErrorDetails
    {
        /// <summary>Error code.</summary>
        public string errorCode;
    }

    /// <summary>
    /// Error text of an authorization reply.
    /// </summary>
    public class PSPIRU_AuthorReplyErrorGroupErrorWarningDescription
    {
        /// <summary>Text details.</summary>
        public PSPIRU_AuthorReplyErrorGroupErrorWarningDescriptionFreeTextDetails freeTextDetails;

        /// <summary>Error message.</summary>
        public string freeText;
    }

    /// <summary>
    /// Text details of an authorization reply error.
    /// </summary>
    public class PSPIRU_AuthorReplyErrorGroupErrorWarningDescriptionFreeTextDetails
    {
        /// <summary>Text subject qualifier.</summary>
        public string textSubjectQualifier;

        /// <summary>Text source.</summary>
        public string source;

        /// <summary>Text encoding.</summary>
        public string encoding;
    }
}
