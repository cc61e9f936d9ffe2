namespace IRURestInterface
{
    using System;
    using System.Configuration;
    using System.ServiceModel.Web;

    /// <summary>
    /// Self host of the Cris service, in the place of IIS.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Serves Cris at the appSetting BaseAddress until Enter is pressed.
        /// </summary>
        public static void Main()
        {
            using (WebServiceHost host = new WebServiceHost(typeof(Cris), new Uri(ConfigurationManager.AppSettings["BaseAddress"])))
            {
                host.Open();
                Console.WriteLine("Cris is listening at " + ConfigurationManager.AppSettings["BaseAddress"] + "; press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
