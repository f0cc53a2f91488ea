/*
 * Simulates CPU-bound work split into steps that each report progress, with two ways of honoring a
 * cancellation token. The first throws, so the task ends Canceled. The second returns, so the task
 * ends RanToCompletion. Both build a task that has not yet started, log its status before and
 * after starting it, and hand the started task back to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CancelationExamples
{
    public class Worker
    {
        public string Name { get; }

        public Worker(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// The task is created with ct, so a token already canceled here leaves it Canceled before
        /// it runs; Start then throws InvalidOperationException, which is logged, and the canceled
        /// task is still returned.
        /// </summary>
        public Task PracaAsync(int ile, IProgress<int> progres, CancellationToken ct)
        {
            Console.WriteLine("Pracownik " + this.Name + " zaczyna pracę....");
            var zadanie = new Task(() =>
            {
                for (int i = 1; i <= ile; i++)
                {
                    // The token is checked before each step, so a request made mid-step takes
                    // effect only after that step's spin finishes; an ile of zero or less skips
                    // the loop and just logs completion.
                    ct.ThrowIfCancellationRequested();
                    // SpinWait keeps the CPU busy, so how long each step takes depends on the
                    // machine.
                    Thread.SpinWait(100000000);
                    // Steps are reported as 1 through ile, and a null progres just skips
                    // reporting.
                    progres?.Report(i);
                }
                Console.WriteLine("Pracownik " + this.Name + " zakończył pracę");

            }, ct);

            Console.WriteLine($"Status zadania  pracownika {Name} przed startem to: {zadanie.Status}");
            try
            {
                zadanie.Start();
            }
            catch (InvalidOperationException ioe)
            {
                Console.WriteLine("Praca Szymona została przerwana przed startem: " + ioe.Message);
            }

            Console.WriteLine($"Status zadania pracownika {Name} po starcie to: {zadanie.Status}");

            return zadanie;
        }

        public Task Praca2Async(int ile, IProgress<int> progres, CancellationToken ct)
        {
            Console.WriteLine("Pracownik " + this.Name + " zaczyna pracę....");
            var zadanie = new Task(() =>
            {
                for (int i = 1; i <= ile; i++)
                {
                    // The token given to the constructor only prevents a start; once the task is
                    // running, this check is what stops the work, and returning leaves the task
                    // RanToCompletion.
                    if (ct.IsCancellationRequested)
                    {
                        Console.WriteLine("Pracownik " + this.Name + " z przykrością musi przerwać pracę");
                        return;
                    }
                    Thread.SpinWait(100000000);
                    progres?.Report(i);
                }
                Console.WriteLine("Pracownik " + this.Name + " zakończył pracę");

            }, ct);

            Console.WriteLine($"Status zadania  pracownika {Name} przed startem to: {zadanie.Status}");
            try
            {
                zadanie.Start();
            }
            catch (InvalidOperationException ioe)
            {
                Console.WriteLine("Praca Szymona została przerwana przed startem: " + ioe.Message);
            }

            Console.WriteLine($"Status zadania pracownika {Name} po starcie to: {zadanie.Status}");

            return zadanie;
        }

    }
}
