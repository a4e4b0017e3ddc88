/*
 * Tests the running service over loopback UDP. Requests go to port 11000 and replies come back on
 * port 11101. One shared fixture starts the service, waits until it answers and pairs it once.
 * Parallel runs are turned off for the whole assembly because every test shares the service, the
 * reply socket, the register and Console.Out. Each test captures its own console output and checks
 * both the reply string and the printed receipt.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IngenicoLib;
using Newtonsoft.Json;
using ValneLio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValneLio.Tests
{
    public class ServiceFixture
    {
        public readonly UdpClient Replies = new UdpClient(new IPEndPoint(IPAddress.Loopback, 11101));

        public const string Pair = "{\"YAZARKASA_AYARLAR\":{\"YAZARKASA_ADI\":\"INGENICO\"}}";

        public ServiceFixture()
        {
            // With an empty reader, any console read in the process sees end of input at once
            // instead of blocking.
            Console.SetIn(new StringReader(""));
            // If no reply comes within 5 seconds, Receive throws a SocketException instead of
            // hanging.
            Replies.Client.ReceiveTimeout = 5000;
            new EosYazarKasaService().StartService();
            // VERSION is tried up to four times, 300 ms apart, until the listener answers; a
            // timeout's SocketException is swallowed and the next try follows.
            for (int i = 0; i < 4; i++)
            {
                Thread.Sleep(300);
                try { Send("VERSION"); break; } catch (SocketException) { }
            }
            Send(Pair);
        }

        public string Send(string request)
        {
            using (UdpClient client = new UdpClient())
            {
                // Replies are decoded as ASCII too, so any byte above 127 comes back as '?'. This
                // is why the expected texts show question marks where Turkish letters would be.
                byte[] bytes = Encoding.ASCII.GetBytes(request);
                client.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, 11000));
            }
            IPEndPoint from = null;
            return Encoding.ASCII.GetString(Replies.Receive(ref from));
        }
    }

    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        readonly ServiceFixture service;
        readonly StringWriter printed = new StringWriter();

        public ServiceTests(ServiceFixture service)
        {
            this.service = service;
            Console.SetOut(printed);
        }

        /// <summary>
        /// TAKSIT_SAYI is always 3, which is why card receipts show "3 TAKSIT".
        /// </summary>
        static string Sale(string type, string items, string bank = "111", string total = "0")
        {
            return "{\"SATIS\":{\"YAZARKASA\":\"INGENICO\",\"SATIS_TIPI\":\"" + type + "\",\"BANKA_ID\":\"" + bank +
                "\",\"TAKSIT_SAYI\":\"3\",\"TOPLAM_TUTAR\":\"" + total + "\",\"URUNLER\":[" + items + "]}}";
        }

        static string Item(string kdv, string price, string count, string name)
        {
            return "{\"SATIS_KDV_ORANI\":\"" + kdv + "\",\"SATIS_FIYAT\":\"" + price + "\",\"SATIS_MIKTAR\":\"" + count +
                "\",\"BARKOD\":\"869\",\"URUN_ADI\":\"" + name + "\"}";
        }

        const string Ok = "INGENICO@E@OK@Eslesme Basarili";

        [Fact]
        public void Version()
        {
            Assert.Equal("VERSION@1.0.0.2", service.Send("VERSION"));
        }

        [Fact]
        public void ARequestThatThrowsLeavesTheListenerRunning()
        {
            // 14 is the byte length of the text. No reply is read for it; the VERSION answer
            // afterwards shows the listener survived.
            using (UdpClient client = new UdpClient())
                client.Send(Encoding.ASCII.GetBytes("INGENICO SATIS"), 14, new IPEndPoint(IPAddress.Loopback, 11000));
            Assert.Equal("VERSION@1.0.0.2", service.Send("VERSION"));
        }

        [Fact]
        public void UnknownRegisterTypeIsRefused()
        {
            Assert.Equal("HATA:G?nderdi?iniz Kasa T?r? Uyumlu De?ildir!", service.Send("HUGIN;SATIS"));
        }

        [Fact]
        public void PairListsTheBanksInAscii()
        {
            IngenicoSetup.Islem reply = JsonConvert.DeserializeObject<IngenicoSetup.Islem>(service.Send(ServiceFixture.Pair));
            Assert.Equal("OK", reply.ISLEM_DURUMU);
            // Bank names arrive folded to plain ASCII, and BANKA_ID holds the BKM id as a number.
            Assert.Equal(new[] { "CINAR BANK", "IPEK BANK", "OZ KATILIM" }, reply.BANKA_BILGILERI.ConvertAll(b => b.BANKA_ADI));
            Assert.Equal(222, reply.BANKA_BILGILERI[1].BANKA_ID);
        }

        [Fact]
        public void CashSaleOfOneItemIsPrintedAndClosed()
        {
            // 1250 hundredths × 2 = 25.00. KDV 10 picks İLAÇ, whose tax index 1 gives 1000 / 100 =
            // 10 percent.
            Assert.Equal(Ok, service.Send(Sale("0", Item("10", "1250", "2", "ASPIRIN"))));
            string receipt = printed.ToString();
            Assert.Contains("2 x 12.50  %10 İLAÇ", receipt);
            Assert.Matches(@"TOPLAM +25\.00\s+NAKIT +25\.00", receipt);
            // The reply is also printed, after the ticket closes.
            Assert.EndsWith("FIS KAPANDI" + Environment.NewLine + Ok + Environment.NewLine, receipt);
        }

        [Fact]
        public void CashSaleOfSeveralItemsIsOneReceipt()
        {
            // 10.00 + 2 × 2.50 gives a total of 15.00.
            Assert.Equal(Ok, service.Send(Sale("0", Item("10", "1000", "1", "ASPIRIN") + "," + Item("20", "250", "2", "KREM"))));
            string receipt = printed.ToString();
            // Only one header after a "FIS NO" split carries TProcessSale, so all items share one
            // ticket.
            Assert.Single(receipt.Split(new[] { "FIS NO" }, StringSplitOptions.None), s => s.Contains("TProcessSale"));
            Assert.Contains("2 x 2.50  %20 KOZMETİK", receipt);
            Assert.Matches(@"TOPLAM +15\.00\s+NAKIT +15\.00[\s\S]*FIS KAPANDI", receipt);
        }

        [Fact]
        public void CardSaleOfOneItemIsPaidAtTheBank()
        {
            // KDV 1 selects GIDA, with tax index 2 giving 100 / 100 = 1 percent; 480 × 2 is 9.60,
            // and BKM id 222 is İPEK BANK.
            Assert.Equal(Ok, service.Send(Sale("1", Item("1", "480", "2", "SU"), "222")));
            string receipt = printed.ToString();
            Assert.Contains("%1 GIDA", receipt);
            Assert.Matches(@"TOPLAM +9\.60\s+KREDI KARTI İPEK BANK 3 TAKSIT +9\.60[\s\S]*FIS KAPANDI", receipt);
        }

        [Fact]
        public void CardSaleOfSeveralItemsPaysTheTotalOrIsVoided()
        {
            string items = Item("10", "1000", "1", "ASPIRIN") + "," + Item("20", "500", "1", "KREM");
            Assert.Equal(Ok, service.Send(Sale("1", items, "333", "1500")));
            Assert.Matches(@"TOPLAM +15\.00\s+KREDI KARTI ÖZ KATILIM 3 TAKSIT +15\.00[\s\S]*FIS KAPANDI", printed.ToString());

            // Clearing the writer limits the checks below to the second sale.
            printed.GetStringBuilder().Clear();
            // BKM id 999 is not among the banks, so FP3_Payment returns 0x0301. The reply carries
            // that code and its message, and the ticket is voided and closed instead.
            Assert.Equal("INGENICO@E@HATA@Kredi Kart Hata  INGENICO@Z@HATA@0301 : Tanimsiz banka", service.Send(Sale("1", items, "999", "1500")));
            Assert.DoesNotContain("KREDI KARTI", printed.ToString());
            Assert.Matches(@"FIS IPTAL \*\*\*\s+FIS KAPANDI", printed.ToString());
        }

        [Fact]
        public void SaleWithoutItemsReachesNoRegister()
        {
            // With no items, the reply is empty and not even a ticket header is printed.
            Assert.Equal("", service.Send(Sale("0", "")));
            Assert.Equal("", printed.ToString());
        }

        [Fact]
        public void RefusedItemRepliesWithTheRegisterError()
        {
            // 18 matches none of the rates 20, 10 and 1, so no department is found.
            Assert.Equal("INGENICO@E@HATA@Departman Bulunamadi", service.Send(Sale("0", Item("18", "1000", "1", "ASPIRIN"))));
            string reply = service.Send(Sale("0", Item("10", "0", "1", "BEDAVA") + "," + Item("10", "1000", "1", "ASPIRIN")));
            // The zero price is refused with 0x0202, and the Turkish letters of the message arrive
            // as '?'.
            Assert.Equal("INGENICO@E@HATA@Nakit Sat?? Hata  INGENICO@Z@HATA@0202 : Tutar sifir olamaz", reply);
            // The other item is still sold, paid and closed, so the refusal appears only in the
            // reply.
            Assert.Matches(@"TOPLAM +10\.00\s+NAKIT +10\.00[\s\S]*FIS KAPANDI", printed.ToString());
        }
    }
}
