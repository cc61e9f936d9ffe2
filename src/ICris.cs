namespace IRURestInterface
{
    using System.ServiceModel;
    using System.ServiceModel.Web;

    /// <summary>
    /// IRU Rest Interface contract: each operation reads its SOAP envelope and sends its reply itself.
    /// </summary>
    [ServiceContract]
    public interface ICris
    {
        /// <summary>
        /// Authorizes an issue, exchange, void or refund of reward bookings (PSPIRU_AuthorRequest).
        /// </summary>
        [OperationContract(IsOneWay = true)]
        [WebInvoke]
        void GetAuthorization();

        /// <summary>
        /// Confirms an authorized transaction (PSPIRU_ConfirmRequest).
        /// </summary>
        [OperationContract(IsOneWay = true)]
        [WebInvoke]
        void ConfirmationTransaction();
    }
}
