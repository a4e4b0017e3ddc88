/*
 * Main hands a single EosYazarKasaService instance to ServiceBase.Run, which hosts it as a Windows
 * service until it stops.
 */
using System.ServiceProcess;

namespace ValneLio
{
    static class Program
    {
        /// <summary>
        /// Ana uygulama giriþ noktasý.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            
			ServicesToRun = new ServiceBase[] 
			{ 
				new EosYazarKasaService()
			};
			ServiceBase.Run(ServicesToRun);
            
        }
    }
}
