/*
 * Runs four console demonstrations of cancelling work with CancellationTokenSource, one after
 * another, pausing for ENTER after the first two. The first two each give one Worker a token that
 * cancels itself after 2000 ms, and show the difference between a task that throws on cancellation
 * and one that just returns. The third shares one such token among five Workers and waits for all
 * of them. The fourth starts a task with StartNew, cancels it by hand and waits on it. Main blocks
 * on MainAsync through Task.Run, so the demos run on a thread-pool thread with no synchronization
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CancelationExamples
{
    class Program
    {
        /// <summary>
        /// GetAwaiter().GetResult() blocks until MainAsync finishes and rethrows any exception
        /// unwrapped, unlike Wait, which would wrap it in an AggregateException.
        /// </summary>
        static void Main(string[] args)
        {
            Task.Run(async () =>
            {
                Console.WriteLine("W Main przed await");
                await MainAsync(args);
                Console.WriteLine("W Main po await");
            }).GetAwaiter().GetResult();

            Console.WriteLine("Tu możemy już kończyć");
            Console.ReadLine();
        }
        public static async Task MainAsync(string[] args)
        {
            #region metoda rzucająca wyjątek OCE
            Console.WriteLine("\n--------------------metoda rzucająca wyjątek OCE -------------------");
            // Progress captures the synchronization context when it is constructed; there is none
            // on this thread, so its callback runs on the thread pool and report lines may
            // interleave with other output.
            Progress<int> postepPracSzymona = new Progress<int>(
                    (p) => Console.WriteLine($"Pracownik Szymon wypracował już {p}"));
            // The source cancels its own token 2000 ms after construction; whether the work is
            // stopped depends on whether the ten spin steps finish before then.
            CancellationTokenSource cts = new CancellationTokenSource(2000);
            Worker pracownik1 = new Worker("Szymon");

            Console.WriteLine("Zlecamy pracownikowi pracę asynchroniczną i każemy raportować");
            Task zadanieSzymona = pracownik1.PracaAsync(10, postepPracSzymona, cts.Token);

            try
            {
                // PracaAsync throws with the same token the task was created with, so the task
                // ends Canceled and await rethrows that as an OperationCanceledException (a
                // TaskCanceledException).
                await zadanieSzymona;
            }
            catch (OperationCanceledException oce)
            {
                Console.WriteLine("Praca Szymona została przerwana: " + oce.Message);
            }
            catch (InvalidOperationException ioe)
            {
                Console.WriteLine("Praca Szymona została przerwana: " + ioe.Message);
            }

            // Status reads Canceled when the timer fired first and RanToCompletion when all ten
            // steps finished in time.
            Console.WriteLine($"Praca synchroniczna zlecona i zakończona ze statusem {zadanieSzymona.Status}");
            Console.WriteLine("Aby kontynuować naciśnij ENTER");
            Console.ReadLine();
            #endregion

            #region metoda kończąca się gdy mamy żądanie anulowania
            Console.WriteLine("\n--------------------metoda kończąca się gdy mamy żądanie anulowania-------");
            Progress<int> postepPracPatrycjusza = new Progress<int>(
                       (p) => Console.WriteLine($"Pracownik Patrycujusz wypracował już {p}"));
            CancellationTokenSource cts2 = new CancellationTokenSource(2000);
            Worker pracownik2 = new Worker("Patrycjusz");

            Console.WriteLine("Zlecamy pracownikowi pracę asynchroniczną i każemy raportować");
            // Praca2Async stops by returning instead of throwing, so once it is running, awaiting
            // it raises nothing and the status printed below is RanToCompletion even when the work
            // was cut short.
            Task zadaniePatrycjusza = pracownik2.Praca2Async(10, postepPracPatrycjusza, cts2.Token);

            try
            {
                await zadaniePatrycjusza;
            }
            catch (OperationCanceledException oce)
            {
                Console.WriteLine("Praca Szymona została przerwana: " + oce.Message);
            }
            catch (InvalidOperationException ioe)
            {
                Console.WriteLine("Praca Szymona została przerwana: " + ioe.Message);
            }
            Console.WriteLine($"Praca synchroniczna zlecona i zakończona ze statusem {zadaniePatrycjusza.Status}");
            Console.WriteLine("Aby kontynuować naciśnij ENTER");
            Console.ReadLine();

            #endregion

            #region Przykład kończenia grupy zadań
            Console.WriteLine("\n--------------------Przykład kończenia grupy zadań-------");

            List<Progress<int>> postepy = new List<Progress<int>>(5);
            List<Worker> brygada = new List<Worker>(5);
            List<Task> zadania = new List<Task>(5);
            CancellationTokenSource cts3 = new CancellationTokenSource(2000);

            for (int i = 0; i < 5; i++)
            {
                // The for loop has a single variable i shared by every iteration; copying it gives
                // each progress lambda its own id (0 to 4) instead of whatever i holds when the
                // callback runs, which would be 5 once the loop has ended.
                int wykonawcaId = i;
                postepy.Add(new Progress<int>(
                    (p) => Console.WriteLine($"Pracownik {wykonawcaId} wypracował już {p}")));
                var prac = new Worker("Pracownik " + wykonawcaId);
                brygada.Add(prac);
                // postepy.Last() is the Progress added just above, so each worker reports through
                // its own reporter; all five share cts3 and are told to stop together when it
                // fires.
                zadania.Add(prac.PracaAsync(10, postepy.Last(), cts3.Token));
            }

            try
            {
                // WaitAll blocks until every task ends and, if any was canceled or faulted, throws
                // one AggregateException listing each such task's exception, so five canceled
                // workers give five inner TaskCanceledExceptions.
                Task.WaitAll(zadania.ToArray());
            }
            catch (OperationCanceledException oce)
            {
                Console.WriteLine("Praca brygady została przerwana: " + oce.Message);
            }
            catch (InvalidOperationException ioe)
            {
                Console.WriteLine("Praca brygady została przerwana: " + ioe.Message);
            }
            catch (AggregateException ae)
            {
                Console.WriteLine(ae.Message);
                foreach (var ex in ae.InnerExceptions)
                {
                    Console.WriteLine("Złapałem wyjątki: " + ex.Message);
                }
            }

            #endregion

            #region Przykład Anulowania Zadań
            Console.WriteLine("\n --------------Przykład Anulowania Zadań-------------");
            var tokenSource = new CancellationTokenSource();

            CancellationToken ct = tokenSource.Token;
            // StartNew gets the same token, so an OperationCanceledException thrown with it marks
            // the task Canceled rather than Faulted; had the token been canceled before
            // scheduling, the delegate would not run at all.
            var task = Task.Factory.StartNew(() =>
            {
                Console.WriteLine("Zadanie do anulowania wystartowało");
                //    Jak można uniknąć przerwania zgłoszonego przez metodę 
                //  Task.Wait? Operacja anulowania zgłasza wyjątek 
                //  OperationCanceledException. Jeśli część kodu 
                //  asynchronicznego używa wyrażenia await w zadaniu 
                //  anulowanym, metoda Task.Wait zgłasza wyjątek AggregateException, 
                //który zawiera wyjątek OperationCanceledException. 

                ct.ThrowIfCancellationRequested();
                var pracuj = true;
                while (pracuj)
                {
                    Console.WriteLine("Zadanie do anulowania coś tam robi");
                    Thread.Sleep(500);
                    // The token is checked after each 500 ms sleep, so the task stops within about
                    // one sleep interval after Cancel.
                    if (ct.IsCancellationRequested)
                    {
                        ct.ThrowIfCancellationRequested();
                    }
                }
            }, tokenSource.Token);

            // Two seconds lets the loop print roughly four times before cancellation is requested.
            Thread.Sleep(2000);
            try
            {
                tokenSource.Cancel();

                // Wait wraps the cancellation in an AggregateException holding a
                // TaskCanceledException, which the second catch reports.
                task.Wait();
            }

            catch (OperationCanceledException oce)
            {
                Console.WriteLine("Mamy wyjątek {0}", oce.Message);
            }
            catch (AggregateException e)
            {
                Console.WriteLine("Mamy wyjątek {0}", e.Message);
                foreach (var v in e.InnerExceptions)
                    Console.WriteLine("błąd: {0}", v.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Złapany ogólny wyjątek: {0}", ex.Message);
            }
            finally
            {
                // Dispose runs only after Wait has returned or thrown, by which point the task has
                // finished with the source.
                tokenSource.Dispose();
                Console.WriteLine("Ostatecznie koniec");
            }
            #endregion

        }
    }
}
