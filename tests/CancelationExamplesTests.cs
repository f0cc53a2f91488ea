/*
 * Tests check how the worker's asynchronous methods react to cancellation. One test runs the whole
 * program in a child process and checks its printed lines, and the others call the methods
 * directly and inspect the task status and the steps Kroki recorded.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CancelationExamples;
using Xunit;

namespace Examples.Tests
{
    public class CancelationExamplesTests
    {
        [Fact]
        public void Main_PrzechodziPrzezWszystkieSekcje()
        {
            string[] linie = Uruchomienie.Uruchom(typeof(Worker));

            Assert.Contains("Praca synchroniczna zlecona i zakończona ze statusem Canceled", linie);
            Assert.Contains("Praca synchroniczna zlecona i zakończona ze statusem RanToCompletion", linie);
            // Assert.Equal on the count, so exactly five such lines must appear, neither more nor
            // fewer.
            Assert.Equal(5, linie.Count(l => l == "Złapałem wyjątki: A task was canceled."));
            Assert.Contains("błąd: A task was canceled.", linie);
            Assert.Contains("Ostatecznie koniec", linie);
        }

        [Fact]
        public async Task PracaAsync_TokenAnulowanyWTrakcie_KonczySieCanceled()
        {
            var kroki = new Kroki();
            // The source cancels itself after 100 ms. Two steps are asked for, so the test needs
            // the cancel to land before the second step is reported.
            Task zadanie = new Worker("Szymon").PracaAsync(2, kroki, new CancellationTokenSource(100).Token);

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => zadanie);
            Assert.Equal(TaskStatus.Canceled, zadanie.Status);
            Assert.True(kroki.Count < 2);
        }

        [Fact]
        public async Task Praca2Async_TokenAnulowanyWTrakcie_KonczySieRanToCompletion()
        {
            var kroki = new Kroki();
            // The same 100 ms cancel is used, but the task is awaited plainly, so this method must
            // finish as RanToCompletion and not throw.
            Task zadanie = new Worker("Patrycjusz").Praca2Async(2, kroki, new CancellationTokenSource(100).Token);

            await zadanie;
            Assert.True(kroki.Count < 2);
        }

        [Fact]
        public void PracaAsync_TokenJuzAnulowany_ZwracaZadanieCanceledBezWyjatku()
        {
            var cts = new CancellationTokenSource();
            cts.Cancel();

            // The progress argument is null and the token is canceled before the call.
            Task zadanie = new Worker("Szymon").PracaAsync(1, null, cts.Token);

            // The status is read without awaiting, so the returned task must already be Canceled
            // when the call returns.
            Assert.Equal(TaskStatus.Canceled, zadanie.Status);
        }
    }
}
