/*
 * Runs the library's register calls against the simulated register and treats console output as
 * the printed receipt. xUnit builds a new instance for each test, so the constructor recreates the
 * interface and sends Console.Out to a fresh writer. Tests then check the printed lines and
 * whether the transaction handle was cleared. The register's state is static, so a ticket left
 * open by one test is still open in the next.
 */
using System;
using System.IO;
using IngenicoLib;
using Xunit;

namespace ValneLio.Tests
{
    public class LibraryTests
    {
        readonly StringWriter printed = new StringWriter();

        public LibraryTests()
        {
            // Anything printed here goes to the previous Console.Out, because the redirect comes
            // after it.
            IngenicoSetup.InterfaceCreate();
            Console.SetOut(printed);
        }

        [Fact]
        public void DepartmentSaleThenSatisBitirPrintsOneLira()
        {
            Assert.Equal(0, IngenicoSetup.DepartmentSaleTest(1));
            IngenicoSetup.SatisBitir();
            // Department 0 is İLAÇ with tax index 1, which gives 1000 / 100 = 10 percent; an
            // amount of 100 prints as 1.00.
            Assert.Contains("1 x 1.00  %10 İLAÇ", printed.ToString());
            // The pattern requires the total, an equal cash line and the close message, in that
            // order.
            Assert.Matches(@"TOPLAM +1\.00\s+NAKIT +1\.00[\s\S]*FIS KAPANDI", printed.ToString());
            Assert.Equal(0UL, IngenicoSetup.ActiveTransactionHandle);
        }

        [Fact]
        public void VoidAllVoidsAndClosesTheOpenTicket()
        {
            Assert.Equal(0, IngenicoSetup.DepartmentSaleTest(2));
            IngenicoSetup.ActiveTransactionHandle = 0; // as after a restart: the register still holds the ticket
            // The register answers FP3_Start with 0x820 and returns the open ticket's handle, yet
            // the call is still expected to return 0.
            Assert.Equal(0, IngenicoSetup.DepartmentSaleTest(2));
            // FP3_Close accepts the unpaid ticket only because FP3_VoidAll marked it voided.
            Assert.Equal(0U, IngenicoSetup.OnBnClickedButtonVoidAll());
            Assert.Matches(@"FIS IPTAL \*\*\*\s+FIS KAPANDI", printed.ToString());
            Assert.Equal(0UL, IngenicoSetup.ActiveTransactionHandle);
        }

        [Fact]
        public void BankaListeKeepsTheRegistersNames()
        {
            var banks = IngenicoSetup.BankaListe();
            // These names keep their Turkish letters, unlike the ASCII names in the service's pair
            // reply.
            Assert.Equal(new[] { "ÇINAR BANK", "İPEK BANK", "ÖZ KATILIM" }, banks.ConvertAll(b => b.name));
            Assert.Equal("333", banks[2].u16BKMId);
        }

        [Fact]
        public void CardItemThenKredikartPaysAtTheBank()
        {
            // 700 × 5 gives 3500 hundredths, so the card payment below covers the ticket exactly;
            // 111 is the BKM id of ÇINAR BANK.
            Assert.Equal("INGENICO@E@OK@Eslesme Basarili", IngenicoSetup.TopluKalemSatisKrediKart(700, 5, 0, "869", "ASPIRIN"));
            IngenicoSetup.Kredikart(3500, 111, 2);
            Assert.Contains("5 x 7.00", printed.ToString());
            Assert.Matches(@"KREDI KARTI ÇINAR BANK 2 TAKSIT +35\.00[\s\S]*FIS KAPANDI", printed.ToString());
        }
    }

    public class LoggerTests
    {
        [Fact]
        public void LogDebugAndLogExceptionWriteTheDaysFile()
        {
            Logger.LogDebug("debug line");
            Logger.LogException("context", new InvalidOperationException("broken job"));
            // The file name carries the current date as yyyy.MM.dd.
            Assert.EndsWith("ValneLio_" + DateTime.Now.ToString("yyyy.MM.dd") + ".log", Logger.LogFileName);
            string log = File.ReadAllText(Logger.LogFileName);
            Assert.Contains("debug line", log);
            Assert.Matches(@"context\s+-+EXCEPTION INFO-+\s+1: Error Type:System.InvalidOperationException\s+1: Error Description:broken job", log);
        }
    }
}
