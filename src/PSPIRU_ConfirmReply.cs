namespace Mercator.CRIS.WebServices.Entities
{
    /// <summary>
    /// IRU confirmation reply message.
    /// </summary>
    public class PSPIRU_ConfirmReply
    {
        /// <summary>Outcome of the confirmation.</summary>
        public PSPIRU_ConfirmReplyResponseAnalysisDetails responseAnalysisDetails;
    }

    /// <summary>
    /// Outcome of a confirmation.
    /// </summary>
    public class PSPIRU_ConfirmReplyResponseAnalysisDetails
    {
        /// <summary>Response type.</summary>
        public string responseType;

        /// <summary>P when processed, X when failed.</summary>
        public string statusCode;
    }
}
