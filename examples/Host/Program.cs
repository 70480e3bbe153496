using System;
using System.Configuration;
using System.Windows;
using Valvovo.Net.App;
using Valvovo.PosSmartDeviceSpecialOffers.View;

namespace Valvovo.PosSmartDeviceSpecialOffers.Host
{
    /// <summary>
    /// Does the host program's part: hands the module the open database (ValvovoCfg_EPDate comes from
    /// App.config's appSettings through ValvovoDb.GetOption) and opens the offers list.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            FileInfo.ConnectionString = ConfigurationManager.ConnectionStrings["ValvovoDb"].ConnectionString;
            new Application().Run(new SpecialOffersView());
        }
    }
}
