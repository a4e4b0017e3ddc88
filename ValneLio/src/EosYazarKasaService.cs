/*
 * Runs as a Windows service that takes ASCII text datagrams on UDP port 11000 on a background
 * thread. It routes each message by its first field and sends the reply by UDP to the sender's
 * address on port 11101. OnStart starts the worker thread, which loops in StartListener. Each
 * received message goes to PortDinle, which builds a reply string and hands it to SonucGonder.
 * Messages whose first field contains INGENICO are passed whole to IngenicoSetup.IngenicoIslem,
 * and its return value becomes the reply.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.ServiceProcess;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using IngenicoLib;

namespace ValneLio
{
    [System.ComponentModel.RunInstaller(true)]
    public class EosYazarKasaService : System.ServiceProcess.ServiceBase
    {
        Thread _thread;
        private ManualResetEvent _shutdownEvent = new ManualResetEvent(false);
        private System.ComponentModel.IContainer components = null;

        private const int listenPort = 9005;

        private void PortDinle(string Data, string ipAdress)
        {
            Logger.LogDebug("PortDinle");
            string Sonuc = "";
            // Only the text before the first '@' is checked to pick the command, but the whole
            // original Data is what gets forwarded. Split always returns at least one element, so
            // Mesaj.Length > 0 holds even for empty input.
            string[] Mesaj = Data.Split('@');
            if (Mesaj.Length > 0)
            {
                // Example: "INGENICO;x@y" gives Mesaj[0] "INGENICO;x" and tmp[0] "INGENICO".
                // VERSION must match exactly, while the device checks use Contains, so "XINGENICO"
                // also goes to Ingenico.
                string[] tmp = Mesaj[0].Split(';');
                if (tmp[0].Equals("VERSION"))
                {
                    Sonuc = "VERSION@1.0.0.2";
                    
                }
                else
                {
                    if (tmp.Length < 1)
                    {
                        Sonuc = "HATA:Gönderilen Mesaj Uygun Formatta Değildir!";

                    }
                    else
                    { 
                        // A first field containing VERA leaves Sonuc empty, so the reply sent is
                        // an empty datagram.
                        if (tmp[0].Contains("VERA"))
                        {
                        }
                        else
                        {
                            if (tmp[0].Contains("INGENICO"))
                            {
                                Logger.LogDebug("INGENICO");
                                Sonuc = IngenicoSetup.IngenicoIslem(Data);
                                Logger.LogDebug(Sonuc);
                            }
                            else
                            {
                                Sonuc = "HATA:Gönderdiğiniz Kasa Türü Uyumlu Değildir!";

                            }
                        }
                    }
                }
            }
            else
            {
                Sonuc = "HATA:Gönderilen Mesaj Uygun Formatta Değildir!";
            }
            if (Sonuc.Trim().Length > 0)
            {
                Console.WriteLine(Sonuc);
            }
            // A reply is sent in every case, whether Sonuc holds a result, an error text or
            // nothing.
            SonucGonder(ipAdress, Sonuc);
            Console.ReadLine();
        }

        public void StartListener()
        {
            // Port 11000 stays bound for the whole loop, and the finally closes it once the loop
            // ends through an exception.
            UdpClient udpClient = new UdpClient(11000);
              try {
               while (true)
                  {
                try {
                      // Receive overwrites this endpoint with the sender's address, and that
                      // address becomes the reply target.
                      IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 11000);
                byte[] receiveBytes = udpClient.Receive(ref RemoteIpEndPoint);
                string returnData = Encoding.ASCII.GetString(receiveBytes);
                // Splitting on ':' keeps only the text before any colon in the address string.
                string host = RemoteIpEndPoint.Address.ToString().Split(':')[0];
                PortDinle(returnData, host);
                }
                catch (Exception ex)
                {
                    // A failure while handling one datagram is logged, and the loop goes on
                    // receiving.
                    Logger.LogDebug(ex.Message);
                }
            }

              }
              catch (Exception ex)
              {
                  Logger.LogDebug(ex.Message);
              }
              finally
              {
                  udpClient.Close();
              }
        }

        private static void SonucGonder(string ipAdress, string sonuc)
        {
            // Each reply opens a new socket and closes it after sending. ipAdress must parse as an
            // IP address, or Parse throws before anything is sent.
            Socket sendSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            IPAddress send_to_address = IPAddress.Parse(ipAdress);

            Byte[] sendBuffer = Encoding.ASCII.GetBytes(sonuc);

            IPEndPoint sending_end_point = new IPEndPoint(send_to_address, 11101);

            sendSocket.SendTo(sendBuffer, sending_end_point);
            sendSocket.Close();
        }

        void WorkerThreadFunc()
        {
            
                StartListener();
            
        }

        public void StartService()
        {
            _thread = new Thread(WorkerThreadFunc);
            _thread.Name = "My Worker Thread";
            // A background thread does not keep the process alive on its own.
            _thread.IsBackground = true;
            _thread.Start();
        }

        public EosYazarKasaService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            Logger.LogDebug("onStart");
            StartService();
        }

        protected override void OnStop()
        {
            Logger.LogDebug("OnStop");
            _shutdownEvent.Set();
            // _thread is set only in StartService, so this needs OnStart to have run first.
            _thread.Abort();
           
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}
